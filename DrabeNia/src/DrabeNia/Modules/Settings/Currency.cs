/*
 * Describes a currency by its ISO code, symbol and culture name, defaulting to pound sterling, and
 * builds a sorted catalogue of currencies from the cultures known to .NET. The catalogue is built
 * on the first access to Currencies, and that same list is returned afterward.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DrabeNia.Modules.Settings
{
    public class Currency
    {
        public static List<string> AmountInWordsLanguages = new List<string> { "en", "es", "fr", "ru", "tr", "ua", "bg", "am", "pl", "hi", "be" };
        public static List<string> AmountInWordsCurrency = new List<string> { "usd", "eur", "rub", "try", "uah", "bgn", "etb", "pln", "inr", "ars", "gbp" };

        private static List<Currency> currencies;

        /// <summary>
        /// A new culture is created from Code on each read, and a Code that is not a valid culture
        /// name makes the constructor throw.
        /// </summary>
        public CultureInfo CultureInfo => new CultureInfo(Code);

        public static List<Currency> Currencies
        {
            get
            {
                if (currencies == null)
                {
                    // Groups all specific cultures by currency and keeps the symbol and name of
                    // the first culture in each group, giving one entry per ISO code.
                    currencies = CultureInfo
                        .GetCultures(CultureTypes.SpecificCultures)
                        .Select(ci => new { ci.Name, Region = new RegionInfo(ci.Name) })
                        .ToList()
                        .GroupBy(c => new { c.Region.ISOCurrencySymbol })
                        .Select(g => new Currency
                        {
                            ISOCode = g.Key.ISOCurrencySymbol,
                            Symbol = g.Select(s => s.Region.CurrencySymbol).FirstOrDefault(),
                            Code = g.Select(s => s.Name).FirstOrDefault()
                        })
                        .OrderBy(x => x.ISOCode)
                        .ToList();
                }

                return currencies;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", ISOCode, Symbol);
        }

        public string ISOCode { get; set; } = "GBP";
        public string Symbol { get; set; } = "£";
        public string Code { get; set; } = "en-GB";
    }
}
