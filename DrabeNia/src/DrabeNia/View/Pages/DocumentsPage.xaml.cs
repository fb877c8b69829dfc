    /*
     * Pins the documents grid's first column and saves the order of the other columns.
     * ColumnReordering runs when a drag starts: it cancels any drag of the column at display
     * position 0 and otherwise records where the dragged column began. ColumnReordered then uses
     * that record to undo any drop onto position 0, or it copies the positions of declared columns
     * 1 to 16 into the settings singleton.
     */
    using DrabeNia.Config;
    using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DrabeNia.View.Pages
{
    /// <summary>
    /// Interaction logic for DocumentsPage.xaml
    /// </summary>
    public partial class DocumentsPage : UserControl
    {
        /// <summary>
        /// Holds -1 until ColumnReordering first records a starting position.
        /// </summary>
        private int oldIndex = -1;
        public DocumentsPage()
        {
            InitializeComponent();
        }

        private void _dataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            if (e.Column.DisplayIndex == 0)
            {
                // Sending the column back shifts the other columns too, and saving is skipped.
                e.Column.DisplayIndex = oldIndex;
                return;
            }
            // Offset by one: declared column 1 goes to Documents[0], and column 0 is not stored.
            // Dragging column 3 to position 1 stores 1 in Documents[2], 2 in Documents[0] and 3 in
            // Documents[1].
            ColumnsSettings.Instance.Documents[0].DisplayIndex = this._dataGrid.Columns[1].DisplayIndex;
            ColumnsSettings.Instance.Documents[1].DisplayIndex = this._dataGrid.Columns[2].DisplayIndex;
            ColumnsSettings.Instance.Documents[2].DisplayIndex = this._dataGrid.Columns[3].DisplayIndex;
            ColumnsSettings.Instance.Documents[3].DisplayIndex = this._dataGrid.Columns[4].DisplayIndex;
            ColumnsSettings.Instance.Documents[4].DisplayIndex = this._dataGrid.Columns[5].DisplayIndex;
            ColumnsSettings.Instance.Documents[5].DisplayIndex = this._dataGrid.Columns[6].DisplayIndex;
            ColumnsSettings.Instance.Documents[6].DisplayIndex = this._dataGrid.Columns[7].DisplayIndex;
            ColumnsSettings.Instance.Documents[7].DisplayIndex = this._dataGrid.Columns[8].DisplayIndex;
            ColumnsSettings.Instance.Documents[8].DisplayIndex = this._dataGrid.Columns[9].DisplayIndex;
            ColumnsSettings.Instance.Documents[9].DisplayIndex = this._dataGrid.Columns[10].DisplayIndex;
            ColumnsSettings.Instance.Documents[10].DisplayIndex = this._dataGrid.Columns[11].DisplayIndex;
            ColumnsSettings.Instance.Documents[11].DisplayIndex = this._dataGrid.Columns[12].DisplayIndex;
            ColumnsSettings.Instance.Documents[12].DisplayIndex = this._dataGrid.Columns[13].DisplayIndex;
            ColumnsSettings.Instance.Documents[13].DisplayIndex = this._dataGrid.Columns[14].DisplayIndex;
            ColumnsSettings.Instance.Documents[14].DisplayIndex = this._dataGrid.Columns[15].DisplayIndex;
            ColumnsSettings.Instance.Documents[15].DisplayIndex = this._dataGrid.Columns[16].DisplayIndex;
            ColumnsSettings.Instance.SaveSettings = true;
        }

        private void _dataGrid_ColumnReordering(object sender, DataGridColumnReorderingEventArgs e)
        {
            if (e.Column.DisplayIndex == 0)
            {
                // The column at the first display position can't be dragged at all.
                e.Cancel = true;
            }
            else
            {
                // Recorded so that a drop onto position 0 can be undone in ColumnReordered.
                oldIndex = e.Column.DisplayIndex;
            }
        }
    }
}
