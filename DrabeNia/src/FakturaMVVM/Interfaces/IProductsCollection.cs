using FakturaMVVM.Model;
using System.Collections.ObjectModel;

namespace FakturaMVVM.Interfaces
{
    /// <summary>
    /// Defines an object that has a collection of prodcuts/services.
    /// </summary>
    public interface IProductsCollection
    {
        /// <summary>
        /// Product collection.
        /// </summary>
        ObservableCollection<Product> Products { get; set; }
    }
}
