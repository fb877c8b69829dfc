/*
 * Configures the wizard for a business in Belgium: euro currency, tax-inclusive prices, the
 * billing address on the right and a 21% tax named BTW. After the base settings run, it sets Dutch
 * (Belgium) document text and a top message.
 */
using System.Linq;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Domain.Abstract;

namespace DrabeNia.Wizard.Settings
{
    public class SettingsBelgium : WizardBase
    {
        public SettingsBelgium(IDocumentSettings documentSettings, IConfigurationSettings configurationSettings,
            ITaxRateRepository taxRateRepository, IPaymentMethodRepository paymentMethodRepository)
            : base(documentSettings, configurationSettings, taxRateRepository, paymentMethodRepository)
        {
        }

        public override Currency CurrencyType { get; set; }

        public override void SetSettings()
        {
            // Single throws unless exactly one currency is named EUR.
            CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
            InclusiveTax = true;
            BillingAddressOnTheRight = true;
            TaxName = "BTW";
            TaxRate = 21;

            base.SetSettings();

            configurationSettings.TextOnDocumentsLanguage = "nl-BE";
            // The Dutch message, saying this is not a BTW invoice, appears only when items are not
            // taxed; otherwise the top message is empty.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Dit is geen BTW-factuur.";
        }
    }
}
