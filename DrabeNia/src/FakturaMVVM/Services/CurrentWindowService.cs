/*
 * Wraps a dialog window so a view model can close it; CloseWindow sets DialogResult to true, which
 * ends the modal ShowDialog call with that result.
 */
using System.Windows;

namespace FakturaMVVM.Services
{
    public class CurrentWindowService : ICurrentWindowService
    {
        private Window window;

        public void CloseWindow()
        {
            window.DialogResult = true;
        }

        public CurrentWindowService(Window window)
        {
            this.window = window;
        }
    }
}
