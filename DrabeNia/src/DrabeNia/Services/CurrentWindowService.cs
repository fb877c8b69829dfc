/*
 * Wraps one window so that view models can close it with a positive result, or get it as a dialog
 * parent, without holding WPF types.
 */
namespace DrabeNia.Services
{
    using DrabeNia.Abstract;
    using System.Windows;

    public class CurrentWindowService : ICurrentWindowService
    {
        Window window;

        public CurrentWindowService(Window window)
        {
            this.window = window;
        }

        public void CloseWindow()
        {
            // On a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            window.DialogResult = true;
        }

        public object GetParent()
        {
            return window;
        }
    }
}
