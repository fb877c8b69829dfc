/*
 * Backs a backup settings screen in which the backup folder and the manual-backup flag are read
 * from and written straight into the application's user settings, so every instance sees the same
 * values. Four lazily created commands act on that folder: one writes a backup, one resets the
 * folder to the configured default, one lets the user pick a folder through a Windows Forms folder
 * browser, and one opens a file picker in that folder and restores the chosen archive. The restore
 * command expects the hosting Window as its parameter so it can set that window's dialog result
 * after a successful restore.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Properties;
using FakturaMVVM.Utils;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace FakturaMVVM.ViewModel
{
    public class BackupViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Has no backing field, because the value lives in the user settings and any other reader
        /// of UserBackupPath sees the change. The setter does not call Save on the settings, so
        /// persisting them is left to other code.
        /// </summary>
        public string BackupPath
        {
            get { return Properties.Settings.Default.UserBackupPath; }
            set
            {
                Properties.Settings.Default.UserBackupPath = value;
                OnPropertyChanged("BackupPath");
            }
        }

        private bool manualBackup;

        /// <summary>
        /// The getter reads the setting rather than the private field, so the setting is the value
        /// bindings see.
        /// </summary>
        public bool ManualBackup
        {
            get { return Properties.Settings.Default.ManualBackup; }
            set { manualBackup = Properties.Settings.Default.ManualBackup = value;
                OnPropertyChanged("ManualBackup");
            }
        }

        private bool autoBackup;
        /// <summary>
        /// Held only in memory. The constructor sets it to true when manual backup is off, and
        /// nothing here writes it back to settings.
        /// </summary>
        public bool AutoBckup
        {
            get { return autoBackup; }
            set { autoBackup = value;
                OnPropertyChanged("AutoBckup");
            }
        }

        #endregion Properties

        #region Commands

        ICommand createBackup;
        ICommand defaultFolder;
        ICommand restoreBackup;
        ICommand selectFolder;

        public ICommand CreateBackup
        {
            get
            {
                return createBackup ?? (createBackup = new RelayCommand((param) =>
               {
                   // A success message appears only when Backup.Create returns true; a false
                   // result shows nothing here.
                   if (Backup.Create())
                   {
                       Messages.ShowInformationMessage(MessageResources.BackupOperationWasSuccesful);
                   }

               }, null));
            }
            set { createBackup = value; }
        }


        public ICommand DefaultFolder
        {
            get
            {
                if (defaultFolder == null)
                {
                    defaultFolder = new RelayCommand((param) =>
                    {
                        // Assigning through BackupPath rather than the setting raises the change
                        // notification, so the bound path display updates.
                        BackupPath = Properties.Settings.Default.DefaultBackupPath;
                    });
                }
                return defaultFolder;
            }
        }

        public ICommand RestoreBackup
        {
            get
            {
                return restoreBackup ?? (restoreBackup = new RelayCommand((param) =>
               {
                   // This is a direct cast, so the command parameter must be a Window or the cast
                   // throws before any dialog opens.
                   Window window = (Window)param;
                   Microsoft.Win32.FileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                   openFileDialog.InitialDirectory = this.BackupPath;
                   openFileDialog.Title = MessageResources.SelectArchive;
                   openFileDialog.DefaultExt = "bak";
                    openFileDialog.Filter = string.Format("{0} (*.bak)|*.bak|{1} (*.*)|*.*",MessageResources.BakFiles, MessageResources.AllFiles);
                   // ShowDialog returns a nullable bool, and the restore runs only when it is
                   // true, meaning the user confirmed a file.
                   if (openFileDialog.ShowDialog().Value)
                   {
                       if (Backup.Restore(openFileDialog.FileName))
                       {
                           // Setting DialogResult on the passed window closes it with a true
                           // result, which marks the restore as completed for whoever opened it.
                           window.DialogResult = true;
                       }
                   }

               }, null));
            }
        }

        public ICommand SelectFolder
        {
            get
            {
                return selectFolder ?? (selectFolder = new RelayCommand((param) =>
                                {
                                    FolderBrowserDialog folderView = new FolderBrowserDialog();
                                    folderView.ShowDialog();
                                    // The dialog's return value is not checked. A blank
                                    // SelectedPath is the only thing that leaves the current path
                                    // untouched.
                                    if (!string.IsNullOrWhiteSpace(folderView.SelectedPath))
                                    {
                                        this.BackupPath = folderView.SelectedPath;
                                    }
                                }, null));
            }
            set { selectFolder = value; }
        }

        #endregion Commands

        public BackupViewModel()
        {
            // When manual backup is switched off in settings, the automatic option starts checked;
            // otherwise it stays false.
            if (Settings.Default.ManualBackup == false)
            {
                AutoBckup = true;
            }
        }
    }
}
