/*
 * Applies German defaults: euro, MwST at 19 %, German document text and the postal code printed
 * before the city.
 */
using FakturaMVVM.Config;
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class SettingsGermany : WizardBase
    {
        public override Currency CurrencyType { get; set; }
        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
            TaxName = "MwST";
            TaxRate = 19;
            base.SetSettings();

            Configuration.Settings.TextOnDocumentsLanguage = "de-DE";
            // The base sets ShowTopMessage to the opposite of ItemsAreTaxed, so this text only
            // appears on untaxed invoices.
            Configuration.DocumentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Dies ist keine Mehrwertsteuer.";
            Configuration.Settings.ShowPostalCodeBeforeCity = true;
        }
    }   
}
