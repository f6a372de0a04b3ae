/*
 * Abstract list box that re-raises every change to its items as a bubbling routed ItemsChanged
 * event carrying the original collection-change arguments, so parent elements can react in XAML or
 * in code.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Privifen.Aurora.UIResources.EventHandlers;

namespace Privifen.Aurora.UIResources.Controls.ObservableListBox
{
    public abstract class ObservableListBox : ListBox
    {
        public static RoutedEvent ItemsChangedEvent;

        public ObservableListBox()
        {
        }

        static ObservableListBox()
        {
            // Registered once per type in the static constructor; Bubble routing lets any ancestor
            // handle the event.
            ItemsChangedEvent = EventManager.RegisterRoutedEvent(
                "ItemsChanged", RoutingStrategy.Bubble, typeof(ItemsChangedRoutedEventHandler), typeof(ObservableListBox));
        }

        /// <summary>
        /// Custom event handler accessor
        /// </summary>
        public event ItemsChangedRoutedEventHandler ItemsChanged
        {
            add { this.AddHandler(ItemsChangedEvent, value); }
            remove { this.RemoveHandler(ItemsChangedEvent, value); }
        }

        // Override the ItemChanged handler in order to raise the custom ItemsChanged event
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // The base method runs first, so handlers see Items already updated.
            base.OnItemsChanged(e);

            ItemsChangedRoutedEventArgs eItemsChanged = new ItemsChangedRoutedEventArgs(ItemsChangedEvent, e);
            RaiseEvent(eItemsChanged);
        }
    }
}
