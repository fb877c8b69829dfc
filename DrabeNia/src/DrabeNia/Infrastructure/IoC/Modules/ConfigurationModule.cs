/*
 * Registers settings objects and the document-message implementations with Ninject. Load binds
 * IDocumentSettings and IConfigurationSettings only when the kernel holds no binding for them yet,
 * so if WizardModule loads first its bindings are kept and these are skipped. IDocumentMessage has
 * many implementations. Each is chosen either by the class receiving it or by a name the consumer
 * requests, and the keys settings are looked up from the bound ISettings on each request.
 */
using Ninject.Modules;
using System.Linq;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Services;
using Ninject.Parameters;
using DrabeNia.Modules.Settings.ViewModel;
using DrabeNia.Modules;
using Ninject;
using Ninject.Activation;
using DrabeNia.Abstract;

namespace DrabeNia.Infrastructure.IoC.Modules
{
    public class ConfigurationModule : NinjectModule
    {
        public override void Load()
        {
            // GetBindings sees only bindings registered so far, so the outcome depends on which
            // modules the kernel loaded before this one.
            if (!Kernel.GetBindings(typeof(IDocumentSettings)).Any())
            {
                Bind<IDocumentSettings>().ToConstant(SettingsFactory.Instance.DocumentSettings);
            }
            if (!Kernel.GetBindings(typeof(IConfigurationSettings)).Any())
            {
                Bind<IConfigurationSettings>().ToConstant(SettingsFactory.Instance.Configuration);
            }

            SettingsDependencies();
        }

        private void SettingsDependencies()
        {
            // This conditional binding and the named one below both map to BusinessDetails. A
            // BusinessViewModel receives it without naming it, while other consumers must ask for
            // the name "BusinessDetails".
            Bind<IDocumentMessage>()
                .To<BusinessDetails>()
                .WhenInjectedInto<BusinessViewModel>();

            Bind<IDocumentMessage>()
                .To<BusinessDetails>()
                .Named("BusinessDetails");

            Bind<IDocumentMessage>()
                .To<InvoiceTopMessage>()
                .Named("InvoiceTop");
            Bind<IDocumentMessage>()
                .To<InvoiceBottomMessage>()
                .Named("InvoiceBottom");

            Bind<IDocumentMessage>()
                .To<QuotationTopMessage>()
                .Named("QuotationTop");
            Bind<IDocumentMessage>()
                .To<QuotationBottomMessage>()
                .Named("QuotationBottom");

            Bind<IDocumentMessage>()
                .To<ProformaTopMessage>()
                .Named("ProformaTop");
            Bind<IDocumentMessage>()
                .To<ProformaBottomMessage>()
                .Named("ProformaBottom");

            Bind<IDocumentMessage>()
                .To<CreditInvoiceTopMessage>()
                .Named("CreditInvoiceTop");
            Bind<IDocumentMessage>()
                .To<CreditInvoiceBottomMessage>()
                .Named("CreditInvoiceBottom");

            Bind<IDocumentMessage>()
                .To<PurchaseInvoiceTopMessage>()
                .Named("PurchaseInvoiceTop");
            Bind<IDocumentMessage>()
                .To<PurchaseInvoiceBottomMessage>()
                .Named("PurchaseInvoiceBottom");

            Bind<IDocumentMessage>()
                .To<ReceiptTopMessage>()
                .Named("ReceiptTop");
            Bind<IDocumentMessage>()
                .To<ReceiptBottomMessage>()
                .Named("ReceiptBottom");

            Bind<IDocumentMessage>()
                .To<EmailSignature>()
                .WhenInjectedInto<SendInvoiceViewModel>();

            Bind<IImageService>().To<ImageService>();
            Bind<ICrackedService>().To<CrackedService>().InSingletonScope();


            // Resolved on each request through GetKeysSettings, so it returns whatever
            // KeysSettings the bound ISettings holds at that moment.
            Bind<IKeysSettings>().ToMethod(GetKeysSettings);
            Bind<InputKeysViewModel>().ToSelf().InSingletonScope();
        }

        /// <summary>
        /// Requires ISettings to be bound in the kernel, as BootModule does; otherwise Get throws
        /// an activation error.
        /// </summary>
        public IKeysSettings GetKeysSettings(IContext context)
        {
            var settings = context.Kernel.Get<ISettings>();
            return settings.KeysSettings;
        }
    }
}
