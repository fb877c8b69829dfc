/*
 * Declares the current user and company, along with exit-handling and main-window-title calls.
 */
using DrabeNia.Data.Model;

namespace DrabeNia.Abstract
{
    public interface ISession
    {
        UserModel CurrentUser { get; set; }

        BusinessModel CurrentCompany { get; set; }

        void AddExitEventHandler();

        void ExitProgram();

        void RestoreExitProgram();

        void MainWindowTitle();
    }
}
