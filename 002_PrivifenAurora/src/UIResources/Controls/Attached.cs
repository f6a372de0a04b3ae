/*
 * Declares two attached properties that can be set on any dependency object: a bool flag that
 * defaults to false and a ContentControl reference that defaults to null. The static Get/Set pairs
 * only read and write the stored value, and no change callbacks are registered, so styles or other
 * code must act on them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Privifen.Aurora.UIResources.Controls
{
	public class Attached : DependencyObject
	{
		public static readonly DependencyProperty IsEnabledProperty =
			DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(Attached), new PropertyMetadata(false));

		public static bool GetIsEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsEnabledProperty);
		}

		public static void SetIsEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsEnabledProperty, value);
		}

		public static readonly DependencyProperty ContentProperty =
			DependencyProperty.RegisterAttached("Content", typeof(ContentControl), typeof(Attached), new PropertyMetadata(null));

		public static ContentControl GetContent(DependencyObject obj)
		{
			return (ContentControl)obj.GetValue(ContentProperty);
		}

		public static void SetContent(DependencyObject obj, ContentControl value)
		{
			obj.SetValue(ContentProperty, value);
		}
	}
}
