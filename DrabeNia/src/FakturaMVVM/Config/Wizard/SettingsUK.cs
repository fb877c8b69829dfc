/*
 * Applies UK defaults: the GBP currency and 20% VAT are set before the shared base step writes
 * them into Configuration, and the document language and a non-VAT notice are set after it.
 */
using System;
using System.Linq;
using System.Windows;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.Wizard
{
    public class SettingsUK : WizardBase
    {
        public override Currency CurrencyType { get; set; }

        public override string MyProductsServicesAreTaxed
        {
            get { return $"{MessageResources.My_products_services_are_taxed} {Environment.NewLine} (Business is registered for VAT)"; }
        }

        public override void SetSettings()
        {
          // Single throws if the currency list has no GBP entry.
          this.CurrencyType = Currency.Currencies.Single(s => s.Name == "GBP");
          this.TaxName = "VAT";
          this.TaxRate = 20;

          base.SetSettings();

          Configuration.Settings.TextOnDocumentsLanguage = "en-GB";
          Configuration.DocumentSettings.MessageTop = this.ItemsAreTaxed ? string.Empty : "This is not VAT invoice.";

        }
    }
}
