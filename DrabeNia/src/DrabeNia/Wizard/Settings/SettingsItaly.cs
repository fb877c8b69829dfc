/*
 * Fills in the wizard defaults for Italy: euro currency, IVA at 22 and it-IT document text, with a
 * top message chosen from ItemsAreTaxed.
 */
using System.Linq;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Domain.Abstract;

namespace DrabeNia.Wizard.Settings
{
    public class SettingsItaly : WizardBase
    {
        public SettingsItaly(IDocumentSettings documentSettings, IConfigurationSettings configurationSettings,
                             ITaxRateRepository taxRateRepository, IPaymentMethodRepository paymentMethodRepository)
            : base(documentSettings, configurationSettings, taxRateRepository, paymentMethodRepository)
        {

        }

        public override Currency CurrencyType { get; set; }

        public override void SetSettings()
        {
            // Currency, tax name and rate are assigned before base.SetSettings() runs, so they are
            // already set when it executes.
            CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
            TaxName = "IVA";
            TaxRate = 22;
            base.SetSettings();
            configurationSettings.TextOnDocumentsLanguage = "it-IT";
            // Empty when items are taxed; otherwise an Italian notice that this is not an IVA
            // invoice.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Questa non è una fattura IVA.";
        }
    }
}
