/*
 * Converts a TreeViewItem to a bool that is true when the item is the last container of its parent
 * ItemsControl. With three items, index 2 equals Count - 1 and the result is true.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Privifen.Aurora.UIResources.Converters
{
    public class TreeViewLineConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = (TreeViewItem)value;

            if (item == null)
            {
                return false;
            }

            ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(item);
            // With no parent ItemsControl both sides are null, and lifted equality makes null ==
            // null true.
            return itemsControl?.ItemContainerGenerator.IndexFromContainer(item) == itemsControl?.Items.Count - 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
