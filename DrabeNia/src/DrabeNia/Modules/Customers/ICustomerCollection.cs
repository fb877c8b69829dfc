/*
 * Exposes customer display models as an observable collection, filled by calling LoadCustomers.
 */
using System.Collections.ObjectModel;
using DrabeNia.Modules.Customers.Model;

namespace DrabeNia.Modules.Customers
{
    public interface ICustomerCollection
    {
        ObservableCollection<CustomerDisplayModel> Customers { get; }

        void LoadCustomers();
    }
}
