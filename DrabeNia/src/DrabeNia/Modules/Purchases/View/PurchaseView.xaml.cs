/*
 * Code-behind for the purchase editor's grid. It numbers row headers, keeps the last valid date,
 * routes keys in the first column, and lets rows be reordered by dragging. A drag starts on mouse
 * down over a row that is not being edited. Mouse moves show a popup at the cursor and select the
 * row under it. Mouse up moves the dragged item to the selected row's index. IsEditing is set
 * while a cell edit is in progress; it blocks starting or dropping a drag and cancels a drag that
 * is running.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrabeNia.Helper;
using DrabeNia.Modules.Purchases.ViewModel;
using DrabeNia.View.UserControls;

namespace DrabeNia.Modules.Purchases.View
{
	/// <summary>
	/// Interaction logic for PurchaseView.xaml
	/// </summary>
	public partial class PurchaseView : UserControl
	{
		/// <summary>
		/// Last date that was not DateTime.MinValue; it starts at today.
		/// </summary>
		private DateTime dateTime = DateTime.Today;
		public PurchaseView()
		{
			InitializeComponent();
		}

		private void _dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			this.AddHeaderRowNumber();
		}

		private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
			{
				// A MinValue selection is replaced by the last valid date, both in the event and
				// in the picker.
				if ((DateTime)e.AddedItems[0] == DateTime.MinValue)
				{
					e.AddedItems[0] = dateTime;

					((DatePicker)e.OriginalSource).SelectedDate = dateTime;
				}
				else
				{
					dateTime = (DateTime)e.AddedItems[0];
				}
			}
		}

		/// <summary>
		/// While a row is being edited or added, the _addKey binding is removed so its gesture does
		/// not fire; it is restored once editing ends.
		/// </summary>
		private void _dataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			IEditableCollectionView collectionView = _dataGrid.Items;
			if (collectionView.IsEditingItem || collectionView.IsAddingNew)
			{
				_dataGrid.InputBindings.Remove(_addKey);
			}
			else if (!_dataGrid.InputBindings.Contains(_addKey))
			{
				_dataGrid.InputBindings.Add(_addKey);
			}
		}

		/// <summary>
		/// Headers are 1-based; rows that have no generated container return null and keep their
		/// old header.
		/// </summary>
		private void AddHeaderRowNumber()
		{
			if (_dataGrid.Items.Count > 0)
			{
				for (int i = 0; i < _dataGrid.Items.Count; i++)
				{
					DataGridRow row = (DataGridRow)_dataGrid.ItemContainerGenerator.ContainerFromIndex(i);
					if (row != null)
					{
						row.Header = i + 1;
					}
				}
			}
		}

		private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.OriginalSource is DataGridCell)
			{
				DataGridCell loCell = sender as DataGridCell;
				// In the first displayed column, a key press moves focus into the cell's control,
				// or into the combo box of an AutocompleteDropDown; a cell with no control is put
				// into edit mode instead.
				if (loCell.Column.DisplayIndex == 0)
				{
					Control c = loCell.FindChild<Control>();
					if (c != null)
					{
						c.Focus();

						if (c is AutocompleteDropDown)
						{
							(c as AutocompleteDropDown).comboBox.Focus();
							return;
						}
					}
					else
					{
						loCell.IsEditing = true;
					}
				}
			}
		}

		private void _this_Loaded(object sender, RoutedEventArgs e)
		{
			// The customer dropdown gets focus when the view opens.
			_customersDropdown.comboBox.Focus();
			// The editor stores its size when its dialog window closes.
			Window.GetWindow(this).Closed += (s, a) => ((PurchaseViewModel)DataContext).WindowClosedCommand.Execute(s);
		}

        #region Drag and Drop of Rows

        public PurchaseItemDisplayModel DraggedItem
		{
			get { return (PurchaseItemDisplayModel)GetValue(DraggedItemProperty); }
			set { SetValue(DraggedItemProperty, value); }
		}

		public static readonly DependencyProperty DraggedItemProperty = DependencyProperty.Register(
			"DraggedItem", typeof(PurchaseItemDisplayModel), typeof(PurchaseView));


		public bool IsDragging { get; set; }

		/// <summary>
		/// The drop target is the row selected by the last mouse move. For example, with rows [A,
		/// B, C, D] and A dropped on C, removing A gives [B, C, D], C is at index 1, and A is
		/// inserted there, giving [B, A, C, D].
		/// </summary>
		private void tabControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!IsDragging || IsEditing)
				return;

			PurchaseItemDisplayModel oldItem = (PurchaseItemDisplayModel)_dataGrid.SelectedItem;
			if (oldItem != null && DraggedItem != oldItem)
			{
				ObservableCollection<PurchaseItemDisplayModel> itemsSource = (ObservableCollection<PurchaseItemDisplayModel>)(object)_dataGrid.Items.SourceCollection;

				DraggedItem.IsEditing = true;

				itemsSource.Remove(DraggedItem);
				int index = itemsSource.IndexOf(oldItem);
				itemsSource.Insert(index, DraggedItem);

				DraggedItem.IsEditing = false;

				_dataGrid.SelectedItem = DraggedItem;
			}

			ResetDragDrop();
		}

		/// <summary>
		/// On the first move with the button held, the grid is made read-only so no cell edit
		/// starts mid-drag.
		/// </summary>
		private void tabControl_MouseMove(object sender, MouseEventArgs e)
		{
			if (!IsDragging || e.LeftButton != MouseButtonState.Pressed)
				return;

			if (!this.popup1.IsOpen)
			{
				_dataGrid.IsReadOnly = true;
				this.popup1.IsOpen = true;
			}

			var offset = new Size(this.popup1.ActualWidth,
				this.popup1.ActualHeight);

			this.popup1.PlacementRectangle = new Rect(e.GetPosition(this), offset);

			Point p = e.GetPosition(_dataGrid);
			DataGridRow row = _dataGrid.TryFindFromPoint<DataGridRow>(p);
			if (row != null)
			{
				_dataGrid.SelectedItem = row.Item;
			}
		}

		private void _dataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (IsEditing)
				return;

			var row = ((UIElement)sender).TryFindFromPoint<DataGridRow>(e.GetPosition(_dataGrid));
			// Rows already in edit mode do not start a drag.
			if ((null == row) || (row.IsEditing)) return;

			var data = row.Item as PurchaseItemDisplayModel;
			if (data != null)
			{
				IsDragging = true;
				DraggedItem = data;
			}
		}

		/// <summary>
		/// Ends a drag: closes the popup and makes the grid editable again.
		/// </summary>
		private void ResetDragDrop()
		{
			IsDragging = false;
			this.popup1.IsOpen = false;
			_dataGrid.IsReadOnly = false;
		}

        #endregion


        #region Datagrid IsEditing

        public bool IsEditing { get; set; }

		private void _dataGrid_OnBeginEdit(object sender, DataGridBeginningEditEventArgs e)
		{
			IsEditing = true;

			// Starting a cell edit cancels any drag in progress.
			if (IsDragging)
			{
				ResetDragDrop();
			}
		}

		private void _dataGrid_OnEndEdit(object sender, DataGridCellEditEndingEventArgs e)
		{
			IsEditing = false;
		}

		#endregion
	}
}
