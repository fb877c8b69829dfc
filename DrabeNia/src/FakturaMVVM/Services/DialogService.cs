/*
 * Opens modal DialogWindow instances with a view model as the data context. The first overload
 * returns the view model's own DialogResult after the window closes. The other overloads give the
 * view model a CurrentWindowService for the new window, set the title, the resize mode and
 * optionally a fixed size, and return the window's bool? result.
 */
using System.Windows;

namespace FakturaMVVM.Services
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Holds only the window most recently opened by the title-based overloads; each of those
        /// calls replaces it.
        /// </summary>
        private DialogWindow window;

        public DialogResult ShowDialog(DialogViewModelBase vm, Window owner)
        {
            DialogWindow dialog = new DialogWindow();
            if (owner != null)
                dialog.Owner = owner;
            dialog.DataContext = vm;
            dialog.ShowDialog();
            // The result is read from the data context after ShowDialog returns, so the view model
            // must set UserDialogResult before the window closes, for example through
            // CloseDialogWithResult; otherwise the default value is returned.
            return (dialog.DataContext as DialogViewModelBase).UserDialogResult;
        }

        public bool? ShowDialog(DialogViewModelBase vm, string title, object owner, ResizeMode resizeMode = ResizeMode.NoResize)
        {
            window = new DialogWindow();

            if (owner != null)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The owner is cast to Window, so an owner of any other type throws
                // InvalidCastException.
                window.Owner = (Window)owner;
            }

            vm.CurrentWindowService = new CurrentWindowService(window);
            window.DataContext = vm;
            window.Title = title;
            window.ResizeMode = resizeMode;

            return window.ShowDialog();
        }

        public bool? ShowDialog(DialogViewModelBase vm, string title, object owner, double height, double width, ResizeMode resizeMode = ResizeMode.NoResize)
        {
            window = new DialogWindow();

            if (owner != null)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.Owner = (Window)owner;
            }

            vm.CurrentWindowService = new CurrentWindowService(window);
            window.DataContext = vm;
            window.Title = title;
            window.ResizeMode = resizeMode;
            window.Height = height;
            window.Width = width;
            // Manual sizing makes the window use the given height and width instead of sizing
            // itself to its content.
            window.SizeToContent = SizeToContent.Manual;
            return window.ShowDialog();
        }
    }
}
