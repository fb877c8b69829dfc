using System.Globalization;
using System.Threading;
using System.Windows;
using DrabeNia.Abstract;
using DrabeNia.Infrastructure.IoC;
using DrabeNia.Infrastructure.IoC.Modules;
using DrabeNia.Properties;
using DrabeNia.Services;
using DrabeNia.View;
using DrabeNia.ViewModel;

namespace DrabeNia
{
    /// <summary>
    /// The start: the boot sequence (trial, login, company, wizard), then the company's settings
    /// and the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The boot dialogs open and close before the main window exists.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Default.UserInterfaceLanguage);

            IoCKernel.Init(new BootModule(), new AccessControlModule());
            if (!IoCKernel.Get<BootSequence>().RunSequence())
            {
                Shutdown();
                return;
            }

            // These read the company's settings, so they are loaded once the company is set.
            IoCKernel.LoadModule(new ConfigurationModule());
            IoCKernel.LoadModule(new SettingsModule());
            IoCKernel.LoadModule(new MainModule());

            var session = IoCKernel.Get<ISession>();
            session.AddExitEventHandler();

            var window = new MainWindow { DataContext = IoCKernel.Get<MainViewModel>() };
            MainWindow = window;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            window.Show();
            session.MainWindowTitle();

            var appSettings = IoCKernel.Get<IAppSettings>();
            appSettings.ProgramLoadSuccessfull = true;
            if (!appSettings.ManualBackup && appSettings.BackupWhileProgramRunning)
            {
                IoCKernel.Get<IBackup>().CreateRecuringBackup(appSettings.BackupMinutes);
            }

            if (IoCKernel.Get<IWebClientService>().UpdateAvailable())
            {
                IoCKernel.Get<IMessageService>().ShowInformationMessage(MessageResources.New_version_is_available);
            }
        }
    }
}
