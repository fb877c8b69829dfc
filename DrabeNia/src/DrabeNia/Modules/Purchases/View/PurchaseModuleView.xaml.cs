/*
 * Keeps the purchases grid's first column fixed and persists the order of the other columns.
 * Reordering events write the display index of grid columns 1 to 14 into
 * ColumnsSettings.Instance.Purchases entries 0 to 13 and flag the settings for saving. Loaded
 * applies the stored indexes back when the view opens.
 */
using DrabeNia.Modules.Settings;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace DrabeNia.Modules.Purchases.View
{
    /// <summary>
    /// Interaction logic for PurchasesModuleView.xaml
    /// </summary>
    public partial class PurchaseModuleView : UserControl
    {
        public PurchaseModuleView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Display index captured when a drag of a column starts, so a column dropped at position 0
        /// can be put back.
        /// </summary>
        private int oldIndex = -1;
        private void _dataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            // Position 0 belongs to the fixed first column; a column dropped there returns to
            // where it started.
            if (e.Column.DisplayIndex == 0)
            {
                e.Column.DisplayIndex = oldIndex;
                return;
            }

            // Settings entry n holds the position of grid column n + 1, because column 0 is not
            // stored.
            ColumnsSettings.Instance.Purchases[0].DisplayIndex = _dataGrid.Columns[1].DisplayIndex;
            ColumnsSettings.Instance.Purchases[1].DisplayIndex = _dataGrid.Columns[2].DisplayIndex;
            ColumnsSettings.Instance.Purchases[2].DisplayIndex = _dataGrid.Columns[3].DisplayIndex;
            ColumnsSettings.Instance.Purchases[3].DisplayIndex = _dataGrid.Columns[4].DisplayIndex;
            ColumnsSettings.Instance.Purchases[4].DisplayIndex = _dataGrid.Columns[5].DisplayIndex;
            ColumnsSettings.Instance.Purchases[5].DisplayIndex = _dataGrid.Columns[6].DisplayIndex;
            ColumnsSettings.Instance.Purchases[6].DisplayIndex = _dataGrid.Columns[7].DisplayIndex;
            ColumnsSettings.Instance.Purchases[7].DisplayIndex = _dataGrid.Columns[8].DisplayIndex;
            ColumnsSettings.Instance.Purchases[8].DisplayIndex = _dataGrid.Columns[9].DisplayIndex;
            ColumnsSettings.Instance.Purchases[9].DisplayIndex = _dataGrid.Columns[10].DisplayIndex;
            ColumnsSettings.Instance.Purchases[10].DisplayIndex = _dataGrid.Columns[11].DisplayIndex;
            ColumnsSettings.Instance.Purchases[11].DisplayIndex = _dataGrid.Columns[12].DisplayIndex;
            ColumnsSettings.Instance.Purchases[12].DisplayIndex = _dataGrid.Columns[13].DisplayIndex;
            ColumnsSettings.Instance.Purchases[13].DisplayIndex = _dataGrid.Columns[14].DisplayIndex;

            ColumnsSettings.Instance.SaveSettings = true;
        }

        private void _dataGrid_ColumnReordering(object sender, DataGridColumnReorderingEventArgs e)
        {
            // The first column itself cannot be dragged.
            if (e.Column.DisplayIndex == 0)
            {
                e.Cancel = true;
                return;
            }
            oldIndex = e.Column.DisplayIndex;
        }

        /// <summary>
        /// Settings entry i is applied to grid column i + 1. For example, if entries 0 and 1 hold 2
        /// and 1, column 2 is set to 1 first, then column 1 to 2.
        /// </summary>
        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            // The order saved by _dataGrid_ColumnReordered, set in ascending order so that no column pushes another out of place.
            foreach (var column in ColumnsSettings.Instance.Purchases.Take(14).Select((c, i) => (c.DisplayIndex, i)).OrderBy(c => c.DisplayIndex))
                _dataGrid.Columns[column.i + 1].DisplayIndex = column.DisplayIndex;
        }
    }
}
