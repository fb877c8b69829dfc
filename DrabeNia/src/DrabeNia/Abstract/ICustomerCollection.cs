/*
 * Exposes a replaceable observable list of customer view models for binding.
 */
using System.Collections.ObjectModel;
using DrabeNia.ViewModel;

namespace DrabeNia.Abstract
{
    public interface ICustomerCollection
    {
        ObservableCollection<CustomerViewModel> Customers { get; set; }
    }
}
