/*
 * Declares the business repository contract, extending the generic repository with add, remove and
 * update operations for bank accounts.
 */
using DrabeNia.Data.Model;

namespace DrabeNia.Data.Repository
{
    public interface IBusinessRepository : IRepository<BusinessModel>
    {
        /// <summary>
        /// The save flag on each bank account method defaults to false when omitted.
        /// </summary>
        void AddBankAccount(BankAccountModel bankAccount, bool save = false);
        void RemoveBankAccount(BankAccountModel bankAccount, bool save = false);
        void UpdateBankAccount(BankAccountModel bankAccount, bool save = false);
    }
}
