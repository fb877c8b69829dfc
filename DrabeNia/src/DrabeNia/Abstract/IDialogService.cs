/*
 * Shows a dialog for a dialog view model, optionally with an owner and a height and width. Every
 * overload defaults to a window that cannot be resized, and each returns a nullable result.
 */
using DrabeNia.Core;
using System.Windows;

namespace DrabeNia.Abstract
{
    public interface IDialogService
    {
        bool? ShowDialog(BaseDialogViewModel vm, object owner, ResizeMode resizeMode = ResizeMode.NoResize);

        bool? ShowDialog(BaseDialogViewModel vm, object owner, double height, double width, ResizeMode resizeMode = ResizeMode.NoResize);

        bool? ShowDialog(BaseDialogViewModel vm, double height, double width, ResizeMode resizeMode = ResizeMode.NoResize);

        bool? ShowDialog(BaseDialogViewModel vm, ResizeMode resizeMode = ResizeMode.NoResize);
    }
}
