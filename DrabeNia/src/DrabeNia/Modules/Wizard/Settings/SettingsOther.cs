/*
 * Fallback preset for countries without their own class. CurrencyType is worked out from the
 * current thread's culture. The generic TAX labels are set in the constructor, so they hold before
 * any call to SetSettings, which only defers to the base.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsOther : WizardBase
    {
        /// <summary>
        /// Backing field for CurrencyType. A null value means the currency has not been resolved
        /// yet.
        /// </summary>
        private Currency currencyType;

        public SettingsOther(ISettings settings, IRepository repository)
            : base(settings, repository)
        {
            TaxRateColumn = "TAX %";
            TaxAmountColumn = "TAX";
            TaxName = "TAX";
        }

        public override Currency CurrencyType
        {
            get
            {
                // Runs the detection on the first read and caches the result. Setting null through
                // the setter makes the next read detect again.
                if (currencyType == null)
                {
                    try
                    {
                        var info = Thread.CurrentThread.CurrentCulture;
                        // Example: culture en-US gives region US and ISO symbol USD. A neutral or
                        // invariant culture makes this constructor throw, which leads to the
                        // catch.
                        var regionInfo = new RegionInfo(info.LCID);
                        var systemISOCurrencySymbol = regionInfo.ISOCurrencySymbol;

                        // If the ISO code is missing from Currency.Currencies, Single throws and
                        // the catch falls back to GBP.
                        currencyType = Currency.Currencies.Single(s => s.ISOCode == systemISOCurrencySymbol);
                    }
                    catch
                    {
                        //If the system is not set well, use pound 
                        currencyType = Currency.Currencies.Single(s => s.ISOCode == "GBP");
                    }
                }
                return currencyType;
            }
            set
            {
                currencyType = value;
            }
        }

        public override void SetSettings()
        {
            base.SetSettings();
        }
    }
}
