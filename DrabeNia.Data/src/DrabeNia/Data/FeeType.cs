/*
 * Lists how a fee is computed: a fixed amount or a percentage.
 */
namespace DrabeNia.Data
{
    public enum FeeType
    {
        /// <summary>
        /// Values start at 1, so the default 0 matches no member.
        /// </summary>
        FixedAmunt = 1,
        PercentageOfTheSubtotal = 2,
        PercentageOfTheTotal = 3,
    }
}
