/*
 * Spanish preset for the setup wizard. SetSettings assigns euro currency, the tax name and rate,
 * and Spanish document text, then calls the base SetSettings.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsSpain : WizardBase
    {
        public SettingsSpain(ISettings settings, IRepository repository)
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
            // Single throws if "EUR" is missing or duplicated in Currency.Currencies.
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "EUR");
            TaxName = "IVA";
            TaxRate = 21;

            configurationSettings.TextOnDocumentsLanguage = "es-ES"; //"Espanol (Espana)"
            // An empty message when ItemsAreTaxed is true. Otherwise a Spanish notice.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Esto no es una factura de IVA.";

            base.SetSettings();
        }
    }
}
