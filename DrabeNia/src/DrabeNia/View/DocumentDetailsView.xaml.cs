/*
 * Code-behind for a document details view built around a data grid and a date picker. Rows get
 * 1-based numbers in their headers as they load. A Delete key press on the grid first asks for
 * confirmation through a message service taken from the IoC container. Keys pressed on a
 * first-column cell move focus into that cell's first control, found by the recursive FindChild
 * search. The dateTime field carries the last valid picker date from one date-change event to the
 * next.
 */
using DrabeNia.Abstract;
using DrabeNia.Infrastructure.IoC;
using DrabeNia.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for DocumentDetailsView.xaml
    /// </summary>
    public partial class DocumentDetailsView : UserControl
    {
        /// <summary>
        /// Last valid picker date; it starts as today and replaces any DateTime.MinValue selection.
        /// </summary>
        private DateTime dateTime = DateTime.Today;
        public DocumentDetailsView()
        {
            InitializeComponent();
        }

        private void _dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Renumbers every row each time, not just the one that is loading.
            this.AddHeaderRowNumber();
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // MinValue is rejected: the remembered date is written back to both the event args
                // and the picker; any other date becomes the remembered one.
                if ((DateTime)e.AddedItems[0] == DateTime.MinValue) {
                    e.AddedItems[0] = dateTime;
                    ((DatePicker)e.OriginalSource).SelectedDate = dateTime;
                }
                else
                {
                    dateTime = (DateTime)e.AddedItems[0];
                }
            }
        }

        void _dataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is DataGrid && e.Key == Key.Delete)
            {
                var messageBoxSrv = IoCKernel.Get<IMessageService>();
                if (!messageBoxSrv.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_remove_selected_item))
                {
                    // Declining marks the key handled, so the grid does not act on the Delete.
                    e.Handled = true;
                }
            }
        }

        private void AddHeaderRowNumber()
        {
            if (_dataGrid.Items.Count > 0)
            {
                for (int i = 0; i < _dataGrid.Items.Count; i++)
                {
                    // Rows without a generated container give null and are skipped; index i is
                    // shown as i + 1, so the first row reads 1.
                    DataGridRow row = (DataGridRow)_dataGrid.ItemContainerGenerator.ContainerFromIndex(i);
                    if (row != null)
                    {
                        row.Header = (i + 1);
                    }
                }
            }
        }

        private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is DataGridCell)
            {
                var cell = sender as DataGridCell;
                // Only the column shown first reacts. Its first Control descendant takes focus, or
                // the drop-down's inner combo box if that control is the drop-down; with no
                // control, the cell enters edit mode instead.
                if (cell.Column.DisplayIndex == 0)
                {
                    var comboBox = FindChild<Control>(cell, null);

                    if (comboBox != null)
                    {
                        comboBox.Focus();

                        if (comboBox is UserControls.AutocompleteDropDown)
                        {
                            (comboBox as UserControls.AutocompleteDropDown).comboBox.Focus();
                        }
                    }
                    else
                    {
                        cell.IsEditing = true;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search: a child that is not a T is searched through before its next sibling
        /// is checked. When a name is given, a T with another name is passed over without
        /// descending into it; with no name, the first T found wins.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            T foundChild = null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var childType = child as T;
                if (childType == null)
                {
                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null)
                    {
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
    }
}
