/*
 * German preset for the setup wizard. SetSettings assigns euro currency, the tax name and rate,
 * and German document text, and puts postal codes before city names. The base SetSettings is
 * called last.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsGermany : WizardBase
    {
        public SettingsGermany(ISettings settings, IRepository repository)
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
            TaxName = "MwST";
            TaxRate = 19;

            configurationSettings.TextOnDocumentsLanguage = "de-DE"; //"German (Germany)"
            // Depends on ItemsAreTaxed having its final value before SetSettings runs.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Dies ist keine Mehrwertsteuer.";
            // Germany is the only preset shown that sets this flag.
            configurationSettings.ShowPostalCodeBeforeCity = true;

            base.SetSettings();
        }
    }
}
