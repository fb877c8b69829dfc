/*
 * Acts as the fallback wizard profile. It uses generic TAX labels set once in the constructor,
 * SetSettings adds nothing beyond the base, and the currency is found lazily from the current
 * thread culture, with GBP as the fallback.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Domain.Abstract;

namespace DrabeNia.Wizard.Settings
{
    public class SettingsOther : WizardBase
    {
        private Currency currencyType;

        public SettingsOther(IDocumentSettings documentSettings, IConfigurationSettings configurationSettings,
                             ITaxRateRepository taxRateRepository, IPaymentMethodRepository paymentMethodRepository)
            : base(documentSettings, configurationSettings, taxRateRepository, paymentMethodRepository)
        {
            TaxRateColumn = "TAX %";
            TaxAmountColumn = "TAX";
            TaxName = "TAX";
        }

        public override Currency CurrencyType
        {
            get
            {
                // The result, including the GBP fallback, is cached, so later culture changes are
                // ignored until null is assigned through the setter.
                if (currencyType == null)
                {
                    try
                    {
                        // RegionInfo throws for a neutral culture, and Single throws when no
                        // currency matches the region's ISO code; in either case the catch picks
                        // GBP.
                        var region = new RegionInfo(Thread.CurrentThread.CurrentCulture.LCID);
                        string regionIsoCurrencySymbol = region.ISOCurrencySymbol;
                        currencyType = Currency.Currencies.Single(s => s.Name == regionIsoCurrencySymbol);
                    }
                    catch
                    {
                        currencyType = Currency.Currencies.Single(s => s.Name == "GBP");
                    }
                }

                return currencyType;
            }
            set { currencyType = value; }
        }

        public override void SetSettings()
        {
            base.SetSettings();
        }
    }
}
