/*
 * Declares two repository contracts. The non-generic IRepository exposes one read-only typed
 * repository per entity area. The generic IRepository<T> offers collection access plus add,
 * delete, update and save. Entity interfaces such as IAddressRepository extend IRepository<T> with
 * their own model type and add their own members.
 */
namespace DrabeNia.Data.Repository
{
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using DrabeNia.Data;

    public interface IRepository
    {
        IAddressRepository AddressRepository { get; }
        IBusinessRepository BusinessRepository { get; }
        ICategoryRepository CategoryRepository { get; }
        ICustomerRepository CustomerRepository { get; }
        ICustomFeeRepository CustomFeeRepository { get; }
        IPaymentMethodRepository PaymentMethodRepository { get; }
        IProductRepository ProductRepository { get; }
        IPurchaseDetailRepository PurchaseDetailRepository { get; }
        IPurchasePaymentRepository PurchasePaymentRepository { get; }
        IPurchaseRepository PurchaseRepository { get; }
        ISaleDetailRepository SaleDetailRepository { get; }
        ISalePaymentRepository SalePaymentRepository { get; }
        ISaleRepository SaleRepository { get; }
        ISalesmanRepository SalesmanRepository { get; }
        ISupplierRepository SupplierRepository { get; }
        ITaxRateRepository TaxRateRepository { get; }
        IUserRepository UserRepository { get; }
        IExpenseRepository ExpenseRepository { get; }
    }

    /// <summary>
    /// The class constraint limits T to reference types, such as the model classes used by the
    /// entity interfaces.
    /// </summary>
    public interface IRepository<T>
        where T : class
    {
        IEnumerable<T> Collection { get; }

        void Add(T entity);

        void Delete(T entity);

        void Update(T entity);

        /// <summary>
        /// None of Add, Delete or Update takes a save flag, so SaveChanges is the only save
        /// operation this generic contract defines.
        /// </summary>
        void SaveChanges();
    }
}
