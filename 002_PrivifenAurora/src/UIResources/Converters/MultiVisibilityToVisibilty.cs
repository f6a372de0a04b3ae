/*
 * Reduces a multi-binding's values to Visible only when each of them is Visibility.Visible;
 * anything else gives Collapsed. It is not a markup extension, so XAML has to use an instance
 * declared as a resource.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Privifen.Aurora.UIResources.Converters
{
    public class MultiVisibilityToVisibilty : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array gives Collapsed, while an empty array skips the loop and gives Visible.
            if (values == null)
            {
                return Visibility.Collapsed;
            }

            bool allVisible = true;
            foreach (var visiblity in values)
            {
                // Hidden, Collapsed, null or a non-Visibility item such as
                // DependencyProperty.UnsetValue ends the scan at its first occurrence with
                // Collapsed.
                if (visiblity is Visibility)
                {
                    if((Visibility)visiblity == Visibility.Visible)
                    {
                        continue;
                    }
                    else
                    {
                        allVisible = false;
                        break;
                    }
                }
                else
                {
                    allVisible = false;
                    break;
                }
            }

            return allVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
