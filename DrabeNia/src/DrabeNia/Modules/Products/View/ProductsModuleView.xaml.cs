/*
 * Keeps the product grid's column order across sessions through the shared
 * ColumnsSettings.Instance.Products list, whose entry i matches grid column i by position. On
 * load, the saved display indexes are applied to the grid. After the user drags a column, the
 * current indexes of all 14 columns are copied back into the list and SaveSettings is set.
 */
using DrabeNia.Modules.Settings;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.Products.View
{
	public partial class ProductsModuleView : UserControl
	{
		public ProductsModuleView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only the first 14 entries are read. Each saved DisplayIndex is paired with its position
		/// i. For example, saved indexes [2,0,1] set column 1 to 0, then column 2 to 1, then column
		/// 0 to 2.
		/// </summary>
		private void _this_Loaded(object sender, RoutedEventArgs e)
		{
			// The order saved by DataGrid_ColumnReordered, set in ascending order so that no column pushes another out of place.
			foreach (var column in ColumnsSettings.Instance.Products.Take(14).Select((c, i) => (c.DisplayIndex, i)).OrderBy(c => c.DisplayIndex))
				_dataGrid.Columns[column.i].DisplayIndex = column.DisplayIndex;
		}

		private void DataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
		{
			// All 14 are copied because moving one column shifts the display indexes of others.
			ColumnsSettings.Instance.Products[0].DisplayIndex = _dataGrid.Columns[0].DisplayIndex;
			ColumnsSettings.Instance.Products[1].DisplayIndex = _dataGrid.Columns[1].DisplayIndex;
			ColumnsSettings.Instance.Products[2].DisplayIndex = _dataGrid.Columns[2].DisplayIndex;
			ColumnsSettings.Instance.Products[3].DisplayIndex = _dataGrid.Columns[3].DisplayIndex;
			ColumnsSettings.Instance.Products[4].DisplayIndex = _dataGrid.Columns[4].DisplayIndex;
			ColumnsSettings.Instance.Products[5].DisplayIndex = _dataGrid.Columns[5].DisplayIndex;
			ColumnsSettings.Instance.Products[6].DisplayIndex = _dataGrid.Columns[6].DisplayIndex;
			ColumnsSettings.Instance.Products[7].DisplayIndex = _dataGrid.Columns[7].DisplayIndex;
			ColumnsSettings.Instance.Products[8].DisplayIndex = _dataGrid.Columns[8].DisplayIndex;
			ColumnsSettings.Instance.Products[9].DisplayIndex = _dataGrid.Columns[9].DisplayIndex;
			ColumnsSettings.Instance.Products[10].DisplayIndex = _dataGrid.Columns[10].DisplayIndex;
			ColumnsSettings.Instance.Products[11].DisplayIndex = _dataGrid.Columns[11].DisplayIndex;
			ColumnsSettings.Instance.Products[12].DisplayIndex = _dataGrid.Columns[12].DisplayIndex;
			ColumnsSettings.Instance.Products[13].DisplayIndex = _dataGrid.Columns[13].DisplayIndex;

			// Flags the settings as changed; nothing is written to storage here.
			ColumnsSettings.Instance.SaveSettings = true;
		}
	}
}
