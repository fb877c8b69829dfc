/*
 * Single entry point exposing one repository per entity kind as read-only properties, so callers
 * reach documents, customers, products and the rest through one object; IUserRepository is not
 * among them.
 */
namespace DrabeNia.Domain.Abstract
{
    public interface IRepository
    {
        IAddressRepository Addresses { get; }
        ICompanyRepository Companies { get; }
        IProductRepository Products { get; }
        IDocumentItemRepository DocumentItems { get; }
        ITaxRateRepository TaxRates { get; }
        IPaymentMethodRepository PaymentMethods { get; }
        IDocumentRepository Documents { get; }
        ISalesmenRepository Salesmen { get; }
        IPaymentRepository Payments { get; }
        ICustomerRepository Customers { get; }
        ICategoryRepository Categories { get; }
        ISupplierRepository Suppliers { get; }
    }
}
