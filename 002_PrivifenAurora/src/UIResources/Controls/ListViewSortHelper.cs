/*
 * Sorts a ListView when a header is clicked and can mark the sorted column with arrow header
 * templates. The caller passes each clicked GridViewColumnHeader to Sort, which uses the header's
 * Tag as the property to sort by. Sort picks the direction from the last click it remembers. It
 * applies one SortDescription to the default view of ItemsSource, or to ListView.Items when there
 * is none. Arrow templates are looked up by key in the application resources.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Privifen.Aurora.UIResources.Controls
{
    /// <summary>
    /// Helper class to make it easy to apply sorting to a ListView with GridView.
    /// The Tag of the clicked GridViewColumnHeader names the property to sort by.
    /// </summary>
    public class ListViewSortHelper
    {
        #region Constructors

        /// <summary>
        /// Throws for a null listView. Direction starts at Ascending and no header is remembered,
        /// so the first click on any column sorts ascending.
        /// </summary>
        public ListViewSortHelper(ListView listView, bool showSortGlyph)
        {
            if (listView == null)
            {
                throw new ArgumentNullException("listView");
            }

            ListView = listView;
            ShowSortGlyph = showSortGlyph;
            lastListSortDirection = ListSortDirection.Ascending;
        }

        #endregion Constructors

        #region Methods

        private ListSortDirection lastListSortDirection;
        private GridViewColumnHeader lastHeaderClicked;
        public ListView ListView { get; private set; }
        public bool ShowSortGlyph { get; private set; }

        public void Sort(GridViewColumnHeader headerClicked)
        {            
            // A Padding header is the filler to the right of the last column and names no
            // property, so clicks on it are ignored.
            if (headerClicked == null || headerClicked.Role == GridViewColumnHeaderRole.Padding)
                return;

            ListSortDirection direction = ListSortDirection.Ascending;

            // Determine the direction to sort.
            if (headerClicked == lastHeaderClicked)
            {
                // Only a repeated click on the same header flips the direction; a different header
                // always starts at Ascending. For example, clicks A, A, A, B give ascending,
                // descending, ascending, ascending.
                switch (lastListSortDirection)
                {
                    case ListSortDirection.Ascending:
                        direction = ListSortDirection.Descending;
                        break;

                    case ListSortDirection.Descending:
                        direction = ListSortDirection.Ascending;
                        break;
                }
            }

            // The Tag gives the property path; a header without a Tag uses an empty path.
            string sortBy = headerClicked.Tag != null ? headerClicked.Tag.ToString() : string.Empty; 

            // Sort and show sort adorner.
            SortListView(sortBy, direction);
            // A key missing from the application resources gives null through the as cast, which
            // clears that column's header template.
            if(ShowSortGlyph)
            {
                if (direction == ListSortDirection.Ascending)
                    SetHeaderColumnTemplate(headerClicked.Column, Application.Current.Resources["HeaderTemplateArrowUp"] as DataTemplate);
                else
                    SetHeaderColumnTemplate(headerClicked.Column, Application.Current.Resources["HeaderTemplateArrowDown"] as DataTemplate);

                // Remove arrow from previously sorted header.
                if (lastHeaderClicked != null && lastHeaderClicked != headerClicked)
                    SetHeaderColumnTemplate(lastHeaderClicked.Column, Application.Current.Resources["HeaderTemplateNoArrow"] as DataTemplate);
            }

            // Stored after sorting so the next click on the same header can flip this direction.
            lastListSortDirection = direction;
            lastHeaderClicked = headerClicked;
        }

        private void SetHeaderColumnTemplate(GridViewColumn gvc, DataTemplate template)
        {
            if (gvc == null)
                return;

            gvc.HeaderTemplate = template;
        }

        /// <summary>
        /// Clearing first keeps exactly one sort key, so an earlier column never lingers as a
        /// tie-breaker. GetDefaultView gives null when ItemsSource is null, and then the ListView's
        /// own Items are sorted instead.
        /// </summary>
        private void SortListView(string sortBy, ListSortDirection direction)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(ListView.ItemsSource);
            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortBy, direction);
                dataView.SortDescriptions.Add(sd);
                dataView.Refresh();
            }
            else
            {
                // No ICollectionView, so set sort order on the Items
                var dataItems = ListView.Items;

                // Apply sort
                dataItems.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortBy, direction);
                dataItems.SortDescriptions.Add(sd);

                // Refresh items to display sort, if supported.
                dataItems.Refresh();
            }
        }
        #endregion Methods
    }
}
