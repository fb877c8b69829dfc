/*
 * Contract for Business records and their BankAccount entries, both kept by one repository; each
 * kind has add, remove and update with an optional save flag, sharing one SaveChanges.
 */
using DrabeNia.Domain.Entities;
using System.Collections.Generic;

namespace DrabeNia.Domain.Abstract
{
    public interface ICompanyRepository
    {
        IEnumerable<Business> Collection { get; }

        void Add(Business business, bool save = false);
        void Remove(Business business, bool save = false);
        void Update(Business business, bool save = false);
        void AddBankAccount(BankAccount bankAccount, bool save = false);
        void RemoveBankAccount(BankAccount bankAccount, bool save = false);
        void UpdateBankAccount(BankAccount bankAccount, bool save = false);
        void SaveChanges();
    }
}
