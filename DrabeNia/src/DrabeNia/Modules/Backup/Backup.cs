/*
 * Backs up the application data folder as a zip archive, repeats backups on a timer, and restores
 * a chosen archive over the data folder. Create writes the archive into a folder named after the
 * current day, so a second backup on the same day replaces the first. The recurring loop runs on a
 * background task, and the backupTask and tokenSource fields link it to CancelBackupTask. A
 * restore runs in this order: Restore asks for a file, extractArchive unpacks it to TempDirectory
 * and asks the user to confirm, and ReplaceAppData then swaps TempDirectory in for the live data.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Threading;
using DrabeNia.Abstract;
using System.IO.Compression;
using DrabeNia.Shared;
using DrabeNia.Properties;
using DrabeNia.Services;

namespace DrabeNia.Modules.Backup
{
    public class Backup : IBackup
    {
        private IPaths paths;
        private IMessageService messageService;

        /// <summary>
        /// Set by CreateRecuringBackup and read by CancelBackupTask. They stay null until the first
        /// recurring backup starts, and they are never reset to null afterwards.
        /// </summary>
        private Task backupTask = null;
        private CancellationTokenSource tokenSource = null;

        public Backup(IPaths paths, IMessageService messageService)
        {
            this.paths = paths;
            this.messageService = messageService;
        }

        public string TempDirectory
        {
            // The extraction target sits under the machine-wide CommonApplicationData folder.
            // Extract empties it before use, and Restore deletes it when a restore is abandoned.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), paths.AppDataFolder); }
        }

        /// <summary>
        /// Zips the whole AppFullPath folder into backupDirectoryPath and reports success as a
        /// bool. Errors go to the user through messageService rather than being rethrown. There are
        /// three cases: the folder is missing, the folder exists without an archive, or an archive
        /// is already there and must be replaced.
        /// </summary>
        private bool Create(string backupDirectoryPath)
        {
            var appPath = paths.AppFullPath;
            var archivePath = Path.Combine(backupDirectoryPath, Properties.Settings.Default.BackupFileName);

            try
            {
                if (!Directory.Exists(backupDirectoryPath))
                {
                    Directory.CreateDirectory(backupDirectoryPath);
                    // With includeBaseDirectory false, the entries are the folder's contents and
                    // are not nested under its name. Extract relies on this to rebuild the folder
                    // directly in TempDirectory.
                    ZipFile.CreateFromDirectory(appPath, archivePath, CompressionLevel.Fastest, false);
                }
                else if (!File.Exists(archivePath))
                {
                    ZipFile.CreateFromDirectory(appPath, archivePath, CompressionLevel.Fastest, false);
                }
                else
                {
                    // An archive already exists. The new one is built as temp.bak first, so the
                    // existing archive stays in place if zipping or the readability check fails.
                    string tempBackupFilename = "temp.bak";
                    string oldBackupFilename = "old.bak";

                    // A temp.bak left over from an earlier failed run is removed, because
                    // CreateFromDirectory throws when the destination file already exists.
                    if (File.Exists(Path.Combine(backupDirectoryPath, tempBackupFilename)))
                        File.Delete(Path.Combine(backupDirectoryPath, tempBackupFilename));

                    string tempPath = Path.Combine(backupDirectoryPath, tempBackupFilename);
                    ZipFile.CreateFromDirectory(appPath, tempPath, CompressionLevel.Fastest, false);
                    // Opening the archive for reading throws if it is not a valid zip. The general
                    // catch then handles it, and the existing archive stays untouched.
                    ZipFile.Open(tempPath, ZipArchiveMode.Read).Dispose(); // check the new archive is correct

                    if (File.Exists(Path.Combine(archivePath)))
                    {
                        // FileInfo.MoveTo throws when the target exists, so any old.bak is cleared
                        // before the current archive is renamed to it.
                        if (File.Exists(Path.Combine(backupDirectoryPath, oldBackupFilename)))
                            File.Delete(Path.Combine(backupDirectoryPath, oldBackupFilename));

                        var oldArchiveFile = new FileInfo(archivePath);
                        oldArchiveFile.MoveTo(Path.Combine(backupDirectoryPath, oldBackupFilename));
                    }

                    var tempBackupFile = new FileInfo(tempPath);
                    tempBackupFile.MoveTo(archivePath);

                    // After the swap, old.bak is deleted, which leaves one archive per day folder.
                    File.Delete(Path.Combine(backupDirectoryPath, oldBackupFilename));
                }

                // Blocks the calling thread for one second before reporting success.
                Task.Delay(TimeSpan.FromMilliseconds(1000)).Wait();

                return true;
            }
            catch (IOException)
            {
                messageService.ShowErrorMessage("Backup cannot be created. Close external editor and try again.");
                return false;
            }
            catch (Exception ex)
            {
                messageService.ShowErrorMessage($"{MessageResources.ErrorDuringPerformingBackup}{Environment.NewLine}({ex.Message})");
                return false;
            }
        }

        public bool CreateBackup()
        {
            // Uses the backup root stored in the user settings.
            return CreateBackup(Properties.Settings.Default.UserBackupPath);
        }

        public bool CreateBackup(string path)
        {
            // The day folder is named in yyyy-MM-dd form with the invariant culture, so the name
            // does not depend on the user's locale. All backups made on the same calendar day go
            // to one folder.
            var backupDestinationPath = Path.Combine(path, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

            return Create(backupDestinationPath);
        }
        /// <summary>
        /// Stops any running loop first, so only one recurring loop is signalled to continue. Then
        /// it starts the new loop on a separate task with a fresh token source.
        /// </summary>
        public async void CreateRecuringBackup(int minutes)
        {
            CancelBackupTask();
            tokenSource = new CancellationTokenSource();

            backupTask = Task.Factory.StartNew(() => RecuringBackup(minutes, tokenSource.Token));
            await backupTask;
        }
        /// <summary>
        /// Waits the given number of minutes, backs up to the user path, and then calls itself for
        /// the next round. The token is checked only after each wait, so a cancel takes effect at
        /// the end of the current interval and no further backup is made. With minutes at 0, the
        /// backups run back to back.
        /// </summary>
        private void RecuringBackup(int minutes, CancellationToken token)
        {
            Task.Delay(TimeSpan.FromMinutes(minutes)).Wait();
            if (token.IsCancellationRequested)
                return;

            CreateBackup();
            RecuringBackup(minutes, token);
        }

        /// <summary>
        /// Only signals cancellation; the loop ends by itself after its current wait. This does
        /// nothing if no recurring backup has been started.
        /// </summary>
        public void CancelBackupTask()
        {
            if ((backupTask != null) && (tokenSource != null))
            {
                tokenSource.Cancel();
            }
        }

        /// <summary>
        /// Returns true only when an archive was picked, extracted, confirmed and put in place.
        /// Closing the dialog returns false and touches no files.
        /// </summary>
        public bool Restore(string backupPath)
        {
            var dialog = new OpenFileDialog();
            dialog.InitialDirectory = backupPath;
            dialog.Title = MessageResources.SelectArchive;
            dialog.DefaultExt = "bak";
            dialog.Filter = $"{MessageResources.BakFiles} (*.bak)|*.bak|{MessageResources.AllFiles} (*.*)|*.*";

            if (dialog.ShowDialog() == true)
            {
                if (extractArchive(dialog.FileName))
                {
                    ReplaceAppData();

                    messageService.ShowInformationMessage(MessageResources.Restore_operation_was_succesful_Program_will_shut_down_now);

                    return true;
                }
                else
                {
                    // Reached when extraction failed or the user declined. The half-used
                    // extraction folder is removed so the next Extract starts clean.
                    if (Directory.Exists(TempDirectory))
                        Directory.Delete(TempDirectory, true);

                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Puts the extracted data in place of the application data folder.
        /// </summary>
        public void ReplaceAppData()
        {
            // The live data folder is deleted recursively before the move, because Directory.Move
            // requires that the destination does not exist yet.
            Directory.Delete(paths.AppFullPath, true);
            var applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The destination is AppDataFolder under the per-user ApplicationData folder, while
            // TempDirectory is under CommonApplicationData.
            Directory.Move(TempDirectory, Path.Combine(applicationDataPath, paths.AppDataFolder));
        }

        /// <summary>
        /// Extracts the archive to TempDirectory; any earlier extraction is cleared first because
        /// ExtractToDirectory fails when files already exist.
        /// </summary>
        public void Extract(string path)
        {
            if (Directory.Exists(TempDirectory))
                Directory.Delete(TempDirectory, true);

            // ExtractToDirectory creates TempDirectory itself and throws if an extracted file
            // would overwrite an existing one.
            ZipFile.ExtractToDirectory(path, TempDirectory);
        }

        /// <summary>
        /// Returns true only when the extraction succeeds and the user confirms the restore.
        /// </summary>
        private bool extractArchive(string path)
        {
            try
            {
                Extract(path);
            }
            catch (Exception ex)
            {
                // On any extraction error, the user sees the exception text and the restore stops
                // before any confirmation is asked.
                messageService.ShowErrorMessage($"{MessageResources.ErrorArchive}: {Environment.NewLine}{ex.Message}");
                return false;
            }

            var fileinfo = new FileInfo(path);
            // The question shows the archive file's creation time, and the method returns the
            // user's answer.
            if (messageService.ShowQuestionMessage($"{MessageResources.RestoreDatabaseAndSettingsfromDay} {fileinfo.CreationTime} ?{Environment.NewLine}{MessageResources.CurrentDataWillLost}"))
                return true;
            else
                return false;
        }
    }
}
