namespace DrabeNia.Services
{
    using DrabeNia.Core;
    using System.Windows;
    using Microsoft.Win32;

    /// <summary>
    /// Server for managind dialog window.
    /// </summary>
    public class DialogService : IDialogService
    {
        #region Properties.
        /// <summary>
        /// Current window
        /// </summary>
        private DialogWindow window;
        /// <summary>
        /// Open file dialog
        /// </summary>
        private OpenFileDialog openFileDialog;
        /// <summary>
        /// Selected folder
        /// </summary>
        private string selectedFolderPath;
        /// <summary>
        /// Gets selected file name in dialog.
        /// </summary>
        public string FileName
        {
            // Throws a null reference exception until OpenFileDialog has been called at least
            // once, since the dialog is only created there.
            get
            {
                return openFileDialog.FileName;
            }
        }
        /// <summary>
        /// Gets in dialog file name.
        /// </summary>
        public string SafeFileName
        {
            // Holds only the file name and extension, without the directory, of the last file
            // picked in OpenFileDialog.
            get
            {
                return openFileDialog.SafeFileName;
            }
        }
        /// <summary>
        /// Gets selected folder path.
        /// </summary>
        public string SelectedFolderPath
        {
            // Stays null until a folder has been confirmed, and keeps the previous path when a
            // later selection is cancelled.
            get
            {
                return selectedFolderPath;
            }
        }
        #endregion

        #region Public methods.
        /// <summary>
        /// Shows dialog.
        /// </summary>
        /// <param name="vm">Data view model reference</param>
        /// <param name="owner">Dialog owner reference</param>
        public DialogResult ShowDialog(BaseDialogViewModel vm, Window owner)
        {
            // This overload keeps the window local, so the window field and the view model's
            // CurrentWindowService are not set here.
            DialogWindow window = new DialogWindow();
            if (owner != null)
            {
                window.Owner = owner;
            }
            window.DataContext = vm;
            window.ShowDialog();
            // Reads the result from the view model rather than from the window, so the dialog must
            // set UserDialogResult before closing.
            return (window.DataContext as BaseDialogViewModel).UserDialogResult;
        }

        /// <summary>
        /// Shows dialog.
        /// </summary>
        /// <param name="vm">Data view model reference</param>
        /// <param name="owner">Dialog owner reference</param>
        public bool? ShowDialog(BaseDialogViewModel vm, object owner, ResizeMode resizeMode = ResizeMode.NoResize)
        {
            // Each call replaces the window field, so only the most recently opened dialog stays
            // reachable through it.
            window = new DialogWindow();
            if (null != owner)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The cast throws an invalid cast exception when owner is not a Window.
                window.Owner = (Window)owner;
            }
            // Gives the view model a handle to its own window, set before showing so it can close
            // the dialog.
            vm.CurrentWindowService = new CurrentWindowService(window);
            window.DataContext = vm;
            window.ResizeMode = resizeMode;
            return window.ShowDialog();
        }

        /// <summary>
        /// Shows dialog.
        /// </summary>
        /// <param name="vm">Data view model reference</param>
        /// <param name="owner">Dialog owner reference</param>
        /// <param name="height">Dialog window height</param>
        /// <param name="width">Dialog window width</param>
        public bool? ShowDialog(BaseDialogViewModel vm, object owner, double height, double width, ResizeMode resizeMode = ResizeMode.NoResize)
        {
            // Same as the overload above, but with a fixed size instead of sizing to content.
            window = new DialogWindow();
            if (null != owner)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.Owner = (Window)owner;
            }
            vm.CurrentWindowService = new CurrentWindowService(window);
            window.DataContext = vm;
            window.ResizeMode = resizeMode;
            window.Height = height;
            window.Width = width;
            // The window XAML sizes to content, which would override the given Height and Width,
            // so it is switched to manual here.
            window.SizeToContent = SizeToContent.Manual;
            return window.ShowDialog();
        }

        /// <summary>
        /// Shows dialog.
        /// </summary>
        /// <param name="vm">Data view model reference</param>
        /// <param name="height">Dialog window height</param>
        /// <param name="width">Dialog window width</param>
        public bool? ShowDialog(BaseDialogViewModel vm, double height, double width, ResizeMode resizeMode = ResizeMode.NoResize)
        {
            // When no main window exists yet, owner is null and the dialog opens without an owner
            // or centring.
            return ShowDialog(vm, System.Windows.Application.Current.MainWindow, height, width, resizeMode);
        }

        /// <summary>
        /// Shows dialog.
        /// </summary>
        /// <param name="vm">Data view model reference</param>
        public bool? ShowDialog(BaseDialogViewModel vm, ResizeMode resizeMode = ResizeMode.NoResize)
        {
            return ShowDialog(vm, System.Windows.Application.Current.MainWindow, resizeMode);
        }

        /// <summary>
        /// Shows open file dialog
        /// </summary>
        public bool? OpenFileDialog()
        {
            // A new dialog each call, so FileName and SafeFileName always reflect the latest call.
            openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "BMP|*.bmp|GIF|*.gif|JPG|*.jpg;*.jpeg|PNG|*.png|TIFF|*.tif;*.tiff|Image files|*.bmp;*.jpg;*.jpeg;*.png;*.tif;*.tiff";
            // The filter index is one-based, so 6 selects the combined "Image files" entry.
            openFileDialog.FilterIndex = 6;

            return openFileDialog.ShowDialog();
        }

        /// <summary>
        /// Shows folder browser dialog.
        /// </summary>
        /// <param name="selectedPath">Selected path</param>
        public bool? SelectFolderDialog(string selectedPath)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            // Sets the folder shown when the dialog opens.
            folderDialog.SelectedPath = selectedPath;
            // A blank path is treated as a cancel, so true always means SelectedFolderPath holds a
            // non-blank path.
            if (System.Windows.Forms.DialogResult.OK == folderDialog.ShowDialog() &&
                !string.IsNullOrWhiteSpace(folderDialog.SelectedPath))
            {
                selectedFolderPath = folderDialog.SelectedPath;
                return true;
            }
            return false;
        }
        #endregion
    }
}
