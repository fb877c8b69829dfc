/*
 * Spanish preset that sets euro currency and IVA at 21 percent. It then applies the base defaults
 * and finally Spanish document language plus a notice shown only when items are untaxed.
 */
using System.Linq;

namespace FakturaMVVM.Config.Wizard {
  public class SettingsSpain : WizardBase {
    public override Currency CurrencyType { get; set; }

    public override void SetSettings() {
      CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
      TaxName = "IVA";
      TaxRate = 21;
      base.SetSettings();

      Configuration.Settings.TextOnDocumentsLanguage      = "es-ES";
      Configuration.DocumentSettings.MessageTop           = ItemsAreTaxed ? string.Empty : "Esto no es una factura de IVA.";
    }
  }
}
