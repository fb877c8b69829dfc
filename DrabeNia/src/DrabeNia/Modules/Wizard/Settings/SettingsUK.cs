/*
 * British preset for the setup wizard. SetSettings assigns pounds sterling, the VAT name and rate,
 * and British English document text. It also overrides the taxed-goods option label to add a
 * VAT-registration note, and calls the base SetSettings last.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsUK : WizardBase
    {
        public SettingsUK(ISettings settings, IRepository repository)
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
                // Puts the resource text first, then a space and a new line, then the note in
                // parentheses, so the note appears on its own line.
                return string.Format("{0} {1} (Business is registered for VAT)", Properties.MessageResources.My_products_services_are_taxed, Environment.NewLine);
            }
        }

        public override void SetSettings()
        {
            // Single throws unless exactly one currency has the code "GBP".
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "GBP");
            TaxName = "VAT";
            TaxRate = 20;

            configurationSettings.TextOnDocumentsLanguage = "en-GB"; //"English (United Kingdom)"
            // Depends on ItemsAreTaxed already holding its final value.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "This is not VAT invoice."; //"English (United Kingdom)"
            
            base.SetSettings();
        }
    }
}
