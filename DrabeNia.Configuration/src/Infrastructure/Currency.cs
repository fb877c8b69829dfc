/*
 * Models a currency with display and formatting data, and builds static lists of currencies and
 * interface languages from the cultures installed on the machine. Currencies is built once and
 * cached. Each read returns a new list sorted by ISO code, so callers can modify what they receive
 * without changing the cache. Languages works the same way, sorted by display name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DrabeNia.Configuration.Infrastructure
{
    public class Currency
    {
        static List<Currency> currencies;
        
        public string Name { get; set; }
        public string Symbol { get; set; }

        /// <summary>
        /// These defaults apply to every instance built in Currencies, because those objects set
        /// only Name, Symbol and CultureName. They keep the "," separator and pattern 3.
        /// </summary>
        public string CultureName { get; set; } = "en-GB";
        public string DecimalSeparator { get; set; } = ",";
        public int CurrencyPositivePattern { get; set; } = 3;
                
        static public List<Currency> Currencies
        {
            get
            {

                if (currencies == null) { 
                // Neutral cultures have no region, so they are skipped. FromCulture returns null
                // when RegionInfo cannot be built, and those results are filtered out.
                List<Currency> cr = (from culture in CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures)
                             where !culture.IsNeutralCulture
                             select FromCulture(culture)
                                into ri
                         where ri != null
                         select ri).ToList();


                // Many cultures share one ISO code. Grouping keeps a single entry per code, taking
                // the symbol and culture of the first culture in the group. For example, EUR
                // appears once with the first euro culture found.
                IEnumerable<Currency> distinctResults =
             from c in cr
             group c by new { c.Name } into custGroup
             select new Currency { Name = custGroup.Key.Name, Symbol = custGroup.Select(s => s.Symbol).FirstOrDefault(), CultureName = custGroup.Select(s => s.CultureName).FirstOrDefault() };

                currencies = distinctResults.ToList();
                    
                    // Added after grouping, so it is not merged with any AOA entry produced from
                    // the installed cultures.
                    currencies.Add(new Currency() { Name = "AOA", Symbol = "kz", CultureName = "pt-PT" });

                }
            return currencies.OrderBy(s => s.Name).ToList(); ;
            }

         }

        static Currency FromCulture(CultureInfo culture)
        {
            try
            {
                return new Currency() { Name = (new RegionInfo(culture.LCID).ISOCurrencySymbol), Symbol = (new RegionInfo(culture.LCID).CurrencySymbol), CultureName = culture.Name };
            }
            catch
            {
                return null;
            }
        }

        public override string ToString()
        {
            return $"{Name} {Symbol}";
        }

        static IList<CultureInfo> languages;

        static public IList<CultureInfo> Languages
        {
            get
            {
                if (languages == null)
                {
                    languages = new List<CultureInfo>
                    {
                        new CultureInfo("en-GB"),
                        new CultureInfo("es-ES"),
                        new CultureInfo("de-DE"),
                        new CultureInfo("pl-PL"),
                        new CultureInfo("it-IT"),
                        new CultureInfo("nl-BE"),
                        new CultureInfo("ro-RO"),
                        new CultureInfo("ar-SA"),
                        new CultureInfo("pt-PT"),
                        new CultureInfo("sr-Latn-RS")
                    };
                    // ku-Arab is added only when installed, because constructing an unknown
                    // culture throws CultureNotFoundException.
                    if (CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures).Where(s => s.Name == "ku-Arab").Any())
                       languages.Add(new CultureInfo("ku-Arab"));

                }
                // DisplayName depends on the current interface language, so the order can change
                // between languages.
                return languages.OrderBy(s=>s.DisplayName).ToList();
            }
        }
    }
}
