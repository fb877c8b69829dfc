/*
 * Builds, on first read, an observable list of customer view models from the repository's customer
 * collection, each wrapping one customer together with the shared repository. Later reads return
 * the same cached list until the setter replaces it.
 */
using DrabeNia.Abstract;
using DrabeNia.Domain.Abstract;
using DrabeNia.ViewModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace DrabeNia.Common
{
    public class CustomersCollection : ICustomerCollection
    {
        private IRepository repository;

        public CustomersCollection(IRepository repository)
        {
            this.repository = repository;
        }

        ObservableCollection<CustomerViewModel> customers;
        public ObservableCollection<CustomerViewModel> Customers
        {
            get
            {
                if (customers == null)
                    customers = (repository.Customers.Collection.Select(c => new CustomerViewModel(c, repository)).ToObservableCollection());                              
                return customers;
            }
            set
            {
                customers = value;
            }
        }
    }
}
