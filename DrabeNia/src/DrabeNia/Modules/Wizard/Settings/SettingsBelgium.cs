/*
 * Belgian preset for the setup wizard. SetSettings assigns euro currency, inclusive tax, the
 * billing address on the right, the tax name and rate, and Dutch document text. It then calls
 * WizardBase.SetSettings, so the base method runs with those values already set.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsBelgium : WizardBase
    {
        public SettingsBelgium(ISettings settings, IRepository repository)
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
            // Belgium is the only preset here that turns on InclusiveTax and
            // BillingAddressOnTheRight.
            InclusiveTax = true;
            BillingAddressOnTheRight = true;
            TaxName = "BTW";
            TaxRate = 21;

            configurationSettings.TextOnDocumentsLanguage = "nl-BE"; //"Dutch (Belgium)"
            // Reads ItemsAreTaxed as it stands now. A taxed business gets an empty top message.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Dit is geen BTW-factuur.";

            base.SetSettings();
        }
    }
}
