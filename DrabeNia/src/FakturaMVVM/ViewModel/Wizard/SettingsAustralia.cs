/*
 * Applies Australian GST defaults: the currency for culture en-AU, GST column labels and tax name,
 * and a 10 % rate. It then runs the base settings and sets document wording for taxed or untaxed
 * invoices.
 */
using FakturaMVVM.Config;
using FakturaMVVM.Properties;
using System;
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class SettingsAustralia : WizardBase
    {
        public override Currency CurrencyType { get; set; }
        /// <summary>
        /// Adds a line break and a GST registration note under the shared label text.
        /// </summary>
        public override string MyProductsServicesAreTaxed { get { return string.Format("{0} {1} (Business is registered for GST)", MessageResources.My_products_services_are_taxed, Environment.NewLine); } }
        public override void SetSettings()
        {
            // Matched by culture name, not currency code; Single throws unless exactly one
            // currency has "en-AU".
            CurrencyType = Currency.Currencies.Single(s => s.CultureName == "en-AU");
            TaxRateColumn = "GST %";
            TaxAmountColumn = "GST";
            TaxName = "GST";
            TaxRate = 10;
            base.SetSettings();
            // These lines run after base.SetSettings, so they override anything the base wrote.
            // ItemsAreTaxed true gives "TAX INVOICE" and an empty top message; false gives
            // "INVOICE" and the no-GST message.
            Configuration.Settings.TextOnDocumentsLanguage = "en-GB";
            Configuration.DocumentSettings.InvoiceTitleName = ItemsAreTaxed? "TAX INVOICE" : "INVOICE";
            Configuration.DocumentSettings.TotalInSummary = ItemsAreTaxed ? "TOTAL PRICE INCLUDING GST" : "TOTAL AMOUNT PAYABLE";
            Configuration.DocumentSettings.MessageTop = ItemsAreTaxed ? String.Empty : "GST has not been charged";
            Configuration.DocumentSettings.SubtotalInSummary = "Subtotal";
            Configuration.DocumentSettings.BillingAddressName = "To:";

            Configuration.DocumentSettings.ShowPaymentMethod = true;
            Configuration.DocumentSettings.ShowPaymentTerms = true;
            Configuration.DocumentSettings.ShowDiscountColumn = false;
            Configuration.DocumentSettings.ShowRowNumberColumn = false;
        }
    }
}
