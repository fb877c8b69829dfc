/*
 * French preset for the setup wizard. SetSettings assigns euro currency, the tax name and rate,
 * French document language and a top message, and only then calls the base SetSettings.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsFrance : WizardBase
    {
        public SettingsFrance(ISettings settings, IRepository repository)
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
            // Single throws InvalidOperationException if Currency.Currencies has no "EUR" entry or
            // has more than one.
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "EUR");
            TaxName = "TVA";
            TaxRate = 20;

            configurationSettings.TextOnDocumentsLanguage = "fr-FR"; //"French (France)"
            // An empty string when ItemsAreTaxed is true. Otherwise a French notice.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Ce n'est pas une facture avec TVA.";
            
            base.SetSettings();
        }
    }
}
