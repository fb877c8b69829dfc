/*
 * Declares the purchase repository contract, adding a parameterless UpdatePurchaseTypeID
 * operation.
 */
using DrabeNia.Data.Model;

namespace DrabeNia.Data.Repository
{
    public interface IPurchaseRepository : IRepository<PurchaseModel>
    {
        void UpdatePurchaseTypeID();
    }
}
