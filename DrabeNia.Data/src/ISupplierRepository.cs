/*
 * Declares the supplier repository contract, with removal by product id or by customer id.
 */
using DrabeNia.Data.Model;

namespace DrabeNia.Data.Repository
{
    public interface ISupplierRepository : IRepository<SupplierModel>
    {
        /// <summary>
        /// Both removal methods take a saveChanges flag that defaults to false.
        /// </summary>
        void RemoveByProductId(int productId, bool saveChanges = false);
    void RemoveByCustomerId(int customerId, bool saveChanges = false);
    }
}
