/*
 * Builds two static lookup lists on first read and caches them: currencies drawn from the cultures
 * installed on Windows, and the cultures offered for document text. A Currency pairs an ISO
 * currency code and symbol with the culture name used for it, which is en-GB by default.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace FakturaMVVM.Config
{
    public class Currency
    {
        public string Name { get; set; }
        public string Symbol { get; set; }

        public string CultureName { get; set; } = "en-GB";

        private static List<Currency> currencies;

        public static List<Currency> Currencies
        {
            get
            {
                if (currencies == null)
                {
                    // Neutral cultures are skipped. Any culture whose RegionInfo construction
                    // throws becomes null in the catch and is dropped by the following Where.
                    currencies = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures).Where(c => c.IsNeutralCulture == false)
                            .Select(culture =>
                            {
                                try
                                {
                                    return new Currency
                                    {
                                        Name = new RegionInfo(culture.LCID).ISOCurrencySymbol,
                                        Symbol = new RegionInfo(culture.LCID).CurrencySymbol,
                                        CultureName = culture.Name
                                    };
                                }
                                catch
                                {
                                    return null;
                                }
                            })
                            .Where(ri => ri != null).ToList().GroupBy(c => new { CurrencyName = c.Name }).Select(g => new Currency
                            {
                                Name = g.Key.CurrencyName,
                                Symbol = g.Select(s => s.Symbol).FirstOrDefault(),
                                CultureName = g.Select(s => s.CultureName).FirstOrDefault()
                            }).OrderBy(s => s.Name).ToList();
                }

                return currencies;
            }
        }

        private static IList<CultureInfo> languages;

        public static IList<CultureInfo> Languages
        {
            get
            {
                if (languages == null)
                {
                    languages = new List<CultureInfo>()
                    {
                        new CultureInfo("en-GB"),
                        new CultureInfo("es-ES"),
                        new CultureInfo("de-DE"),
                        new CultureInfo("pl-PL"),
                        new CultureInfo("it-IT"),
                        new CultureInfo("ro-RO")
                    };

                    // ku-Arab is added only when it appears among the installed cultures, so the
                    // CultureInfo constructor is never asked for it on a machine that lacks it.
                    if (CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures).Where(s => s.Name == "ku-Arab").Any())
                    {
                        languages.Add(new CultureInfo("ku-Arab"));
                    }
                }

                // Each read returns a fresh list sorted by DisplayName, so a caller can change it
                // without touching the cached list.
                return languages.OrderBy(s => s.DisplayName).ToList();
            }
        }

        
        public override string ToString()
        {
            return string.Format("{0} {1}", Name, Symbol);
        }
    }
}
