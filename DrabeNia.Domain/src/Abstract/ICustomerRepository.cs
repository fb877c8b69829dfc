/*
 * Contract for customers; Remove returns a bool, and GetLastID is a read-only int property rather
 * than a method despite its name.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface ICustomerRepository
    {
        IEnumerable<Customer> Collection { get; }
        void Add(Customer customer, bool save = false);
        void Update(Customer c, bool save = false);
        bool Remove(Customer contractor, bool saveChanges = false);
        void SaveChanges();
        int GetLastID { get; }
    }
}
