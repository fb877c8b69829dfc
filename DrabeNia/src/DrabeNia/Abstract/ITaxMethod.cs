/*
 * Declares tax calculation for a single value, price derivation from a nullable value, and tax
 * calculation for a whole item.
 */
namespace DrabeNia.Abstract
{
    public interface ITaxMethod
    {
        decimal CalculateTax(decimal value, decimal taxRate);

        decimal? GetPrice(decimal? value, decimal taxRate);

        void CalculateTaxes(IItemChanged item);
    }
}
