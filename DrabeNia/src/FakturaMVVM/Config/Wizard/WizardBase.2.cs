/*
 * Common base for the setup wizard's country presets. Subclasses fill the currency and tax
 * properties and then call SetSettings. It resets logo, company-name and item-number options for
 * each document type to shared defaults and writes the currency and a one-entry tax rate list
 * built from those properties. Subclasses then override document texts afterwards.
 */
using FakturaMVVM.Models;

namespace FakturaMVVM.Config.Wizard {
  public abstract class WizardBase {
    /// <summary>
    /// Each preset supplies the currency, and SetSettings copies it into the global settings.
    /// </summary>
    public abstract Currency CurrencyType { get; set; }
    /// <summary>
    /// SetSettings does not read this, and presets check it after the base call to choose taxed or
    /// untaxed document texts.
    /// </summary>
    public virtual bool ItemsAreTaxed { get; set; }
    public virtual string MyProductsServicesAreTaxed { get { return "My products/services are taxed"; } }
    public virtual string MyProductsServicesAreNotTaxed { get { return "My products/services are not taxed"; } }
    public virtual string TaxName { get; set; }
    public virtual string TaxRateColumn { get; set; } = "TAX %";
    public virtual string TaxAmountColumn { get; set; } = "TAX";
    public virtual decimal TaxRate { get; set; }

    public virtual void SetSettings() {
      Configuration.Settings.Language                         = Configuration.Settings.DefaultNoLanguage;
      Configuration.Settings.ShowInvoicesLogo                 = true;
      Configuration.Settings.ShowInvoicesCompanyNameFirst     = false;
      Configuration.Settings.NegativePricesArePlus            = false;
      Configuration.Settings.ShowTaxNumber                    = false;
      Configuration.ProformaSettings.ShowLogo                 = true;
      Configuration.ProformaSettings.ShowItemNumber           = false;
      Configuration.ProformaSettings.ShowCompanyNameFirst     = false;
      Configuration.StatementSettings.ShowLogo                = true;
      Configuration.StatementSettings.ShowCompanyNameFirst    = false;
      Configuration.StatementSettings.TotalInSummary          = "Total (if no payments made)";
      Configuration.QuoteSettings.ShowLogo                    = true;
      Configuration.QuoteSettings.ShowItemNumber              = false;
      Configuration.QuoteSettings.ShowCompanyNameFirst        = false;
      Configuration.PackingSlipSettings.ShowPackingSlips      = false;
      Configuration.ReportSettings.ExportPath                 = null;
      Configuration.Settings.CurrencyType                     = CurrencyType;
      // This replaces any existing tax rates with a single entry, so SettingsGermany, for example,
      // yields one rate named MwST at 19.
      Configuration.Settings.TaxRatesFields                   = new System.Collections.ObjectModel.ObservableCollection<TaxRate> { new TaxRate { Name = TaxName, Rate = TaxRate } };
      Configuration.Settings.CustomColumns                    = null;
    }
  }
}
