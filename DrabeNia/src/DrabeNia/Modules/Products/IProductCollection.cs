using System.Collections.Generic;
using System.Collections.ObjectModel;
using DrabeNia.Data;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Modules.Purchases.ViewModel;
using DrabeNia.Modules.Sales.Model;

namespace DrabeNia.Modules.Products
{
    using Purchases.ViewModel;
    using Sales.Model;

    /// <summary>
    /// Holds the product list in memory so stock can change after a sale or purchase without
    /// reloading everything from the database.
    /// </summary>
    public interface IProductCollection
    {
        /// <summary>
        /// Observable so bound views refresh when products are added or removed.
        /// </summary>
        ObservableCollection<ProductDisplayModel> Products { get; }

        void LoadProducts();

        /// <summary>
        /// Updates in memory source of products without saving it when program close.
        /// </summary>
        void UpdateStock();

        /// <summary>
        /// Updates and save products without entire reloading the product list from db.
        /// </summary>
        void SaveUpdateStock();

        /// <summary>
        /// Looks a fee product up by its id in the loaded product list.
        /// </summary>
        ProductDisplayModel GetFeeProduct(int productId);

        /// <summary>
        /// Updates product stock based on document item list.
        /// </summary>
        /// <param name="saleItems">Item List</param>
        /// <param name="documentType">Document Type</param>
        void UpdateStockFromDocumentItems(IEnumerable<SaleItemDisplayModel> saleItems, DocumentType documentType);

        /// <summary>
        /// Updates product stock based on purchase item list.
        /// </summary>
        /// <param name="purchaseItems">Item List</param>
        void UpdateStockFromPurchaseItems(IEnumerable<PurchaseItemDisplayModel> purchaseItems);
    }
}
