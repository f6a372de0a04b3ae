/*
 * Turns GridView column headers into click-to-sort headers through two attached properties:
 * PropertyName names the item property to sort by, and Items gives the ItemCollection to sort.
 * Setting Items on a header subscribes Header_Click. Each click clears the previous sort, removes
 * the previous arrow adorner and sorts the clicked header's items. The last sorted header and its
 * adorner are static, so a single sort is tracked for the whole application, not one per list.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Privifen.UX.Adorners;

namespace Privifen.Aurora.UIResources.Controls
{
	public static class ListSorter
	{
		public static readonly DependencyProperty PropertyNameProperty =
			DependencyProperty.RegisterAttached(
				"PropertyName",
				typeof(string),
				typeof(ListSorter),
				new FrameworkPropertyMetadata
				{
					PropertyChangedCallback = null
				});

		public static string GetPropertyName(DependencyObject target)
		{
			// Null when PropertyName was never set.
			return (string)target.GetValue(PropertyNameProperty);
		}

		public static void SetPropertyName(DependencyObject target, string value)
		{
			target.SetValue(PropertyNameProperty, value);
		}

		public static readonly DependencyProperty ItemsProperty =
			DependencyProperty.RegisterAttached(
				"Items",
				typeof(ItemCollection),
				typeof(ListSorter),
				new FrameworkPropertyMetadata
				{
					PropertyChangedCallback = OnItemsChanged
				});

		public static ItemCollection GetItems(DependencyObject target)
		{
			return (ItemCollection)target.GetValue(ItemsProperty);
		}

		public static void SetItems(DependencyObject target, string value)
		{
			target.SetValue(ItemsProperty, value);
		}

		public static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is GridViewColumnHeader header)
			{
				header.Click += Header_Click;
			}
		}

		/// <summary>
		/// State shared between clicks: the header sorted last and the adorner drawn on it. Both
		/// are null until the first click.
		/// </summary>
		private static GridViewColumnHeader listViewSortCol = null;
		private static SortAdorner listViewSortAdorner = null;

		private static void Header_Click(object sender, RoutedEventArgs e)
		{
			var column = sender as GridViewColumnHeader;
			var propertyName = GetPropertyName(column);
			if (listViewSortCol != null)
			{
				var items = GetItems(listViewSortCol);
				AdornerLayer.GetAdornerLayer(listViewSortCol).Remove(listViewSortAdorner);
				items.SortDescriptions.Clear();
			}

			var direction = ListSortDirection.Ascending;
			// Example: clicking header A gives Ascending. Clicking A again gives Descending
			// because A's adorner is Ascending, and a third click returns to Ascending. Clicking a
			// different header always starts at Ascending.
			if (listViewSortCol == column && listViewSortAdorner.Direction == direction)
			{
				direction = ListSortDirection.Descending;
			}

			listViewSortCol = column;
			var newItems = GetItems(listViewSortCol);
			listViewSortAdorner = new SortAdorner(listViewSortCol)
			{
				Direction = direction,
				DirectionBrush = Brushes.White
			};

			AdornerLayer.GetAdornerLayer(listViewSortCol).Add(listViewSortAdorner);
			newItems.SortDescriptions.Add(new SortDescription(propertyName, direction));
		}
	}
}
