/*
 * Fills in the wizard defaults for the UK: pounds sterling, VAT at 20 and en-GB document text. It
 * also relabels the taxed-products option to note VAT registration.
 */
using System;
using System.Linq;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Domain.Abstract;
using DrabeNia.Properties;

namespace DrabeNia.Wizard.Settings
{
    public class SettingsUK : WizardBase
    {
        public SettingsUK(IDocumentSettings documentSettings, IConfigurationSettings configurationSettings,
                          ITaxRateRepository taxRateRepository, IPaymentMethodRepository paymentMethodRepository)
            : base(documentSettings, configurationSettings, taxRateRepository, paymentMethodRepository)
        {

        }

        public override Currency CurrencyType { get; set; }

        public override string MyProductsServicesAreTaxed
        {
            get
            {
                // Produces the resource text, a space, a line break, a space and then the
                // VAT-registration note, so the note sits on its own line.
                return string.Format("{0} {1} (Business is registered for VAT)",
                                     MessageResources.My_products_services_are_taxed, Environment.NewLine);
            }
        }

        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.Name == "GBP");
            TaxName = "VAT";
            TaxRate = 20;
            base.SetSettings();
            configurationSettings.TextOnDocumentsLanguage = "en-GB";
            // Empty when items are taxed; otherwise the document states it is not a VAT invoice.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "This is not VAT invoice.";
        }
    }
}
