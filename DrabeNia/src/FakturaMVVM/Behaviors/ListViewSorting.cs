/*
 * Sorts a ListView's items when one of its GridView column headers is clicked, and toggles the
 * direction on repeated clicks of the same header. The last clicked header and the current
 * direction are instance state, so each attached ListView keeps its own sort. The sort is applied
 * to the default view of ItemsSource, and the active header shows an arrow template taken from
 * application resources.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;



namespace FakturaMVVM.Behaviors
{
    public class ListViewSorting : Behavior<ListView>
    {
        private ListSortDirection _sortDirection;
        private GridViewColumnHeader _sortColumn;

        protected override void OnAttached()
        {
            var _associatedObject = AssociatedObject;

            if(_associatedObject != null)
            {
                // AddHandler on the ListView catches the routed Click that bubbles up from any
                // header in its GridView.
                _associatedObject.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
            }
        }

        private void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var _column = e.OriginalSource as GridViewColumnHeader;
            if (_column == null || _column.Column == null)
            {
                return;
            }

            if (_sortColumn == _column)
            {
                // Toggle sorting direction
                _sortDirection = _sortDirection == ListSortDirection.Ascending
                                   ? ListSortDirection.Descending
                                   : ListSortDirection.Ascending;
            }
            else
            {
                if (_sortColumn != null)
                {
                    // Remove arrow from previously sorted header
                    _sortColumn.Column.HeaderTemplate = null;
                    // Takes back the 20 units added when that column became sorted to make room
                    // for the arrow, so a 120-wide sorted column returns to 100.
                    _sortColumn.Column.Width = _sortColumn.ActualWidth - 20;
                }

                _sortColumn = _column;
                _sortDirection = ListSortDirection.Ascending;
                
                _column.Column.Width = _column.ActualWidth + 20;
            }

            if (_sortDirection == ListSortDirection.Ascending)
            {
                _column.Column.HeaderTemplate = Application.Current.Resources["ArrowUp"] as DataTemplate;
            }
            else
            {
                _column.Column.HeaderTemplate = Application.Current.Resources["ArrowDown"] as DataTemplate;
            }

            // Apply sorting
            string _headerValue = _sortColumn.Column.Header.ToString();

            var _headerBinding = _sortColumn.Column.DisplayMemberBinding as Binding;

            if (_headerBinding != null)
            {
                _headerValue = _headerBinding.Path.Path;
            }

            var _dataView = CollectionViewSource.GetDefaultView(((ListView)sender).ItemsSource);
            // Clearing first keeps only one sort key active.
            _dataView.SortDescriptions.Clear();
            _dataView.SortDescriptions.Add(new SortDescription(_headerValue, _sortDirection));
        }
    }
}
