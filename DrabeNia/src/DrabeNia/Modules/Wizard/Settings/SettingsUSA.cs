/*
 * American preset for the setup wizard. SetSettings assigns US dollars, generic TAX column labels,
 * a sales-tax name and rate, and US English document text. It also sets the invoice title and the
 * address headings, then calls the base SetSettings with all of these in place.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsUSA : WizardBase
    {
        public SettingsUSA(ISettings settings, IRepository repository)
            : base(settings, repository)
        {
        }

        public override Currency CurrencyType
        {
            get;
            set;
        }

        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "USD");
            // Uses the same column labels that SettingsOther sets in its constructor. Here they
            // are assigned only when SetSettings runs.
            TaxRateColumn = "TAX %";
            TaxAmountColumn = "TAX";
            TaxName = "Sales Tax";
            TaxRate = 10;

            configurationSettings.TextOnDocumentsLanguage = "en-US"; //"English (United States)"
            // USA is the only preset shown that sets the invoice title and address heading names.
            documentSettings.InvoiceTitleName = "INVOICE"; //"English (United States)"
            documentSettings.BillingAddressName = "Bill To"; //"English (United States)"
            documentSettings.ShippingAddressName = "Ship To"; //"English (United States)"
            // Empty when ItemsAreTaxed is true. Otherwise an English notice.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "This is not TAX invoice."; //"English (United States)"
            
            base.SetSettings();
        }
    }
}
