// Stand-in for the Nut library's Options: only the members DrabeNia uses.
namespace Nut
{
    /// <summary>
    /// How NumberExtensions.ToText writes an amount.
    /// </summary>
    public class Options
    {
        /// <summary>Upper-cases the first letter of the main (whole units) part.</summary>
        public bool MainUnitFirstCharUpper { get; set; }

        /// <summary>Upper-cases the first letter of the sub-unit (cents) part.</summary>
        public bool SubUnitFirstCharUpper { get; set; }

        /// <summary>Leaves the sub-unit part out when it is zero.</summary>
        public bool SubUnitZeroNotDisplayed { get; set; }

        /// <summary>When set, replaces the main unit's name.</summary>
        public string DenominationInteger { get; set; }

        /// <summary>When set, replaces the sub unit's name.</summary>
        public string DenominationDecimal { get; set; }
    }
}
