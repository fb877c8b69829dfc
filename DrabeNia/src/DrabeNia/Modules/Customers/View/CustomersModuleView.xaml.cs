/*
 * Keeps the column order of the customers grid in step with ColumnsSettings.Instance.Customers,
 * whose entries match the grid's columns by position. On load, the stored display indexes are
 * applied to the grid. Whenever the user drags a column, the current indexes of all 13 columns are
 * copied back and SaveSettings is set. Both the settings list and the grid need at least 13
 * entries, or indexing them fails.
 */
using DrabeNia.Modules.Settings;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace DrabeNia.Modules.Customers.View
{
    /// <summary>
    /// Interaction logic for CustomersModuleView.xaml
    /// </summary>
    public partial class CustomersModuleView : UserControl
    {
        public CustomersModuleView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each stored entry is paired with its position i, which is its grid column; stored
        /// indexes 2,0,1 set column 1 to 0, then column 2 to 1, then column 0 to 2.
        /// </summary>
        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            // The order saved by DataGrid_ColumnReordered, set in ascending order so that no column pushes another out of place.
            foreach (var column in ColumnsSettings.Instance.Customers.Take(13).Select((c, i) => (c.DisplayIndex, i)).OrderBy(c => c.DisplayIndex))
                _dataGrid.Columns[column.i].DisplayIndex = column.DisplayIndex;
        }

        /// <summary>
        /// Moving one column shifts the columns between its old and new place, so every index is
        /// copied, not only the one for e.Column.
        /// </summary>
        private void DataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            ColumnsSettings.Instance.Customers[0].DisplayIndex = _dataGrid.Columns[0].DisplayIndex;
            ColumnsSettings.Instance.Customers[1].DisplayIndex = _dataGrid.Columns[1].DisplayIndex;
            ColumnsSettings.Instance.Customers[2].DisplayIndex = _dataGrid.Columns[2].DisplayIndex;
            ColumnsSettings.Instance.Customers[3].DisplayIndex = _dataGrid.Columns[3].DisplayIndex;
            ColumnsSettings.Instance.Customers[4].DisplayIndex = _dataGrid.Columns[4].DisplayIndex;
            ColumnsSettings.Instance.Customers[5].DisplayIndex = _dataGrid.Columns[5].DisplayIndex;
            ColumnsSettings.Instance.Customers[6].DisplayIndex = _dataGrid.Columns[6].DisplayIndex;
            ColumnsSettings.Instance.Customers[7].DisplayIndex = _dataGrid.Columns[7].DisplayIndex;
            ColumnsSettings.Instance.Customers[8].DisplayIndex = _dataGrid.Columns[8].DisplayIndex;
            ColumnsSettings.Instance.Customers[9].DisplayIndex = _dataGrid.Columns[9].DisplayIndex;
            ColumnsSettings.Instance.Customers[10].DisplayIndex = _dataGrid.Columns[10].DisplayIndex;
            ColumnsSettings.Instance.Customers[11].DisplayIndex = _dataGrid.Columns[11].DisplayIndex;
            ColumnsSettings.Instance.Customers[12].DisplayIndex = _dataGrid.Columns[12].DisplayIndex;
            ColumnsSettings.Instance.SaveSettings = true;
        }
    }
}
