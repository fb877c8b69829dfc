/*
 * Holds the current user and company for the running application, creating a default administrator
 * user when none has been set and passing the chosen company's id to the shared paths object. Once
 * AddExitEventHandler has hooked the WPF Exit event, closing the main window saves the column,
 * configuration, report and application settings, then may create a backup and relaunch the
 * process. RestoreExitProgram removes that handler before closing, so none of those exit steps
 * run. MainWindowTitle builds the window title from the assembly title, the company, the user and
 * the registration state.
 */
using DrabeNia.Modules.Settings;
using System;
using System.Windows;
using DrabeNia.Abstract;
using DrabeNia.Data.Model;
using DrabeNia.Services;
using DrabeNia.Shared;
using System.Diagnostics;
using System.Reflection;

namespace DrabeNia.Infrastructure
{
    public class Session : ISession
    {
        IPaths paths;
        IRegisterService registerService;
        IBackup backup;
        public Session(IPaths paths, IRegisterService registerService, IBackup backup) 
        {
            this.paths = paths;
            this.registerService = registerService;
            this.backup = backup;
        }

        private UserModel user;
        public UserModel CurrentUser
        {
            get
            {
                // Until a user is assigned, readers get one lazily created administrator named
                // "default", which MainWindowTitle treats as having no personal name.
                if (user == null)
                {
                    user = new UserModel() { IsAdministrator = true, Name = "default" };
                }

                return user;
            }
            set
            {
                user = value;
            }
        }

        private BusinessModel company;
        public BusinessModel CurrentCompany 
        {
            get
            {
              return  company;
            }
            // The value must not be null, because its Id is read at once to set the company id on
            // paths.
            set{
                company = value;
                paths.CompanyID = company.Id.ToString();
            }
        }

        public void AddExitEventHandler()
        {
            // Each call adds another subscription, so calling this twice would run the exit work
            // twice.
            Application.Current.Exit += new ExitEventHandler(Current_Exit);
        }

        public void ExitProgram()
        {
            Application.Current.MainWindow.Close();
        }

        public void RestoreExitProgram()
        {
            Application.Current.Exit -= new ExitEventHandler(Current_Exit);
            Application.Current.MainWindow.Close();
        }

        void Current_Exit(object sender, ExitEventArgs e)
        {
            if (DrabeNia.Modules.Settings.ColumnsSettings.Instance.SaveSettings)
            {
                DrabeNia.Modules.Settings.ColumnsSettings.Instance.Save();
            }

            SettingsFactory.Instance.Configuration.Save();
            SettingsFactory.Instance.ReportSettings.Save();

            Properties.Settings.Default.Save();

            // A backup is created on exit only when manual backup is turned off.
            if (!DrabeNia.Properties.Settings.Default.ManualBackup)
            {
                backup.CreateBackup();
            }

            // This runs after every save and after the backup, so the relaunched process finds the
            // settings already written.
            if (DrabeNia.Properties.Settings.Default.ApplicationRestart)
            {
                Process.Start(Environment.ProcessPath);
            }
        }

        public void MainWindowTitle()
        {
            Assembly asmCurrent = System.Reflection.Assembly.GetExecutingAssembly();
            Version version = asmCurrent.GetName().Version;
            // Indexing with [0] needs the executing assembly to carry an AssemblyTitle attribute.
            // CurrentCompany must also be set before this method is called.
            var attribute = (AssemblyTitleAttribute)asmCurrent.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0];

            // For example, with title T, company C, a non-default user and no registration, the
            // result is "T - C  (First Last)  [Trial Version]"; the default user adds an empty
            // string in place of the bracketed name.
            Application.Current.MainWindow.Title = string.Format("{0} - {1} {2} {3}", attribute.Title, CurrentCompany.Name, CurrentUser.Name != "default" ? string.Format(" ({0} {1}) ", CurrentUser.FirstName, CurrentUser.LastName) : string.Empty , registerService.IsRegistered() ? " [Registered]" : "[Trial Version]");
        }
    }
}
