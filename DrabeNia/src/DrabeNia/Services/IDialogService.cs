/*
 * Puts file, folder and modal view-model dialogs behind one interface. The chosen file or folder
 * is not returned by the call: it is read afterwards from FileName, SafeFileName or
 * SelectedFolderPath.
 */
using DrabeNia.Core;
using System.Windows;

namespace DrabeNia.Services
{
    public interface IDialogService
    {
        string FileName { get; }
        string SafeFileName { get; }
        string SelectedFolderPath { get; }
        bool? OpenFileDialog();
        /// <summary>
        /// The ShowDialog overloads differ only in whether an owner and a size are passed; each one
        /// defaults to a non-resizable window.
        /// </summary>
        bool? ShowDialog(BaseDialogViewModel vm, object owner, ResizeMode resizeMode = ResizeMode.NoResize);
        bool? ShowDialog(BaseDialogViewModel vm, object owner, double height, double width, ResizeMode resizeMode = ResizeMode.NoResize);
        bool? ShowDialog(BaseDialogViewModel vm, double height, double width, ResizeMode resizeMode = ResizeMode.NoResize);
        bool? ShowDialog(BaseDialogViewModel vm, ResizeMode resizeMode = ResizeMode.NoResize);
        bool? SelectFolderDialog(string selectedPath);
    }
}
