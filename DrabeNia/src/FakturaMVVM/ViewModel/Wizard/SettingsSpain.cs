/*
 * Applies Spanish defaults: euro, IVA at 21 %, Spanish document text and a Spanish top message for
 * untaxed invoices.
 */
using FakturaMVVM.Config;
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class SettingsSpain : WizardBase
    {
        public override Currency CurrencyType { get; set; }
        public override void SetSettings()
        {
            CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
            TaxName = "IVA";
            TaxRate = 21;
            // Runs after CurrencyType, TaxName and TaxRate are set, because the base reads them.
            base.SetSettings();
            Configuration.Settings.TextOnDocumentsLanguage = "es-ES";
            Configuration.DocumentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "Esto no es una factura de IVA.";
        }
    }
}
