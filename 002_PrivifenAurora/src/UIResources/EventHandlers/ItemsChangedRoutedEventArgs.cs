/*
 * Copies the action, changed items and starting indices of a NotifyCollectionChangedEventArgs into
 * a RoutedEventArgs, so that a collection change can be raised as a routed event. The values are
 * set once in the constructor and are read-only after that.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;

namespace Privifen.Aurora.UIResources.EventHandlers
{
    public class ItemsChangedRoutedEventArgs : RoutedEventArgs
    {
        public ItemsChangedRoutedEventArgs(RoutedEvent routedEvent, NotifyCollectionChangedEventArgs changedValues) : base(routedEvent)
        {
            // A null argument throws before any field is copied.
            if (changedValues == null) throw new ArgumentNullException("changedValues");

            this.Action = changedValues.Action;
            this.NewItems = changedValues.NewItems;
            this.OldItems = changedValues.OldItems;
            this.NewStartingIndex = changedValues.NewStartingIndex;
            this.OldStartingIndex = changedValues.OldStartingIndex;
        }

        public NotifyCollectionChangedAction Action { get; private set; }
        public IList NewItems { get; private set; }
        public IList OldItems { get; private set; }
        public Int32 NewStartingIndex { get; private set; }
        public Int32 OldStartingIndex { get; private set; }
    }
}
