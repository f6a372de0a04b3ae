/*
 * Abstract list-box item that can remove itself from its parent and lets derived items suppress
 * double clicks.
 */
using Privifen.Aurora.Framework.MVVMHelper.Commands;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Privifen.Aurora.UIResources.Controls.ObservableListBox
{
    public abstract class RemovableListBoxItem : ListBoxItem
    {
        protected bool AllowDoubleClick { get; set; }

        public RemovableListBoxItem()
        {
            AllowDoubleClick = true;
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // While this is false, base handling is skipped, and with it the MouseDoubleClick
            // event.
            if(AllowDoubleClick)
            {
                base.OnMouseDoubleClick(e);
            }
        }

        protected void Remove()
        {
            // Removal works only when the logical parent is the ItemsControl itself, as when the
            // item was added directly to Items; otherwise nothing happens.
            ItemsControl itemsControl = Parent as ItemsControl;
            if (itemsControl != null &&
                itemsControl.Items.Contains(this))
            {
                itemsControl.Items.Remove(this);
            }
        }
    }
}
