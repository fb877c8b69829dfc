/*
 * Applies Turkish defaults: lira by ISO code TRY, tax named KDV at 18%, Turkish document text, and
 * a Turkish top message used only for untaxed items.
 */
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsTurkey : WizardBase
    {
        public SettingsTurkey(ISettings settings, IRepository repository)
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
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "TRY");
            TaxName = "KDV";
            TaxRate = 18;
            this.configurationSettings.TextOnDocumentsLanguage = "tr-TR";
            // With taxed items the top message is set to an empty string rather than left
            // unchanged.
            this.documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Bu TKR faturası değil.";
            base.SetSettings();
        }
    }
}
