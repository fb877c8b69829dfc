/*
 * Holds a setup wizard's answers and writes them into the global Configuration and the tax-rate
 * store. Subclasses fill in the currency and tax fields and then call SetSettings. SetSettings
 * copies these fields into the document and application settings, shows tax columns and totals
 * only when items are taxed, and shows the top message only when they are not. It also calls
 * DeleteTopMessage, and for taxed items it makes the matching tax rate the default, creating that
 * rate first if it is absent.
 */
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using FakturaMVVM.Config.DocumentMessages;
using System.Linq;
using System.Windows;
using static FakturaMVVM.Configuration;

namespace FakturaMVVM.Config.Wizard
{
    public abstract class WizardBase
    {
        public abstract Currency CurrencyType { get; set; }
        public string TaxRateColumn { get; set; } 
        public string TaxAmountColumn { get; set; }
        public string TaxName { get; set; }

        public decimal TaxRate { get; set; } = 10;
        public bool EnableStockControl { get; set; } = true;
        public virtual string MyProductsServicesAreTaxed
        {
            get { return MessageResources.My_products_services_are_taxed; }
        }

        public bool ItemsAreTaxed { get; set; }
    
        public virtual void SetSettings()
        {
            Configuration.DocumentSettings.TaxRateColumn = TaxRateColumn;
            Configuration.DocumentSettings.TaxAmountColumn = TaxAmountColumn;
            Configuration.DocumentSettings.ShowTaxColumns = ItemsAreTaxed;
            Configuration.DocumentSettings.ShowTaxTotal = ItemsAreTaxed;
            Configuration.DocumentSettings.ShowPaid = true;
            Configuration.DocumentSettings.ShowBalanceDue = true;

            Configuration.Settings.CurrencyType = CurrencyType;
            Configuration.DocumentSettings.ShowTopMessage = ItemsAreTaxed ? false : true;
            Configuration.Settings.UseStockControll = EnableStockControl;

            InvoiceTopMessage topMessage = new InvoiceTopMessage();
            DocumentMessage documentMessage = new DocumentMessage(topMessage);
            documentMessage.DeleteTopMessage();

            if (ItemsAreTaxed)
            {
                TaxedItems(TaxName, TaxRate);
            }
        }

        private void TaxedItems(string taxName, decimal rate)
        {
            // The match uses both name and rate, so VAT at 20 and VAT at 17.5 are separate
            // entries. SingleOrDefault throws if two entries match.
            var taxed = FakturaModel.TaxRates.Collection.SingleOrDefault(s => s.Name == taxName && s.Rate == rate);
            if (taxed == null)
            {
                FakturaModel.TaxRates.Add(new TaxRate { Name = taxName, Rate = rate, IsDefault = true }, true);
            }
            else
            {
                taxed.IsDefault = true;
                FakturaModel.TaxRates.ChangeDefault();
                FakturaModel.TaxRates.Update(taxed, true);
            }
        }
    }
  
}
