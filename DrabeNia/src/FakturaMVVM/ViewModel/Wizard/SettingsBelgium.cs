/*
 * Applies Belgian defaults: euro, BTW at 21 %, prices with tax included and the billing address on
 * the right, with Dutch document text.
 */
using FakturaMVVM.Config;
using FakturaMVVM.Model;
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class SettingsBelgium : WizardBase
    {
        public override Currency CurrencyType { get; set; }

        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
            // Set before base.SetSettings, which copies them into Configuration.
            InclusiveTax = true;
            BillingAddressOnTheRight = true;
            TaxName = "BTW";
            TaxRate = 21;
            base.SetSettings();
            Configuration.Settings.TextOnDocumentsLanguage = "nl-BE";
            Configuration.DocumentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Dit is geen BTW-factuur.";
        }
    }
}
