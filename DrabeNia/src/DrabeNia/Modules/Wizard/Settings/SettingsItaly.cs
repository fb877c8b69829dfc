/*
 * Italian preset for the setup wizard. SetSettings assigns euro currency, the tax name and rate,
 * and Italian document text, then calls the base SetSettings.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsItaly : WizardBase
    {
        public SettingsItaly(ISettings settings, IRepository repository)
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
            // Throws if "EUR" is not found exactly once.
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "EUR");
            TaxName = "IVA";
            TaxRate = 22;

            configurationSettings.TextOnDocumentsLanguage = "it-IT"; //"Italian (Italy)"
            // The notice is used only when ItemsAreTaxed is false. Otherwise the message is an
            // empty string.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Questa non è una fattura IVA.";

            base.SetSettings();
        }
    }
}
