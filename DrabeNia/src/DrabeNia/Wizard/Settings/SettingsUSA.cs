/*
 * Fills in the wizard defaults for the USA: dollars, Sales Tax at 10 with TAX column headings,
 * en-GB document text, invoice and address titles, and no payment method shown.
 */
using System.Linq;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Domain.Abstract;

namespace DrabeNia.Wizard.Settings
{
    public class SettingsUSA : WizardBase
    {
        public SettingsUSA(IDocumentSettings documentSettings, IConfigurationSettings configurationSettings,
                           ITaxRateRepository taxRateRepository, IPaymentMethodRepository paymentMethodRepository)
            : base(documentSettings, configurationSettings, taxRateRepository, paymentMethodRepository)
        {

        }

        public override Currency CurrencyType { get; set; }

        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.Name == "USD");
            // Column headings, tax name and rate are set before base.SetSettings(), so they are in
            // place while it runs.
            TaxRateColumn = "TAX %";
            TaxAmountColumn = "TAX";

            TaxName = "Sales Tax";
            TaxRate = 10;
            base.SetSettings();
            configurationSettings.TextOnDocumentsLanguage = "en-GB";
            // These document labels are assigned after the base call, so they keep the values set
            // here.
            documentSettings.InvoiceTitleName = "INVOICE";
            documentSettings.BillingAddressName = "Bill To";
            documentSettings.ShippingAddressName = "Ship To";
            documentSettings.ShowPaymentMethod = false;
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "This is not TAX invoice.";
        }
    }
}
