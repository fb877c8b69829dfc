/*
 * German preset that sets euro currency and a tax named MwST at 19 percent. It then applies the
 * shared base defaults and finally sets German document language, an untaxed notice and postal
 * code before city.
 */
using System.Linq;

namespace FakturaMVVM.Config.Wizard {
  public class SettingsGermany : WizardBase {
    public override Currency CurrencyType { get; set; }

    public override void SetSettings() {
      CurrencyType = Currency.Currencies.Single(s => s.Name == "EUR");
      TaxName = "MwST";
      TaxRate = 19;
      base.SetSettings();

      Configuration.Settings.TextOnDocumentsLanguage      = "de-DE";
      Configuration.DocumentSettings.MessageTop           = ItemsAreTaxed ? string.Empty : "Dies ist keine Mehrwertsteuer.";
      Configuration.Settings.ShowPostalCodeBeforeCity      = true;
    }
  }
}
