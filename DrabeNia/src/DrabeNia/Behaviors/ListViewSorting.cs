/*
 * Adds click-to-sort to a ListView's GridView column headers. A Click handler on the ListView
 * catches header clicks as they bubble up. A second click on the same header flips the direction,
 * while a click on a new header starts ascending. The handler then sets an arrow header template
 * from application resources and replaces the default collection view's sort with one on that
 * column.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace DrabeNia.Behaviors
{
    public class ListViewSorting: Behavior<ListView>
    {
        /// <summary>
        /// The sorted header and its direction persist between clicks; _sortColumn stays null until
        /// the first header click.
        /// </summary>
        GridViewColumnHeader _sortColumn;
        ListSortDirection _sortDirection;

        protected override void OnAttached()
        {
            ListView listView = AssociatedObject;
            if (listView != null)
            {
                // Handling the routed ButtonBase.ClickEvent on the ListView itself receives clicks
                // from every header button inside it.
                listView.AddHandler(ButtonBase.ClickEvent,
                                new RoutedEventHandler(ColumnHeader_Click));
            }
        }

        void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            // Clicks from other buttons, or from headers with no Column, are ignored.
            if (header == null || header.Column == null)
            {
                return;
            }

            if (_sortColumn == header)
            {
                _sortDirection = 
                    _sortDirection == ListSortDirection.Ascending ? 
                    ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            else
            {
                // Remove arrow from previously sorted header
                if (_sortColumn != null)
                {
                    _sortColumn.Column.HeaderTemplate = null;
                    // Takes back the 20 units added when this header was selected, so a column
                    // that was 100 wide, then widened to 120, returns to 100.
                    _sortColumn.Column.Width = _sortColumn.ActualWidth - 20;
                }

                _sortColumn = header;
                _sortDirection = ListSortDirection.Ascending;

                header.Column.Width = header.ActualWidth + 20;
            }

            if (_sortDirection == ListSortDirection.Ascending)
            {
                header.Column.HeaderTemplate =
                    Application.Current.Resources["ArrowUp"] as DataTemplate;
            }
            else
            {
                header.Column.HeaderTemplate =
                    Application.Current.Resources["ArrowDown"] as DataTemplate;
            }

            // If binding is used and sorting on DisplayMemberBinding, sort on the path
            string sortBy = _sortColumn.Column.Header.ToString();
            // A DisplayMemberBinding path takes precedence over the header text, so a column
            // headed "Name" but bound to Customer.Name sorts by "Customer.Name".
            Binding binding = _sortColumn.Column.DisplayMemberBinding as Binding;
            if (binding != null)
            {
                sortBy = binding.Path.Path;
            }

            // Apply sort
            ICollectionView dataView = 
                CollectionViewSource.GetDefaultView(((ListView)sender).ItemsSource);
           
            // Clearing first keeps a single sort key, so the latest clicked column fully replaces
            // any earlier sort.
            dataView.SortDescriptions.Clear();
            dataView.SortDescriptions.Add(new SortDescription(sortBy, _sortDirection));
        }
    }
}
