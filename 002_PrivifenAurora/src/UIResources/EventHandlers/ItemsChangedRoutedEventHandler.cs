namespace Privifen.Aurora.UIResources.EventHandlers
{
    /// <summary>
    /// ItemsChangedRoutedEventHandler implementation used in the ItemsSelector and ItemSelectorGridView control
    /// </summary>
    /// <param name="sender">The instance that is raising the events.</param>
    /// <param name="e">The arguments being passed along with the event.</param>
    public delegate void ItemsChangedRoutedEventHandler(object sender, ItemsChangedRoutedEventArgs e);
}
