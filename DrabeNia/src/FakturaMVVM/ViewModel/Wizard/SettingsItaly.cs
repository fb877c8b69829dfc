/*
 * Applies Italian defaults: euro, IVA at 22 %, Italian document text and an Italian top message
 * for untaxed invoices.
 */
using FakturaMVVM.Config;
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class SettingsItaly : WizardBase
    {
        public override Currency CurrencyType { get; set; }
        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
            TaxName = "IVA";
            TaxRate = 22;
            // With ItemsAreTaxed true, base.SetSettings also makes IVA at 22 % the default tax
            // rate.
            base.SetSettings();
            Configuration.Settings.TextOnDocumentsLanguage = "it-IT";
            Configuration.DocumentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Questa non è una fattura IVA.";
        }
    }
}
