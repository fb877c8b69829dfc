/*
 * Holds the product view models and moves stock for document items: it returns them, subtracts
 * them, or returns them when a similar document is created. It can also reload the products.
 */
using DrabeNia.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DrabeNia.Abstract
{
    public interface IProductsCollection
    {
        ObservableCollection<ProductViewModel> Products { get; }

        void ItemsReturnToStck(IEnumerable<ItemViewModel> items);

        void ItemsReturnToStckWhenCreateSimilar(IEnumerable<ItemViewModel> items);

        void ItemsSubtractFromStock(IEnumerable<ItemViewModel> items);

        void RefreshProducts();
    }
}
