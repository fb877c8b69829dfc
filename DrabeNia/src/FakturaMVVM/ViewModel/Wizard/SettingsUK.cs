/*
 * Applies UK defaults: pound sterling, VAT at 20 %, English document text and a not-VAT top
 * message for untaxed invoices.
 */
using FakturaMVVM.Config;
using System;
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class SettingsUK : WizardBase
    {
        public override Currency CurrencyType { get; set; }
        /// <summary>
        /// Appends a line break and a VAT registration note to the shared label.
        /// </summary>
        public override string MyProductsServicesAreTaxed { get { return string.Format("{0} {1} (Business is registered for VAT)", Properties.MessageResources.My_products_services_are_taxed, Environment.NewLine); } }

        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.Name == "GBP");
            TaxName = "VAT";
            TaxRate = 20;
            // With ItemsAreTaxed true, this makes VAT at 20 % the default tax rate and adds it if
            // it is missing.
            base.SetSettings();
            Configuration.Settings.TextOnDocumentsLanguage = "en-GB";

            Configuration.DocumentSettings.MessageTop = ItemsAreTaxed ? String.Empty : "This is not VAT invoice.";
        }
    }
}
