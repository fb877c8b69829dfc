/*
 * Declares the application settings an implementation exposes: three get-only paths used for email
 * drafts and signatures, read-write flags and paths for startup, reports and backups, a starting
 * company id, backup timing, and a parameterless SaveSettings call.
 */
namespace DrabeNia.Abstract
{
    public interface IAppSettings
    {
        string TempEmailAttachmentPath { get; }

        string EmailSignaturePath { get; }
        
        string TempEmailPath { get; }

        bool ApplicationRestart { get; set; }
        
        bool ShowCompanyWindow { get; set; }

        bool ShowReportGridLines { get; set; }

        bool ShowCurrencySymbolInReports { get; set; }

        bool ProgramLoadSuccessfull { get; set; }

        string ExternalTemplatesPath { get; set; }

        string BackupPath { get; set; }
        
        void SaveSettings();
        int StartCompanyID { get; set; }

        string ProductImagesFolder { get; set; }

        bool BackupWhileProgramRunning { get; set; }

        int BackupMinutes { get; set; }

        bool ManualBackup { get; set; }
    }
}
