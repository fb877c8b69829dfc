/*
 * Fallback preset that labels the tax TAX and picks the currency lazily from the current thread's
 * culture. TaxRate is never set, so the single rate written by the base is 0.
 */
using System.Globalization;
using System.Linq;
using System.Threading;

namespace FakturaMVVM.Config.Wizard {
  public class SettingsOther : WizardBase {
    Currency currencyType;
    public override Currency CurrencyType {
      get {
        // Resolved once, on the first read, from the ISO currency code of the current culture's
        // region. If no region can be made or no single Currency matches, the catch falls back to
        // GBP.
        if (currencyType == null) {
          try {
            var cultureInfo = Thread.CurrentThread.CurrentCulture;
            var regionInfo  = new RegionInfo(cultureInfo.LCID);
            var name        = regionInfo.ISOCurrencySymbol;
            currencyType    = Currency.Currencies.Single(s => s.Name == name);
          } catch {
            currencyType = Currency.Currencies.Single(s => s.Name == "GBP");
          }
        }
        return currencyType;
      }
      set { currencyType = value; }
    }
    
    public SettingsOther() {
      TaxRateColumn   = "TAX %";
      TaxAmountColumn = "TAX";
      TaxName         = "TAX";
    }

    public override void SetSettings() {
      base.SetSettings();
    }
  }
}
