/*
 * Code-behind for a sale entry view. It numbers the grid's rows in their headers, keeps the date
 * picker from holding DateTime.MinValue, manages keyboard focus and the _addKey binding, and lets
 * the user reorder sale items by dragging. A left press on a row that is not being edited records
 * the dragged item. Moving with the button held opens a popup at the cursor, makes the grid
 * read-only and selects the row under the pointer. Releasing the button moves the dragged item to
 * that row. IsEditing, set by the grid's begin and end edit events, blocks starting or dropping a
 * drag, and beginning an edit cancels one.
 */
using DrabeNia.Helper;
using DrabeNia.Modules.Sales.Model;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;

namespace DrabeNia.Modules.Sales.View
{
    public partial class SaleView : UserControl
    {
        public static readonly DependencyProperty DraggedItemProperty = DependencyProperty.Register("DraggedItem", typeof(SaleItemDisplayModel), typeof(SaleView));

        /// <summary>
        /// Last valid date picked. It starts at today and is put back into the picker when the
        /// picker reports DateTime.MinValue.
        /// </summary>
        private DateTime dateTime = DateTime.Today;

        public SaleView()
        {
            InitializeComponent();
        }

        private void _dataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            AddHeaderRowNumber();
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if((DateTime)e.AddedItems[0] == DateTime.MinValue)
                {
                    e.AddedItems[0] = dateTime; 
                    ((DatePicker)e.OriginalSource).SelectedDate = dateTime;
                }
                else
                    dateTime = (DateTime)e.AddedItems[0];
            }
        }

        private void _dataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var items = (System.ComponentModel.IEditableCollectionView)_dataGrid.Items;
            // While a row is being edited or added, _addKey is removed. It is re-added once
            // neither is true, and the Contains check keeps it from being added twice.
            if (items.IsEditingItem || items.IsAddingNew)
                _dataGrid.InputBindings.Remove(_addKey);
            else if (!_dataGrid.InputBindings.Contains(_addKey))
                _dataGrid.InputBindings.Add(_addKey);
        }

        private void AddHeaderRowNumber()
        {
            if (_dataGrid.Items.Count > 0)
            {
                // Headers are 1-based, so the third item gets header 3. Rows with no generated
                // container return null and are skipped.
                for (int i = 0; i < _dataGrid.Items.Count; i++)
                {
                    DataGridRow row = (DataGridRow)this._dataGrid.ItemContainerGenerator.ContainerFromIndex(i);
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
                DataGridCell cell = sender as DataGridCell;
                // Only in the first display column, a key press moves focus into the cell's first
                // child Control, or into the combo box of an AutocompleteDropDown. If the cell has
                // no such control, the cell is put into edit mode.
                if (cell.Column.DisplayIndex == 0)
                {
                    var control = UIHelpers.FindChild<Control>(cell, null);
                    if(control != null)
                    {
                        control.Focus();
                        if (control is DrabeNia.View.UserControls.AutocompleteDropDown)
                            (control as DrabeNia.View.UserControls.AutocompleteDropDown).comboBox.Focus();
                    }
                    else cell.IsEditing = true; 
                }
            }
        }

        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            _customersDropdown.comboBox.Focus();
        }

        public SaleItemDisplayModel DraggedItem
        {
            get { return (SaleItemDisplayModel)GetValue(DraggedItemProperty); }
            set { SetValue(DraggedItemProperty, value); }
        }

        public bool IsDragging { get; set; }

        private void tabControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsDragging || IsEditing)
            {
                return;
            }
            SaleItemDisplayModel destination = (SaleItemDisplayModel)_dataGrid.SelectedItem;
            // Nothing moves if no row is selected or the item is dropped onto itself.
            if (null != destination && !ReferenceEquals(DraggedItem, destination))
            {
                // The cast requires the grid's source to be an ObservableCollection of
                // SaleItemDisplayModel.
                var items = (ObservableCollection<SaleItemDisplayModel>)_dataGrid.Items.SourceCollection;
                DraggedItem.IsEditing = true;
                items.Remove(DraggedItem);
                // The index is read after the removal, so the item always lands just before the
                // destination. For example, dragging index 1 onto index 3 puts the destination at
                // 2 after removal, and the item is inserted at 2.
                int targetIndex = items.IndexOf(destination);
                items.Insert(targetIndex, DraggedItem);
                DraggedItem.IsEditing = false;
                _dataGrid.SelectedItem = DraggedItem;
            }
            // The drag state is cleared whether or not a move happened.
            ResetDragDrop();
        }

        private void tabControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsDragging || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            // On the first move of a drag, the popup opens and the grid stays read-only until
            // ResetDragDrop.
            if (!popup1.IsOpen)
            {
                _dataGrid.IsReadOnly = true;
                popup1.IsOpen = true;
            }

            Size popupSize = new Size(popup1.ActualWidth, popup1.ActualHeight);
            // The popup is placed at the cursor, relative to this view, and sized to its current
            // dimensions.
            popup1.PlacementRectangle = new Rect(e.GetPosition(this), popupSize);

            Point position = e.GetPosition(this._dataGrid);

            DataGridRow row = UIHelpers.TryFindFromPoint<DataGridRow>(_dataGrid, position);
            if (row != null)
            {
                // The row under the pointer becomes selected, and the mouse-up handler uses that
                // selection as the drop target.
                _dataGrid.SelectedItem = row.Item;
            }
        }

        private void _dataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsEditing)
            {
                return;
            }
            DataGridRow row = UIHelpers.TryFindFromPoint<DataGridRow>((UIElement)sender, e.GetPosition(_dataGrid));
            // A press outside any row, or on a row in edit mode, starts no drag.
            if (row == null || row.IsEditing)
            {
                return;
            }
            SaleItemDisplayModel dragItem = row.Item as SaleItemDisplayModel;
            if (dragItem != null)
            {
                IsDragging = true;
                DraggedItem = dragItem;
            }
        }

        private void ResetDragDrop()
        {
            IsDragging = false;
            popup1.IsOpen = false;
            _dataGrid.IsReadOnly = false;
        }

        public bool IsEditing { get; set; }

        private void _dataGrid_OnBeginEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            IsEditing = true;
            // Beginning an edit cancels a drag in progress, which closes the popup and makes the
            // grid editable again.
            if(IsDragging)
                ResetDragDrop();
        }

        private void _dataGrid_OnEndEdit(object sender, DataGridCellEditEndingEventArgs e)
        {
            IsEditing = false;
        }
    }
}
