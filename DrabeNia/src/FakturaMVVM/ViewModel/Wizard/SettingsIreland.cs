/*
 * Applies Irish defaults: euro, VAT at 23 %, the currency symbol before the amount and a dot as
 * decimal separator, with English document text.
 */
using FakturaMVVM.Config;
using FakturaMVVM.Model;
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class SettingsIreland : WizardBase
    {
        public override Currency CurrencyType { get; set; }
        
        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
            TaxName = "VAT";
            TaxRate = 23;
            // These two flags must be set before base.SetSettings, which copies them into
            // Configuration.Settings.
            this.ShowCurrencySymbolBeforeDigits = true;
            this.DotDecimalSeparator = true;
            base.SetSettings();
            Configuration.Settings.TextOnDocumentsLanguage = "en-GB";
            Configuration.DocumentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "This is not VAT invoice.";
        }
    }
}
