/*
 * Backs the backup settings dialog: the backup folder, manual or automatic mode and the recurring
 * interval, plus commands for an immediate backup, a restore and folder selection. The setting
 * fields start null or empty and are filled from stored settings on first read, so the dialog
 * edits local copies until SaveCommand writes them to ApplicationSettings, saves and closes.
 * Saving also starts or cancels the recurring backup task through IBackup when the mode or
 * interval changed. A successful restore ends the program through the session.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Properties;
using DrabeNia.Services;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace DrabeNia.Modules.Backup.ViewModel
{
    public class BackupViewModel : BaseDialogViewModel
    {
        private readonly ISettings _settings;
        private IMessageService messageService;
        private IBackup _backup;
        private ISession session;

        private readonly IDialogService _dialogService;
        private string backupPath;
        private bool manualBackup;
        private bool autoBackup;
        private bool? backupWhileProgramRunning;
        private int? backupMinutes;

        public BackupViewModel(ISettings settings, IMessageService messageService, IBackup backup, ISession session, IDialogService dialogService)
        {
            _settings = settings;
            this.messageService = messageService;
            _backup = backup;
            this.session = session;

            _dialogService = dialogService;
            // The starting mode comes from Properties.Settings.Default, not from
            // ApplicationSettings, and exactly one of the two mode flags is set here.
            if (Properties.Settings.Default.ManualBackup)
            {
                ManualBackup = true;
            }
            else
            {
                AutoBckup = true;
            }
        }

        public string BackupPath
        {
            get
            {
                // A null or empty path is refilled from the stored user path on every read, so
                // clearing the field brings that path back.
                if (string.IsNullOrEmpty(backupPath))
                {
                    backupPath = Properties.Settings.Default.UserBackupPath;
                }

                return backupPath;
            }
            set
            {
                backupPath = value;
                OnPropertyChanged("BackupPath");
            }
        }

        /// <summary>
        /// ManualBackup and AutoBckup are separate flags; only the constructor sets one of them,
        /// and neither setter clears the other.
        /// </summary>
        public bool ManualBackup
        {
            get => manualBackup;
            set
            {
                manualBackup = value;
                OnPropertyChanged("ManualBackup");
            }
        }

        public bool AutoBckup
        {
            get => autoBackup;
            set
            {
                autoBackup = value;
                OnPropertyChanged("AutoBckup");
            }
        }

        public bool BackupWhileProgramRunning
        {
            get
            {
                // Loaded from ApplicationSettings on the first read; the nullable field records
                // whether that has happened.
                if (!backupWhileProgramRunning.HasValue)
                {
                    backupWhileProgramRunning = _settings.ApplicationSettings.BackupWhileProgramRunning;
                }

                return backupWhileProgramRunning.Value;
            }
            set => backupWhileProgramRunning = value;
        }

        public int BackupMiutes
        {
            get
            {
                if (!backupMinutes.HasValue)
                {
                    backupMinutes = _settings.ApplicationSettings.BackupMinutes;
                }

                return backupMinutes.Value;
            }
            set => backupMinutes = value;
        }

        private ICommand backupNow;

        public ICommand BackupNow
        {
            get
            {
                if (backupNow == null)
                {
                    // CreateBackup is not awaited, so the command returns while the backup is
                    // still running.
                    backupNow = new RelayCommand(
                        param =>
                        {
                            CreateBackup();
                        });
                }

                return backupNow;
            }
        }

        private ICommand defaultFolder;

        public ICommand ResetToDefault
        {
            get
            {
                if (defaultFolder == null)
                {
                    // Only changes the shown path; it is stored when SaveCommand runs.
                    defaultFolder = new RelayCommand(param =>
                    {
                        BackupPath = Properties.Settings.Default.DefaultBackupPath;
                    });
                }

                return defaultFolder;
            }
        }

        private ICommand restoreBackup;

        public ICommand RestoreBackup
        {
            get
            {
                if (restoreBackup == null)
                {
                    restoreBackup = new RelayCommand(
                        param =>
                        {
                            // Restores from the path now shown, which may not have been saved yet;
                            // on success the session ends the program.
                            if (_backup.Restore(BackupPath))
                            {
                                session.RestoreExitProgram();
                            }
                        });
                }

                return restoreBackup;
            }
        }

        private ICommand selectFolder;

        public ICommand SelectFolder
        {
            get
            {
                if (selectFolder == null)
                {
                    selectFolder = new RelayCommand(
                        param =>
                        {
                            // The folder picker opens at the path saved in ApplicationSettings,
                            // not at the path now shown.
                            if (_dialogService.SelectFolderDialog(_settings.ApplicationSettings.BackupPath) == true)
                            {
                                BackupPath = _dialogService.SelectedFolderPath;
                            }
                        });
                }

                return selectFolder;
            }
        }

        private ICommand saveCommand;

        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand(
                        param =>
                        {
                            // True when the mode, the while-running flag or the interval differs
                            // from the stored values; for example, stored 30 against 60 in the
                            // dialog gives true. The flag is compared through its nullable field,
                            // so a field still null counts as a change.
                            bool ifAutomaticBackupIsChosen = _settings.ApplicationSettings.ManualBackup != manualBackup ||
                            _settings.ApplicationSettings.BackupWhileProgramRunning != backupWhileProgramRunning ||
                            _settings.ApplicationSettings.BackupMinutes != BackupMiutes;

                            // Stores the field as it stands, without the getter's fallback to the
                            // stored path.
                            _settings.ApplicationSettings.BackupPath = backupPath;
                            _settings.ApplicationSettings.ManualBackup = manualBackup;
                            // A recurring task starts only when something changed, manual mode is
                            // off and backups while running are enabled; for example, switching to
                            // automatic with the flag on and 15 minutes calls
                            // CreateRecuringBackup(15). Any other change cancels the task, and an
                            // unchanged setup leaves it as it is.
                            if (ifAutomaticBackupIsChosen && !manualBackup && BackupWhileProgramRunning)
                            {
                                _backup.CreateRecuringBackup(BackupMiutes);
                            }
                            else
                            {
                                if (ifAutomaticBackupIsChosen)
                                {
                                    _backup.CancelBackupTask();
                                }
                            }
                            // Written only after the comparison above, which needs the old stored
                            // values.
                            _settings.ApplicationSettings.BackupWhileProgramRunning = BackupWhileProgramRunning;
                            _settings.ApplicationSettings.BackupMinutes = BackupMiutes;
                            _settings.ApplicationSettings.SaveSettings();
                            CurrentWindowService.CloseWindow();
                        });
                }

                return saveCommand;
            }
        }

        /// <summary>
        /// The backup runs on a thread-pool task; the success message appears only when it returns
        /// true, and nothing is shown otherwise.
        /// </summary>
        public async void CreateBackup()
        {
            if (await Task.Run(() => _backup.CreateBackup(BackupPath)))
            {
                messageService.ShowInformationMessage(MessageResources.BackupOperationWasSuccesful);
            }
        }

        /// <summary>
        /// Built from three resource strings on every read; the setter discards whatever is
        /// assigned.
        /// </summary>
        public override string DialogTitle
        {
            get
            {
                return Resources.Backup +
                    " " + Resources.And + " " +
                    Resources.Restore;
            }
            set
            {
            }
        }
    }
}
