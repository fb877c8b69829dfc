/*
 * Keeps the sales grid's column order in step with the stored Documents column settings. Column 0
 * is pinned: it cannot be dragged, and nothing may be dropped in its place. Grid columns 1 to 16
 * map to Documents entries 0 to 15. The saved order is applied on load and copied back after every
 * reorder.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Sales.View
{
    public partial class SalesModuleView : UserControl
    {
        /// <summary>
        /// Display index of the dragged column, recorded when dragging starts; it stays -1 until
        /// the first drag.
        /// </summary>
        private int oldIndex = -1;

        public SalesModuleView()
        {
            InitializeComponent();
        }

        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            // The order saved by _dataGrid_ColumnReordered, set in ascending order so that no column pushes another out of place.
            foreach (var column in ColumnsSettings.Instance.Documents.Take(16).Select((c, i) => (c.DisplayIndex, i)).OrderBy(c => c.DisplayIndex))
                _dataGrid.Columns[column.i + 1].DisplayIndex = column.DisplayIndex;
        }

        private void _dataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            // A column dropped at position 0 is sent back to where it was before the drag, and the
            // settings are not touched.
            if (e.Column.DisplayIndex == 0)
            {
                e.Column.DisplayIndex = oldIndex;
                return;
            }

            // All 16 positions are copied, not just the moved column, because moving one column
            // shifts the display index of others. Documents must hold at least 16 entries and the
            // grid at least 17 columns.
            ColumnsSettings.Instance.Documents[0].DisplayIndex = _dataGrid.Columns[1].DisplayIndex;
            ColumnsSettings.Instance.Documents[1].DisplayIndex = _dataGrid.Columns[2].DisplayIndex;
            ColumnsSettings.Instance.Documents[2].DisplayIndex = _dataGrid.Columns[3].DisplayIndex;
            ColumnsSettings.Instance.Documents[3].DisplayIndex = _dataGrid.Columns[4].DisplayIndex;
            ColumnsSettings.Instance.Documents[4].DisplayIndex = _dataGrid.Columns[5].DisplayIndex;
            ColumnsSettings.Instance.Documents[5].DisplayIndex = _dataGrid.Columns[6].DisplayIndex;
            ColumnsSettings.Instance.Documents[6].DisplayIndex = _dataGrid.Columns[7].DisplayIndex;
            ColumnsSettings.Instance.Documents[7].DisplayIndex = _dataGrid.Columns[8].DisplayIndex;
            ColumnsSettings.Instance.Documents[8].DisplayIndex = _dataGrid.Columns[9].DisplayIndex;
            ColumnsSettings.Instance.Documents[9].DisplayIndex = _dataGrid.Columns[10].DisplayIndex;
            ColumnsSettings.Instance.Documents[10].DisplayIndex = _dataGrid.Columns[11].DisplayIndex;
            ColumnsSettings.Instance.Documents[11].DisplayIndex = _dataGrid.Columns[12].DisplayIndex;
            ColumnsSettings.Instance.Documents[12].DisplayIndex = _dataGrid.Columns[13].DisplayIndex;
            ColumnsSettings.Instance.Documents[13].DisplayIndex = _dataGrid.Columns[14].DisplayIndex;
            ColumnsSettings.Instance.Documents[14].DisplayIndex = _dataGrid.Columns[15].DisplayIndex;
            ColumnsSettings.Instance.Documents[15].DisplayIndex = _dataGrid.Columns[16].DisplayIndex;

            ColumnsSettings.Instance.SaveSettings = true;
        }

        private void _dataGrid_ColumnReordering(object sender, DataGridColumnReorderingEventArgs e)
        {
            // The pinned first column cannot be dragged at all, so no old index is recorded for
            // it.
            if (e.Column.DisplayIndex == 0)
            {
                e.Cancel = true;
                return;
            }

            oldIndex = e.Column.DisplayIndex;
        }
    }
}
