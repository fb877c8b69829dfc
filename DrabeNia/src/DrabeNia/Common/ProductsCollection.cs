/*
 * Keeps the product list as ProductViewModel wrappers built from IRepository and adjusts the
 * in-memory stock of products referenced by document items. The three stock methods act only on
 * items that have a Product with stock control on and a TypeID of 1. They change
 * ProductViewModel.Stock and save nothing themselves.
 */
using DrabeNia.Abstract;
using DrabeNia.Domain.Abstract;
using DrabeNia.ViewModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;

namespace DrabeNia.Common
{
    public class ProductsCollection : IProductsCollection
    {
        IRepository repository;
        /// <summary>
        /// Built lazily by the Products getter and replaced whole by RefreshProducts.
        /// </summary>
        ObservableCollection<ProductViewModel> products;

        public ObservableCollection<ProductViewModel> Products
        {
            get
            {
                if (products == null)
                {
                    // The first read wraps every repository product, each wrapper getting the
                    // repository as well.
                    products = repository.Products.Collection
                        .Select(p => new ProductViewModel(p, repository))
                        .ToObservableCollection();
                }
                return products;
            }

            set
            {
                products = value;
            }
        }

        public ProductsCollection(IRepository repository)
        {
            this.repository = repository;
        }

        public void RefreshProducts()
        {
            // Only the backing field is replaced and no notification is raised, so anyone holding
            // the earlier collection keeps the old wrappers.
            products = repository.Products.Collection
                        .Select(p => new ProductViewModel(p, repository))
                        .ToObservableCollection();
        }

        public void ItemsReturnToStck(IEnumerable<ItemViewModel> items)
        {
            foreach (ItemViewModel item in items.Where(s => s.Product != null && s.Product.StockControl.Value && s.TypeID == 1))
            {
                if (item.State == ItemState.Removed)
                {
                    // Example: stock 10 with an original quantity of 3 becomes 7 when the item is
                    // removed.
                    item.Product.Stock = item.Product.Stock - item.QuantityOriginal;
                }
                else
                {
                    // Only the change in quantity is applied. Stock 10, original 3, quantity 5
                    // gives 12; with quantity 1 it gives 8.
                    item.Product.Stock = item.Product.Stock + (item.Quantity - item.QuantityOriginal);
                }
            }
        }

        public void ItemsReturnToStckWhenCreateSimilar(IEnumerable<ItemViewModel> items)
        {
            foreach (ItemViewModel item in items.Where(s => s.State != ItemState.Removed && s.Product != null && s.Product.StockControl.Value && s.TypeID == 1))
            {
                // Removed items are skipped. Stock 10 plus a quantity of 4 gives 14.
                item.Product.Stock = item.Product.Stock + item.Quantity;
            }
        }

        public void ItemsSubtractFromStock(IEnumerable<ItemViewModel> items)
        {
            foreach (ItemViewModel item in items.Where(s => s.State != ItemState.Removed && s.Product != null && s.Product.StockControl.Value && s.TypeID == 1))
            {
                // Stock 10 minus a quantity of 4 gives 6. Nothing here stops the result from going
                // below zero.
                item.Product.Stock = item.Product.Stock - item.Quantity;
            }
        }
    }
}
