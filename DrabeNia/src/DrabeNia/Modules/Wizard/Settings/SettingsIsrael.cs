/*
 * Applies Israeli defaults: the shekel currency, VAT at 16%, Hebrew document text, the symbol
 * before the amount and a dot as decimal separator, then the base settings.
 */
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsIsrael : WizardBase
    {
        public SettingsIsrael(ISettings settings, IRepository repository)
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
            // Single fails unless exactly one currency has ISO code ILS.
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "ILS");
            TaxName = "VAT";
            TaxRate = 16;
            ShowCurrencySymbolBeforeDigits = true;
            DotDecimalSeparator = true;
            this.configurationSettings.TextOnDocumentsLanguage = "he-IL";
            
            base.SetSettings();
        }
    }
}
