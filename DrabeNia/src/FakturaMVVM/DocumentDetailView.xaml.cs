/*
 * Code-behind for the modal document window. It restores the window's saved size and state,
 * numbers grid rows from 1, keeps the date pickers from taking an empty date, and opens the
 * contractor list as the user types.
 */
using FakturaMVVM.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FakturaMVVM
{
    /// <summary>
    /// Interaction logic for DocumentDetailView.xaml
    /// </summary>
    public partial class DocumentDetailView : Window
    {
        public DocumentDetailView()
        {
            InitializeComponent();
            this.Height = Settings.Default.DocumentDetailWindow_Height;
            this.Width = Settings.Default.DocumentDetailWindow_Width;
            // The saved state is stored as a number and cast back to the WindowState enum.
            this.WindowState = (WindowState)Settings.Default.DocumentDetailWindow_WindowState;          
        }

        private void _gridView_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based: the row at index 0 shows "1". The event runs again for rows
            // reused by virtualization, so the numbers stay in step.
            e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        }

        DateTime dateTime = DateTime.Today;
        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            // When a picker is cleared or reports DateTime.MinValue, the last valid date (today at
            // first) is put back. Any other date becomes the new fallback.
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

        private void contractorsList_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed in the contractor box opens its drop-down.
            contractorsList.IsDropDownOpen = true;
        }
    }
}
