/*
 * Declares the product repository contract, adding three parameterless add methods that each
 * return an integer.
 */
using DrabeNia.Data.Model;

namespace DrabeNia.Data.Repository
{
    public interface IProductRepository : IRepository<ProductModel>
    {
        int AddDiscount();
        int AddShipping();
        int AddStampDuty();
    }
}
