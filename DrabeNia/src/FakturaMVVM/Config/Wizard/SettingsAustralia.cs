/*
 * Wizard preset for Australia. It takes the currency from the en-AU culture entry, names the tax
 * GST at 10 percent, then lets the base apply shared defaults before overriding document texts.
 * The order matters because the base builds the currency and tax rate list from the properties set
 * first.
 */
using System;
using System.Linq;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.Wizard {
  public class SettingsAustralia : WizardBase {
    public override Currency CurrencyType { get; set; }
    public override string MyProductsServicesAreTaxed {
      // The label adds a line break and a GST registration note after the shared resource text.
      get { return String.Format("{0} {1} (Business is registered for GST)", MessageResources.My_products_services_are_taxed, Environment.NewLine); }
    }

    public override void SetSettings() {
      // Single throws if no currency, or more than one, has culture name en-AU.
      CurrencyType      = Currency.Currencies.Single(s => s.CultureName == "en-AU");
      TaxRateColumn     = "GST %";
      TaxAmountColumn   = "GST";
      TaxName           = "GST";
      TaxRate           = 10;
      base.SetSettings();

      Configuration.Settings.TextOnDocumentsLanguage      = "en-GB";
      // These titles and messages depend on ItemsAreTaxed, so they must follow the base call.
      Configuration.DocumentSettings.InvoiceTitleName     = ItemsAreTaxed ? "TAX INVOICE" : "INVOICE";
      Configuration.DocumentSettings.TotalInSummary       = ItemsAreTaxed ? "TOTAL PRICE INCLUDING GST" : "TOTAL AMOUNT PAYABLE";
      Configuration.DocumentSettings.MessageTop           = ItemsAreTaxed ? String.Empty : "GST has not been charged";
      Configuration.DocumentSettings.SubtotalInSummary    = "Subtotal";
      Configuration.DocumentSettings.BillingAddressName   = "To:";
      Configuration.DocumentSettings.ShowPaymentMethod    = true;
      Configuration.DocumentSettings.ShowPaymentTerms     = true;
      Configuration.DocumentSettings.ShowDiscountColumn   = false;
      Configuration.DocumentSettings.ShowRowNumberColumn  = false;
    }
  }
}
