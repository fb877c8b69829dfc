/*
 * Irish preset for the setup wizard. SetSettings assigns euro currency, the tax name and rate,
 * symbol-first amounts with a dot decimal separator, and British English document text. It then
 * calls the base SetSettings.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsIreland : WizardBase
    {
        public SettingsIreland(ISettings settings, IRepository repository)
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
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "EUR");
            TaxName = "VAT";
            TaxRate = 23;
            // Among the presets shown, only Ireland sets these two formatting flags. The UK
            // preset, for example, leaves both at their base values.
            ShowCurrencySymbolBeforeDigits = true;
            DotDecimalSeparator = true;

            configurationSettings.TextOnDocumentsLanguage = "en-GB"; //"English (United Kingdom)"
            // Cleared when ItemsAreTaxed is true. Otherwise an English notice.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "This is not VAT invoice.";
            
            base.SetSettings();
        }
    }
}
