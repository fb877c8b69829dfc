/*
 * Keeps the customer grid's column order in shared settings. Whenever the user drags a column to a
 * new spot, the display position of each of the thirteen grid columns is copied into the matching
 * Customers entry of the settings singleton.
 */
using DrabeNia.Config;
using System.Windows.Controls;

namespace DrabeNia.View.Pages
{
    /// <summary>
    /// Interaction logic for CustomersPage.xaml
    /// </summary>
    public partial class CustomersPage : UserControl
    {
        public CustomersPage()
        {
            InitializeComponent();
        }

        private void DataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            // Columns stays in declaration order, so entry n gets the current display position of
            // the nth declared column; e.g. moving column 2 to the front gives it 0 and shifts
            // columns 0 and 1 to 1 and 2.
            ColumnsSettings.Instance.Customers[0].DisplayIndex = this._dataGrid.Columns[0].DisplayIndex;
            ColumnsSettings.Instance.Customers[1].DisplayIndex = this._dataGrid.Columns[1].DisplayIndex;
            ColumnsSettings.Instance.Customers[2].DisplayIndex = this._dataGrid.Columns[2].DisplayIndex;
            ColumnsSettings.Instance.Customers[3].DisplayIndex = this._dataGrid.Columns[3].DisplayIndex;
            ColumnsSettings.Instance.Customers[4].DisplayIndex = this._dataGrid.Columns[4].DisplayIndex;
            ColumnsSettings.Instance.Customers[5].DisplayIndex = this._dataGrid.Columns[5].DisplayIndex;
            ColumnsSettings.Instance.Customers[6].DisplayIndex = this._dataGrid.Columns[6].DisplayIndex;
            ColumnsSettings.Instance.Customers[7].DisplayIndex = this._dataGrid.Columns[7].DisplayIndex;
            ColumnsSettings.Instance.Customers[8].DisplayIndex = this._dataGrid.Columns[8].DisplayIndex;
            ColumnsSettings.Instance.Customers[9].DisplayIndex = this._dataGrid.Columns[9].DisplayIndex;
            ColumnsSettings.Instance.Customers[10].DisplayIndex = this._dataGrid.Columns[10].DisplayIndex;
            ColumnsSettings.Instance.Customers[11].DisplayIndex = this._dataGrid.Columns[11].DisplayIndex;
            ColumnsSettings.Instance.Customers[12].DisplayIndex = this._dataGrid.Columns[12].DisplayIndex;
            // Set only after all thirteen positions have been copied.
            ColumnsSettings.Instance.SaveSettings = true;
        }
    }
}
