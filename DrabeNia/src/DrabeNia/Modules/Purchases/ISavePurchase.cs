/*
 * Declares how a purchase held in a PurchaseViewModel is persisted: as a new purchase, as edits to
 * an existing one, or as purchase prices and default suppliers.
 */
using DrabeNia.Modules.Purchases.ViewModel;

namespace DrabeNia.Modules.Purchases
{
    public interface ISavePurchase
    {
        void SaveNewPurchase(PurchaseViewModel purchaseViewModel);

        void SaveEditPurchase(PurchaseViewModel purchaseDetailsViewModel);

        /// <summary>
        /// Save purchase price and default supplier.
        /// </summary>
        void SaveSupplierAndPurchasePrice(PurchaseViewModel purchaseViewModel);
    }
}
