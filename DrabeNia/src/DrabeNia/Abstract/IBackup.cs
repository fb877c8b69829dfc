/*
 * Declares backup operations: cancelling, recurring by minutes, one-off backups with an optional
 * path, and restoring.
 */
namespace DrabeNia.Abstract
{
    public interface IBackup
    {
        void CancelBackupTask();

        void CreateRecuringBackup(int minutes);

        bool CreateBackup();
        
        bool CreateBackup(string path);

        bool Restore(string path);
    }
}
