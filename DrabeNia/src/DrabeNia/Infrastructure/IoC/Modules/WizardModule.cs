/*
 * Registers the wizard as a singleton and binds document and configuration settings to the
 * SettingsFactory instances without checking for existing bindings, so ConfigurationModule skips
 * its own bindings for them if it loads afterwards.
 */
using Ninject.Modules;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Wizard;
using DrabeNia.Modules.Wizard.Abstract;

namespace DrabeNia.Infrastructure.IoC.Modules
{
    public class WizardModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IWizard>().To<Wizard>().InSingletonScope();
            Bind<IDocumentSettings>().ToConstant(SettingsFactory.Instance.DocumentSettings);
            Bind<IConfigurationSettings>().ToConstant(SettingsFactory.Instance.Configuration);
        }
    }
}
