/*
 * Fills in the wizard defaults for Ireland: euro currency, VAT at 23, en-GB document text and a
 * symbol-first, dot-decimal number format. The top document message then depends on ItemsAreTaxed.
 */
using System.Linq;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Domain.Abstract;

namespace DrabeNia.Wizard.Settings
{
    public class SettingsIreland : WizardBase
    {
        public SettingsIreland(IDocumentSettings documentSettings, IConfigurationSettings configurationSettings,
                               ITaxRateRepository taxRateRepository, IPaymentMethodRepository paymentMethodRepository)
            : base(documentSettings, configurationSettings, taxRateRepository, paymentMethodRepository)
        {

        }

        public override Currency CurrencyType { get; set; }

        public override void SetSettings()
        {
            // Single throws InvalidOperationException unless exactly one currency is named EUR.
            CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
            TaxName = "VAT";
            TaxRate = 23;
            base.SetSettings();
            // These are set after base.SetSettings() returns, so these two values are the ones
            // left in place.
            ShowCurrencySymbolBeforeDigits = true;
            DotDecimalSeparator = true;
            configurationSettings.TextOnDocumentsLanguage = "en-GB";
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "This is not VAT invoice.";
        }
    }
}
