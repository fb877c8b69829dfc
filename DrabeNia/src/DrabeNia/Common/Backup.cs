/*
 * Makes and restores zip backups of the application's data folder. Create zips paths.AppPath into
 * a dated folder under the user backup path and replaces any archive already at the target.
 * Restore lets the user pick an archive, extracts it into TempDirectory and asks for confirmation.
 * It then deletes the current data folder and moves the extracted folder into the per-user
 * application data folder, after which Restoring reports true so the caller can shut down. Errors
 * while zipping or extracting are shown through the message service and returned as false instead
 * of thrown.
 */
using DrabeNia.Abstract;
using DrabeNia.Properties;
using DrabeNia.Services;
using DrabeNia.Shared;
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;
using System.Windows;

namespace DrabeNia.Common
{
    public class Backup : IBackup
    {
        IPaths paths;
        IMessageService messageService;

        /// <summary>
        /// Set only after a completed restore and never cleared, so it stays true for the rest of
        /// this instance's life.
        /// </summary>
        bool restoring = false;

        public Backup(IPaths paths, IMessageService messageService)
        {
            this.paths = paths;
            this.messageService = messageService;
        }

        public bool Restoring { get { return restoring; } }

        /// <summary>
        /// Extraction target for Restore: the app data folder name under the machine-wide common
        /// application data folder, not the per-user folder that receives the restored data.
        /// </summary>
        public string TempDirectory { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), paths.AppDataFolder); } }

        public bool Create(string fullPath)
        {
            try
            {
                // ZipFile.CreateFromDirectory throws if the destination file exists, so an
                // existing archive is deleted first. Otherwise today's dated folder is created,
                // which is the parent folder that the parameterless overload's path needs.
                if (!File.Exists(fullPath))
                {
                    Directory.CreateDirectory(Path.Combine(Settings.Default.UserBackupPath, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                }
                else
                {
                    File.Delete(fullPath);
                }
                var _appPath = paths.AppPath;
                // With includeBaseDirectory false, entries are stored relative to the app folder,
                // so extracting them into TempDirectory rebuilds the folder's contents at its top
                // level.
                ZipFile.CreateFromDirectory(_appPath, fullPath, CompressionLevel.Fastest, false);
                return true;
            }
            catch (Exception ex)
            {
                messageService.ShowErrorMessage(string.Format("{0}{1}({2})", MessageResources.ErrorDuringPerformingBackup, Environment.NewLine, ex.Message));
                return false;
            }
        }

        public bool Create()
        {
            return Create(Path.Combine(Settings.Default.UserBackupPath, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), Settings.Default.BackupFileName));
        }

        public bool Restore(string backupPath)
        {
            FileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = backupPath;
            dlg.Title = MessageResources.SelectArchive;
            dlg.DefaultExt = "bak";
            dlg.Filter = string.Format("{0} (*.bak)|*.bak|{1} (*.*)|*.*", MessageResources.BakFiles, MessageResources.AllFiles);

            var result = dlg.ShowDialog();

            if (result.Value)
            {
                if (extractArchive(dlg.FileName))
                {
                    // The old data folder is deleted before the move because Directory.Move fails
                    // when the destination folder already exists.
                    Directory.Delete(paths.AppPath, true);

                    string AppDataLocalFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    Directory.Move(TempDirectory, Path.Combine(AppDataLocalFolder, paths.AppDataFolder));

                    messageService.ShowInformationMessage(MessageResources.Restore_operation_was_succesful_Program_will_shut_down_now);
                    restoring = true;
                    return true;
                }
                else
                {
                    // Clears any partial extraction, or one the user declined to restore, so the
                    // next attempt starts from an empty folder.
                    if (Directory.Exists(TempDirectory))
                    {
                        Directory.Delete(TempDirectory, true);
                    }
                    return false;
                }
            }
            return false;
        }

        private bool extractArchive(string path)
        {
            try
            {
                if (Directory.Exists(TempDirectory))
                {
                    Directory.Delete(TempDirectory, true);
                }
                ZipFile.ExtractToDirectory(path, TempDirectory);
            }
            catch (Exception ex)
            {
                messageService.ShowErrorMessage(string.Format("{0}: {1}{2}", MessageResources.ErrorArchive, Environment.NewLine, ex.Message));
                return false;
            }

            var arch = new FileInfo(path);

            // The question is asked only after a successful extraction, so a corrupt archive is
            // reported before the user is asked to overwrite data; the date shown is the archive
            // file's creation time, not its contents' date.
            if (messageService.ShowQuestionMessage(
                string.Format("{0} {1} ?{2}{3}", MessageResources.RestoreDatabaseAndSettingsfromDay, arch.CreationTime, Environment.NewLine, MessageResources.CurrentDataWillLost)))
            {
                return true;
            }
            return false;
        }
    }
}
