/*
 * Pairs a currency name with a culture name as two plain strings.
 */
using DrabeNia.Configuration.Abstract;

namespace DrabeNia.Configuration.Model
{
    public class CurrencyCultureType
    {
        public string Currency { get; set; }
        public string Culture { get; set; }
    }
}
