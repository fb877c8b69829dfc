/*
 * Applies Danish defaults on finish: Danish kroner, VAT at 25%, Danish document text, and a Danish
 * top message only when items are not taxed.
 */
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsDenmark : WizardBase
    {
        public SettingsDenmark(ISettings settings, IRepository repository)
            : base(settings, repository)
        {

        }

        public override Currency CurrencyType
        {
            get;
            set;
        }

        public override void SetSettings()
        {
            // Matches by ISO code; Single throws if no currency or more than one currency matches.
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "DKK");
            TaxName = "VAT";
            TaxRate = 25;
            this.configurationSettings.TextOnDocumentsLanguage = "da-DK";
            
            this.documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Denne faktura er ude moms.";
            base.SetSettings();
        }
    }
}
