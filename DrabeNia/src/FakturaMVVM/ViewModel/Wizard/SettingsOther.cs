/*
 * Fallback settings for any other country: TAX labels, the base default rate of 10 %, and a
 * currency taken from the current thread culture.
 */
using FakturaMVVM.Config;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class SettingsOther : WizardBase
    {
        private Currency currencyType;
        public override Currency CurrencyType
        {
            get
            {
                // Resolved on first read and then cached; assigning null makes the next read
                // resolve it again. Example: culture en-US gives region currency "USD", which must
                // match exactly one Currency name.
                if (this.currencyType == null)
                {
                    try
                    {
                        CultureInfo currenCulture = Thread.CurrentThread.CurrentCulture;
                        var iso = new RegionInfo(currenCulture.LCID).ISOCurrencySymbol;
                        this.currencyType = Currency.Currencies.Single(s => s.Name == iso);
                    }
                    catch
                    {
                        // Any failure falls back to GBP, such as a culture that RegionInfo cannot
                        // be built from, or a currency code with no single match.
                        this.currencyType = Currency.Currencies.Single(s => s.Name == "GBP");
                    }
                }
                return this.currencyType;
            }
            set
            {
                this.currencyType = value;
            }
        }

        public SettingsOther()
        {
            TaxRateColumn = "TAX %";
            TaxAmountColumn = "TAX";
            TaxName = "TAX";
        }
        public override void SetSettings()
        {
            base.SetSettings();
        }
    }
}
