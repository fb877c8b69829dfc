/*
 * Declares a last-price lookup by product and customer, where null means no price was found.
 */
namespace DrabeNia.Abstract
{
    public interface IQuerryRepository
    {
        decimal? GetLastProductPriceForCustomer(int productId, int customerId);
    }
}
