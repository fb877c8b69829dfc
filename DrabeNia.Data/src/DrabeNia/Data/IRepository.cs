/*
 * Declares the data-access contracts. A generic store exposes its records through Collection and
 * takes Add, Delete, Update and SaveChanges. A company store adds bank-account operations on top
 * of that. An aggregate IRepository gives one store per model type, so callers reach any store
 * through a single object.
 */
using System.Collections.Generic;
using DrabeNia.Data.Model;

namespace DrabeNia.Data
{
    /// <summary>
    /// One store of records: changes are kept in memory until SaveChanges.
    /// </summary>
    public interface IRepository<T> where T : class
    {
        IEnumerable<T> Collection { get; }
        void Add(T entity);
        void Delete(T entity);
        void Update(T entity);
        void SaveChanges();
    }

    /// <summary>
    /// The companies store, which also holds each company's bank accounts.
    /// </summary>
    public interface IBusinessRepository<T> : IRepository<T> where T : class
    {
        /// <summary>
        /// Each bank-account method takes an optional save flag, which defaults to false when the
        /// caller leaves it out.
        /// </summary>
        void AddBankAccount(BankAccountModel bankAccount, bool save = false);
        void RemoveBankAccount(BankAccountModel bankAccount, bool save = false);
        void UpdateBankAccount(BankAccountModel bankAccount, bool save = false);
    }

    /// <summary>
    /// Every store of the program, one property each.
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// There is one property per model type, and BusinessRepository is the only one typed as
        /// the wider IBusinessRepository.
        /// </summary>
        IRepository<AddressModel> AddressRepository { get; }
        IBusinessRepository<BusinessModel> BusinessRepository { get; }
        IRepository<CategoryModel> CategoryRepository { get; }
        IRepository<CustomerModel> CustomerRepository { get; }
        IRepository<CustomFeeModel> CustomFeeRepository { get; }
        IRepository<ExpenseModel> ExpenseRepository { get; }
        IRepository<PaymentMethodModel> PaymentMethodRepository { get; }
        IRepository<ProductModel> ProductRepository { get; }
        IRepository<PurchaseModel> PurchaseRepository { get; }
        IRepository<PurchaseDetailModel> PurchaseDetailRepository { get; }
        IRepository<PurchasePaymentModel> PurchasePaymentRepository { get; }
        IRepository<TaxRateModel> TaxRateRepository { get; }
        IRepository<SalesmanModel> SalesmanRepository { get; }
        IRepository<SaleModel> SaleRepository { get; }
        IRepository<SaleDetailModel> SaleDetailRepository { get; }
        IRepository<SalePaymentModel> SalePaymentRepository { get; }
        IRepository<SupplierModel> SupplierRepository { get; }
        IRepository<UserModel> UserRepository { get; }
    }
}
