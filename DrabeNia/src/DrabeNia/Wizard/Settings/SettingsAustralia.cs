/*
 * Configures the wizard for a business registered in Australia. It picks the en-AU currency, names
 * the tax GST at a 10% rate and then runs the base class's common settings. Afterwards it sets the
 * document texts, which depend on ItemsAreTaxed. The tax fields are assigned before the base call
 * and the texts after it, so a new tax field belongs above the base call and a new text below it.
 */
using System;
using System.Linq;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Domain.Abstract;
using MessageResources = DrabeNia.Properties.MessageResources;

namespace DrabeNia.Wizard.Settings
{
    public class SettingsAustralia : WizardBase
    {
        public SettingsAustralia(IDocumentSettings documentSettings, IConfigurationSettings configurationSettings,
            ITaxRateRepository taxRateRepository, IPaymentMethodRepository paymentMethodRepository)
            : base(documentSettings, configurationSettings, taxRateRepository, paymentMethodRepository)
        {
        }

        public override Currency CurrencyType { get; set; }

        public override string MyProductsServicesAreTaxed
        {
            get
            {
                // The resource text comes first, then a line break, then the GST registration
                // note, so the note shows on its own line.
                return string.Format("{0} {1} (Business is registered for GST)",
                    MessageResources.My_products_services_are_taxed,
                    Environment.NewLine);
            }
        }

        public override void SetSettings()
        {
            // Single throws unless exactly one currency has the culture name en-AU.
            CurrencyType = Currency.Currencies.Single(s => s.CultureName == "en-AU");

            TaxRateColumn = "GST %";
            TaxAmountColumn = "GST";
            TaxName = "GST";
            TaxRate=10;

            base.SetSettings();

            // Document text uses en-GB while the currency above is formatted as en-AU.
            configurationSettings.TextOnDocumentsLanguage = "en-GB";
            // A taxed business gets the title TAX INVOICE and a GST-inclusive total; otherwise the
            // title is INVOICE and the top message below states that no GST was charged.
            documentSettings.InvoiceTitleName = ItemsAreTaxed ? "TAX INVOICE" : "INVOICE";
            documentSettings.TotalInSummary = ItemsAreTaxed ? "TOTAL PRICE INCLUDING GST" : "TOTAL AMOUNT PAYABLE";
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "GST has not been charged";
            documentSettings.SubtotalInSummary = "Subtotal";
            documentSettings.BillingAddressName = "To:";
            documentSettings.ShowPaymentMethod = true;
            documentSettings.ShowPaymentTerms = true;
            documentSettings.ShowDiscountColumn = false;
            documentSettings.ShowRowNumberColumn = false;
        }
    }
}
