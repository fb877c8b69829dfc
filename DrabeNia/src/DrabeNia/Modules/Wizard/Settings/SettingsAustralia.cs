/*
 * Fills in the Australian defaults on the wizard's settings object: currency, GST naming at 10%,
 * British English document text and invoice captions that depend on whether items are taxed, then
 * runs the base class step.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsAustralia : WizardBase
    {
        public SettingsAustralia(ISettings settings, IRepository repository)
            : base(settings, repository)
        {

        }

        public override Currency CurrencyType
        {
            get;
            set;
        }

        public override string MyProductsServicesAreTaxed
        {
            get
            {
                // The resource text and the GST note in brackets are separated by a newline, so
                // the sentence shows on two lines.
                return string.Format("{0} {1} (Business is registered for GST)", MessageResources.My_products_services_are_taxed, Environment.NewLine);
            }
        }

        public override void SetSettings()
        {
            // Single throws unless exactly one currency has the code "en-AU".
            CurrencyType = Currency.Currencies.Single(s => s.Code == "en-AU");
            TaxRateColumn = "GST %";
            TaxAmountColumn = "GST";
            TaxName = "GST";
            TaxRate = 10;
            this.configurationSettings.TextOnDocumentsLanguage = "en-GB";
            // ItemsAreTaxed is read here, so the captions follow the Page2 choice only because
            // SetSettings runs at finish, after that page.
            this.documentSettings.InvoiceTitleName = ItemsAreTaxed ? "TAX INVOICE" : "INVOICE";
            this.documentSettings.TotalInSummary = ItemsAreTaxed ? "TOTAL PRICE INCLUDING GST" : "TOTAL AMOUNT PAYABLE";
            this.documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "GST has not been charged";
            this.documentSettings.SubtotalInSummary = "Subtotal";
            this.documentSettings.BillingAddressName = "To:";
            this.documentSettings.ShowPaymentTerms = true;
            base.SetSettings();
        }
    }
}
