/*
 * Declares the customer repository contract, adding a read-only integer GetLastID property.
 */
using DrabeNia.Data.Model;

namespace DrabeNia.Data.Repository
{
    public interface ICustomerRepository : IRepository<CustomerModel>
    {
        int GetLastID { get; }
    }
}
