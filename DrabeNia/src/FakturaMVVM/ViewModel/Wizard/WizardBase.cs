/*
 * Shared base for the country settings classes. Subclasses fill in currency, tax name, rate and
 * flags, then call SetSettings. SetSettings copies these values into Configuration.Settings and
 * Configuration.DocumentSettings. For taxed businesses it also makes the matching tax rate the
 * default in FakturaModel.TaxRates. ItemsAreTaxed must be set before SetSettings runs, because
 * both this method and the subclasses read it.
 */
using FakturaMVVM.Config;
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public abstract class WizardBase
    {
        #region Properties

        public string TaxRateColumn { get; set; }
        public string TaxAmountColumn { get; set; }
        public string TaxName { get; set; }
        public virtual string MyProductsServicesAreTaxed { get { return MessageResources.My_products_services_are_taxed; } }
        public bool InclusiveTax { get; set; } = false;
        public bool BillingAddressOnTheRight { get; set; } = false;
        public bool DotDecimalSeparator { get; set; } = false;
        public bool ShowCurrencySymbolBeforeDigits { get; set; } = false;
        public bool ItemsAreTaxed { get; set; }
        public abstract Currency CurrencyType { get; set; }
        /// <summary>
        /// Used when a subclass sets no rate, as SettingsOther does.
        /// </summary>
        public decimal TaxRate { get; set; } = 10;
        public bool EnableStockControl { get; set; } = true;

        #endregion Properties

        #region Methods

        public virtual void SetSettings()
        {
            Configuration.DocumentSettings.TaxRateColumn = this.TaxRateColumn;
            Configuration.DocumentSettings.TaxAmountColumn = this.TaxAmountColumn;
            // The tax columns are only switched on here; when items are untaxed they keep whatever
            // Configuration already holds.
            if (ItemsAreTaxed)
            {
                Configuration.DocumentSettings.ShowTaxRateColumn = true;
                Configuration.DocumentSettings.ShowTaxAmountColumn = true;
            }
            Configuration.DocumentSettings.ShowTaxTotal = this.ItemsAreTaxed ? true : false;
            Configuration.DocumentSettings.ShowPaid = true;
            Configuration.DocumentSettings.ShowBalanceDue = true;

            Configuration.Settings.CurrencyType = CurrencyType;

            // The top message shows only for untaxed businesses, where subclasses fill MessageTop
            // with their own text.
            Configuration.DocumentSettings.ShowTopMessage = this.ItemsAreTaxed ? false : true;
            Configuration.Settings.UseStockControl = this.EnableStockControl;

            Configuration.Settings.InclusiveTax = this.InclusiveTax;
            Configuration.DocumentSettings.ShowBillingAddressOnTheRight = this.BillingAddressOnTheRight;
            Configuration.Settings.DotDecimalSeparator = this.DotDecimalSeparator;
            Configuration.Settings.ShowCurrencySymbolBeforeDigits = this.ShowCurrencySymbolBeforeDigits;

            Config.DocumentMessages.DocumentMessage docMassage = new Config.DocumentMessages.DocumentMessage(new Config.DocumentMessages.InvoiceTopMessage());
            // DeleteTopMessage runs on every call, before any tax rate is touched.
            docMassage.DeleteTopMessage();
            if (this.ItemsAreTaxed)
            {
                TaxedItems(TaxName, this.TaxRate);
            }
        }
        /// <summary>
        /// Finds the rate by both name and rate, and SingleOrDefault throws if more than one entry
        /// matches. Example: UK looks for VAT at 20. If it is absent, it is added as the default.
        /// Otherwise the existing entry is flagged default, ChangeDefault is called and the entry
        /// is updated.
        /// </summary>
        private void TaxedItems(string taxName, decimal rate)
        {
            var res = FakturaModel.TaxRates.Collection.SingleOrDefault(s => s.Name == taxName && s.Rate == rate);
            if (res == null)
            {
                FakturaModel.TaxRates.Add(new TaxRate { Name = taxName, Rate = rate, IsDefault = true }, true);
            }
            else
            {
                res.IsDefault = true;
                FakturaModel.TaxRates.ChangeDefault();
                FakturaModel.TaxRates.Update(res, true);
            }
        }

        #endregion Methods
    }
}
