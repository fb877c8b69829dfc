using System.Windows;

namespace FakturaMVVM.Services
{
    /// <summary>
    /// Interface defining a dialog service.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Shows a dialog using the passed dialog viewmodel.
        /// </summary>
        /// <remarks>The view displayed is the one whose viewmodel was passed.</remarks>
        /// <param name="vm">Viewmodel representing a dialog.</param>
        /// <param name="title">A title of a window.</param>
        /// <param name="owner">An owner window.</param>
        /// <param name="resizeMode">Defines the ResizeMode for the dialog window.</param>
        /// <returns>Returns true if successfully closed, else returns false.</returns>
        bool? ShowDialog(DialogViewModelBase vm, string title, object owner, ResizeMode resizeMode = ResizeMode.NoResize);

        /// <summary>
        /// Shows a dialog using the passed dialog viewmodel.
        /// </summary>
        /// <remarks>The view displayed is the one whose viewmodel was passed.</remarks>
        /// <param name="vm">Viewmodel representing a dialog.</param>
        /// <param name="title">A title of a window.</param>
        /// <param name="owner">An owner window.</param>
        /// <param name="height">Height of the dialog window.</param>
        /// <param name="width">Width of the dialog window.</param>
        /// <param name="resizeMode">Defines the ResizeMode for the dialog window.</param>
        /// <returns>Returns true if successfully closed, else returns false.</returns>
        bool? ShowDialog(DialogViewModelBase vm, string title, object owner, double height, double width, ResizeMode resizeMode = ResizeMode.NoResize);
    }    
}
