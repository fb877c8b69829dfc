/*
 * Exposes the application's stored user settings through IAppSettings, with each property reading
 * and writing straight through to Properties.Settings.Default. Setters change only the in-memory
 * values, and nothing is persisted until SaveSettings is called. The temp and email paths are
 * worked out again on every read from UserBackupPath, so changing BackupPath moves them too, and
 * reading TempPath can create its folder on disk.
 */
using System.IO;
using DrabeNia.Abstract;

namespace DrabeNia.Modules.Settings
{
    public class AppSettings : IAppSettings
    {
        /// <summary>
        /// Recomputed on each read from UserBackupPath; for example, a backup path of C:\Backups
        /// gives C:\Backups\Temp.
        /// </summary>
        public string TempPath
        {
            get
            {
                // Creates the folder when it is missing, so callers can write into the returned
                // path at once, which means reading this property has a disk side effect.
                if (!Directory.Exists(Path.Combine(Properties.Settings.Default.UserBackupPath, "Temp")))
                    Directory.CreateDirectory(Path.Combine(Properties.Settings.Default.UserBackupPath, "Temp"));
                
                return Path.Combine(Properties.Settings.Default.UserBackupPath, "Temp");
            }
        }

        /// <summary>
        /// Every caller gets the same fixed file name inside the temp folder, for example
        /// C:\Backups\Temp\temp.pdf.
        /// </summary>
        public string TempEmailAttachmentPath => Path.Combine(TempPath, "temp.pdf");

        /// <summary>
        /// Joins the company folder with the stored signature name; if that setting holds an
        /// absolute path, Path.Combine returns it unchanged.
        /// </summary>
        public string EmailSignaturePath => Path.Combine(Shared.Paths.Instance.CompanyPath, Properties.Settings.Default.EmailSignature);
        
        public string TempEmailPath => Path.Combine(TempPath, "message.eml");

        public bool ApplicationRestart
        {
            get => Properties.Settings.Default.ApplicationRestart;
            set => Properties.Settings.Default.ApplicationRestart = value;
        }

        public bool ShowCompanyWindow
        {
            get => Properties.Settings.Default.ShowCompanyWindow;
            set => Properties.Settings.Default.ShowCompanyWindow = value;
        }

        public bool ShowReportGridLines
        {
            get => Properties.Settings.Default.ShowReportGridLines;
            set => Properties.Settings.Default.ShowReportGridLines = value;
        }

        public bool ShowCurrencySymbolInReports
        {
            get => Properties.Settings.Default.ShowCurrencySymbolInReports;
            set => Properties.Settings.Default.ShowCurrencySymbolInReports = value;
        }
            
        public bool ShowOnlyUnpaid
        {
            get => Properties.Settings.Default.ShowOnlyUnpaid;
            set => Properties.Settings.Default.ShowOnlyUnpaid = value;
        }

        /// <summary>
        /// The stored setting this property maps to has a different name, LoadSuccessful.
        /// </summary>
        public bool ProgramLoadSuccessfull
        {
            get => Properties.Settings.Default.LoadSuccessful;
            set => Properties.Settings.Default.LoadSuccessful = value;
        }

        public string ExternalTemplatesPath
        {
            get => Properties.Settings.Default.ExternalTemplatesPath;
            set => Properties.Settings.Default.ExternalTemplatesPath = value;
        }

        /// <summary>
        /// Also the root for TempPath and for every path built on it.
        /// </summary>
        public string BackupPath
        {
            get => Properties.Settings.Default.UserBackupPath;
            set => Properties.Settings.Default.UserBackupPath = value;
        }

        public int StartCompanyID
        {
            get => Properties.Settings.Default.StartCompanyID;
            set => Properties.Settings.Default.StartCompanyID = value;
        }

        public string ProductImagesFolder
        {
            get => Properties.Settings.Default.ProductImagesFolder;
            set => Properties.Settings.Default.ProductImagesFolder = value;
        }
        
        public bool BackupWhileProgramRunning
        {
            get => Properties.Settings.Default.BackupWhileProgramRunning;
            set => Properties.Settings.Default.BackupWhileProgramRunning = value;
        }
        
        public int BackupMinutes
        {
            get => Properties.Settings.Default.BackupMinutes;
            set => Properties.Settings.Default.BackupMinutes = value;
        }

        public bool ManualBackup
        {
            get => Properties.Settings.Default.ManualBackup;
            set => Properties.Settings.Default.ManualBackup = value;
        }

        /// <summary>
        /// Persists every value changed through the setters above; without this call those changes
        /// are lost when the process ends.
        /// </summary>
        public void SaveSettings()
        {
            Properties.Settings.Default.Save();
        }
    }
}
