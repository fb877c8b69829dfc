/*
 * Applies US defaults: dollar, sales tax at 10 % under TAX column labels, English document text,
 * bill-to and ship-to headings, and no payment method.
 */
using FakturaMVVM.Config;
using System;
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class SettingsUSA : WizardBase
    {
        public override Currency CurrencyType { get; set; }
        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.Name == "USD");
            TaxRateColumn = "TAX %";
            TaxAmountColumn = "TAX";
            TaxName = "Sales Tax";
            TaxRate = 10;
            base.SetSettings();
            Configuration.Settings.TextOnDocumentsLanguage = "en-GB";
            // These document settings are written after base.SetSettings, so they take effect over
            // anything it set.
            Configuration.DocumentSettings.InvoiceTitleName = "INVOICE";
            Configuration.DocumentSettings.BillingAddressName = "Bill To";
            Configuration.DocumentSettings.ShippingAddressName = "Ship To";
            Configuration.DocumentSettings.ShowPaymentMethod = false;
            Configuration.DocumentSettings.MessageTop = ItemsAreTaxed ? String.Empty : "This is not TAX invoice.";
        }
    }
}
