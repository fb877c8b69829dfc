// Stand-in for the Nut library's NumberExtensions (amount in words): only the members DrabeNia uses.
// The number words come from Humanizer; this class adds the currency unit names.
using System;
using System.Collections.Generic;
using System.Globalization;
using Humanizer;

namespace Nut
{
    public static class NumberExtensions
    {
        // A unit's singular and plural name; Feminine picks the feminine number words ("одна копейка").
        private sealed class Unit
        {
            public Unit(string singular, string plural, bool feminine = false)
            {
                Singular = singular;
                Plural = plural;
                Feminine = feminine;
            }

            public string Singular { get; }

            public string Plural { get; }

            public bool Feminine { get; }
        }

        // Main and sub unit of a currency: under "currency" in English, under "currency:language" in that language.
        private static readonly Dictionary<string, Unit[]> Units = new Dictionary<string, Unit[]>
        {
            { "usd", new[] { new Unit("dollar", "dollars"), new Unit("cent", "cents") } },
            { "eur", new[] { new Unit("euro", "euros"), new Unit("cent", "cents") } },
            { "rub", new[] { new Unit("ruble", "rubles"), new Unit("kopek", "kopeks") } },
            { "try", new[] { new Unit("lira", "liras"), new Unit("kurus", "kurus") } },
            { "uah", new[] { new Unit("hryvnia", "hryvnias"), new Unit("kopiyka", "kopiykas") } },
            { "bgn", new[] { new Unit("lev", "leva"), new Unit("stotinka", "stotinki") } },
            { "etb", new[] { new Unit("birr", "birr"), new Unit("santim", "santims") } },
            { "pln", new[] { new Unit("zloty", "zlotys"), new Unit("grosz", "groszy") } },
            { "inr", new[] { new Unit("rupee", "rupees"), new Unit("paisa", "paise") } },
            { "ars", new[] { new Unit("peso", "pesos"), new Unit("centavo", "centavos") } },
            { "gbp", new[] { new Unit("pound", "pounds"), new Unit("penny", "pence") } },
            { "eur:es", new[] { new Unit("euro", "euros"), new Unit("céntimo", "céntimos") } },
            { "eur:fr", new[] { new Unit("euro", "euros"), new Unit("centime", "centimes") } },
            { "ars:es", new[] { new Unit("peso", "pesos"), new Unit("centavo", "centavos") } },
            { "usd:es", new[] { new Unit("dólar", "dólares"), new Unit("centavo", "centavos") } },
            { "pln:pl", new[] { new Unit("złoty", "złotych"), new Unit("grosz", "groszy") } },
            { "rub:ru", new[] { new Unit("рубль", "рублей"), new Unit("копейка", "копеек", true) } },
            { "uah:ua", new[] { new Unit("гривня", "гривень", true), new Unit("копійка", "копійок", true) } },
            { "bgn:bg", new[] { new Unit("лев", "лева"), new Unit("стотинка", "стотинки", true) } },
            { "try:tr", new[] { new Unit("lira", "lira"), new Unit("kuruş", "kuruş") } },
        };

        // Culture whose number words Humanizer uses; "hi" (the program's Indian style) takes
        // Indian English, whose words group by lakh and crore. Unknown cultures give English words.
        private static readonly Dictionary<string, string> Cultures = new Dictionary<string, string>
        {
            { "en", "en" }, { "es", "es" }, { "fr", "fr" }, { "ru", "ru" }, { "tr", "tr" }, { "ua", "uk" },
            { "bg", "bg" }, { "am", "am" }, { "pl", "pl" }, { "hi", "en-IN" }, { "be", "be" },
        };

        /// <summary>
        /// Writes the amount in words: the whole part and the main unit name, then the cents and
        /// the sub unit name. The sign is not written; the amount is rounded to whole cents.
        /// </summary>
        public static string ToText(this decimal number, string currency, string language, Options options = null)
        {
            options = options ?? new Options();
            currency = (currency ?? "usd").ToLowerInvariant();
            language = (language ?? "en").ToLowerInvariant();

            Unit[] units;
            if (!Units.TryGetValue(currency + ":" + language, out units) && !Units.TryGetValue(currency, out units))
            {
                throw new ArgumentException("Unknown currency: " + currency, nameof(currency));
            }

            string cultureName;
            var culture = new CultureInfo(Cultures.TryGetValue(language, out cultureName) ? cultureName : "en");

            decimal amount = Math.Round(Math.Abs(number), 2, MidpointRounding.AwayFromZero);
            long whole = (long)Math.Truncate(amount);
            long cents = (long)((amount - whole) * 100);

            string text = Part(whole, units[0], options.DenominationInteger, culture, options.MainUnitFirstCharUpper);
            if (cents != 0 || !options.SubUnitZeroNotDisplayed)
            {
                text += " " + Part(cents, units[1], options.DenominationDecimal, culture, options.SubUnitFirstCharUpper);
            }

            return text;
        }

        private static string Part(long value, Unit unit, string denomination, CultureInfo culture, bool firstCharUpper)
        {
            var gender = unit.Feminine ? GrammaticalGender.Feminine : GrammaticalGender.Masculine;
            // The abbreviated form gives "un"/"veintiún" before a noun in Spanish; other languages ignore it.
            string words = value.ToWords(WordForm.Abbreviation, gender, culture);
            string name = string.IsNullOrEmpty(denomination) ? (value == 1 ? unit.Singular : unit.Plural) : denomination;
            string text = words + " " + name;
            if (firstCharUpper && text.Length > 0)
            {
                text = char.ToUpper(text[0], culture) + text.Substring(1);
            }

            return text;
        }
    }
}
