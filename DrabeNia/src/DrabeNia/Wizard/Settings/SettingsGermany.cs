/*
 * Configures the wizard for a business in Germany. It sets euro currency and a 19% tax named MwST,
 * then runs the base settings. Afterwards it sets German document text and an untaxed-items
 * message, and puts the postal code before the city.
 */
using System.Linq;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Domain.Abstract;

namespace DrabeNia.Wizard.Settings
{
    public class SettingsGermany : WizardBase
    {
        public SettingsGermany(IDocumentSettings documentSettings, IConfigurationSettings configurationSettings,
            ITaxRateRepository taxRateRepository, IPaymentMethodRepository paymentMethodRepository)
            : base(documentSettings, configurationSettings, taxRateRepository, paymentMethodRepository)
        {
        }

        public override Currency CurrencyType { get; set; }

        public override void SetSettings()
        {
            // Single throws unless exactly one currency is named EUR.
            CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
            TaxName = "MwST";
            TaxRate = 19;

            base.SetSettings();

            configurationSettings.TextOnDocumentsLanguage = "de-DE";
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Dies ist keine Mehrwertsteuer.";
            // This is set after the base call, so any value the base assigns to this setting is
            // overwritten.
            configurationSettings.ShowPostalCodeBeforeCity = true;
        }
    }
}
