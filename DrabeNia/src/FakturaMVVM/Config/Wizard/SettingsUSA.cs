/*
 * Applies US defaults: USD, a 10% sales tax and TAX column headings are set before the base step
 * copies them into Configuration, and the invoice title, the Bill To and Ship To labels and a
 * hidden payment method are set after it.
 */
using System;
using System.Linq;

namespace FakturaMVVM.Config.Wizard
{
    public class SettingsUSA : WizardBase
    {
        public override Currency CurrencyType { get; set; }
        public override void SetSettings()
        {
            this.CurrencyType = Currency.Currencies.Single(s => s.Name == "USD");

            this.TaxRateColumn = "TAX %";
            this.TaxAmountColumn = "TAX";
            this.TaxName = "Sales Tax";
            this.TaxRate = 10;

            base.SetSettings();

            Configuration.Settings.TextOnDocumentsLanguage = "en-GB";

            Configuration.DocumentSettings.InvoiceTitleName = "INVOICE";
            Configuration.DocumentSettings.BillingAddressName = "Bill To";
            Configuration.DocumentSettings.ShippingAddressName = "Ship To";
            Configuration.DocumentSettings.ShowPaymentMethod = false;

            // For untaxed items the base step has already turned the top message on, so this
            // notice is the text it shows.
            Configuration.DocumentSettings.MessageTop = this.ItemsAreTaxed ? string.Empty : "This is not TAX invoice.";
        }
    }
}
