/*
 * Registers application-wide services with Ninject, most of them as singletons, and builds the
 * settings, crypto and XML repository objects eagerly while Load runs. The settings object from
 * SettingsFactory feeds both the crypto object and a WPF application resource. The crypto object
 * in turn feeds the repository, so these construction steps must stay in this order.
 */
using Nut;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using DrabeNia.Abstract;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.Data;
using DrabeNia.Modules.Backup;
using DrabeNia.Modules.Settings;
using DrabeNia.Services;
using DrabeNia.Shared;
using DrabeNia.Shared.Helper;
using System.Windows;
using DrabeNia.Properties;

namespace DrabeNia.Infrastructure.IoC.Modules
{
    public class BootModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IDialogService>().To<DialogService>();
            Bind<IMessageService>().To<MessageService>();
            Bind<IViewModelLocator>().To<ViewModelLocator>();
            Bind<IPaths>().ToConstant(Paths.Instance).InSingletonScope();
            Bind<IRegisterService>().To<RegisterService>().InSingletonScope();
            Bind<IWebClientService>().To<WebClientService>().InSingletonScope();
            Bind<ITrialService>().To<TrialService>().InSingletonScope();
            Bind<ISession>().To<Session>().InSingletonScope();

            Bind<IAppSettings>().To<AppSettings>().InSingletonScope();
            Bind<IBackup>().To<Backup>().InSingletonScope();

            ISettings settings = SettingsFactory.Instance;

            Bind<IGlobalSettings>().ToConstant(settings.GlobalSettings).InSingletonScope();
            // Application.Current must already exist when Load runs. The key "settings" lets XAML
            // reach the same object that ISettings resolves to, and ResourceDictionary.Add throws
            // if that key is already present.
            Application.Current.Resources.Add("settings", settings);
            Bind<ISettings>().ToConstant(settings);

            CSCrypto cryptograpy = new CSCrypto(settings.GlobalSettings);
            Bind<ICryptograpy>().ToConstant(cryptograpy);

            XmlRepositories xmlRepository = new XmlRepositories(Paths.Instance, cryptograpy);
            Bind<IRepository>().ToConstant(xmlRepository);
        }
    }
}
