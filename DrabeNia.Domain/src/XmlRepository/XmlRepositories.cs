/*
 * Hands out one repository per data model, each built on the shared IPaths service. Every property
 * creates its repository on first read and caches it in the matching field. Later reads return
 * that same instance, so all callers share its document and any edits not yet saved. The
 * constructor only stores its two services, so no repository constructor runs, and no file is
 * checked, renamed or created, until a property is first read.
 */
using DrabeNia.Shared.Helper;
using DrabeNia.Data.Model;
using DrabeNia.Shared;
using DrabeNia.Data;

namespace DrabeNia.Domain.XmlRepository
{
    /// <summary>
    /// Acts as the non-generic IRepository by exposing one lazily built repository per model rather
    /// than storing data itself.
    /// </summary>
    public class XmlRepositories : IRepository
    {
        /// <summary>
        /// Passed to every repository this class creates, so repositories built at different times
        /// all resolve files through the same paths service.
        /// </summary>
        private IPaths _paths;
        /// <summary>
        /// Held only so it can be passed to the user repository when that property is first read.
        /// </summary>
        private ICryptograpy _cryptography;

        /// <summary>
        /// Cache fields: each starts null and is assigned only by its property when still null, so
        /// once set it is never replaced for the life of this object.
        /// </summary>
        private IRepository<AddressModel> addressrepository;
        /// <summary>
        /// The only cached repository typed through IBusinessRepository instead of IRepository; its
        /// property returns it with that type.
        /// </summary>
        private IBusinessRepository<BusinessModel> businessRepository;
        private IRepository<CategoryModel> cateogoryRepository;
        private IRepository<CustomerModel> customerRepository;
        private IRepository<CustomFeeModel> customFeeRepository;
        private IRepository<ExpenseModel> expenseRepository;
        private IRepository<PaymentMethodModel> paymentMethodRepository;
        private IRepository<ProductModel> productRepository;
        private IRepository<PurchaseModel> purchaseRepository;
        private IRepository<PurchaseDetailModel> purchaseDetailRepository;
        private IRepository<PurchasePaymentModel> purchasePayementRepository;
        private IRepository<TaxRateModel> taxRateRepository;
        private IRepository<SalesmanModel> salesmanRepository;
        private IRepository<SaleModel> saleRepository;
        private IRepository<SaleDetailModel> saleDetailRepository;
        private IRepository<SalePaymentModel> salePaymentRepository;
        private IRepository<SupplierModel> supplierRepository;
        private IRepository<UserModel> userRepository;

        /// <summary>
        /// Only stores the services; creating this object does no file work and builds no
        /// repository.
        /// </summary>
        public XmlRepositories(IPaths paths, ICryptograpy cryptography)
        {
            this._paths = paths;
            this._cryptography = cryptography;
        }

        /// <summary>
        /// Repeated reads return the same cached object, so edits pending on it are visible to
        /// every caller that reads this property.
        /// </summary>
        public IRepository<AddressModel> AddressRepository
        {
            get
            {
                if (addressrepository == null) addressrepository = new XmlAddressRepository(_paths);
                return addressrepository;
            }
        }

        public IBusinessRepository<BusinessModel> BusinessRepository
        {
            get
            {
                if (businessRepository == null) businessRepository = new XmlBusinessRepository(_paths);
                return businessRepository;
            }
        }

        public IRepository<CategoryModel> CategoryRepository
        {
            get
            {
                if (cateogoryRepository == null) cateogoryRepository = new XmlCategoryRepository(_paths);
                return cateogoryRepository;
            }
        }

        public IRepository<CustomerModel> CustomerRepository
        {
            get
            {
                if (customerRepository == null) customerRepository = new XmlCustomerRepository(_paths);
                return customerRepository;
            }
        }

        public IRepository<CustomFeeModel> CustomFeeRepository
        {
            get
            {
                if (customFeeRepository == null) customFeeRepository = new XmlCustomFeeRepository(_paths);
                return customFeeRepository;
            }
        }

        public IRepository<ExpenseModel> ExpenseRepository
        {
            get
            {
                if (expenseRepository == null) expenseRepository = new XmlExpenseRepository(_paths);
                return expenseRepository;
            }
        }

        public IRepository<PaymentMethodModel> PaymentMethodRepository
        {
            get
            {
                if (paymentMethodRepository == null) paymentMethodRepository = new XmlPaymentMethodRepository(_paths);
                return paymentMethodRepository;
            }
        }

        public IRepository<ProductModel> ProductRepository
        {
            get
            {
                if (productRepository == null) productRepository = new XmlProductRepository(_paths);
                return productRepository;
            }
        }

        public IRepository<PurchaseModel> PurchaseRepository
        {
            get
            {
                if (purchaseRepository == null) purchaseRepository = new XmlPurchaseRepository(_paths);
                return purchaseRepository;
            }
        }

        public IRepository<PurchaseDetailModel> PurchaseDetailRepository
        {
            get
            {
                if (purchaseDetailRepository == null) purchaseDetailRepository = new XmlPurchaseDetailRepository(_paths);
                return purchaseDetailRepository;
            }
        }

        public IRepository<PurchasePaymentModel> PurchasePaymentRepository
        {
            get
            {
                if (purchasePayementRepository == null) purchasePayementRepository = new XmlPurchasePaymentRepository(_paths);
                return purchasePayementRepository;
            }
        }

        public IRepository<TaxRateModel> TaxRateRepository
        {
            get
            {
                if (taxRateRepository == null) taxRateRepository = new XmlTaxRateRepository(_paths);
                return taxRateRepository;
            }
        }

        public IRepository<SalesmanModel> SalesmanRepository
        {
            get
            {
                // The property is named SalesmanRepository but builds an XmlSalesmenRepository;
                // the cached field follows the property name.
                if (salesmanRepository == null) salesmanRepository = new XmlSalesmenRepository(_paths);
                return salesmanRepository;
            }
        }

        /// <summary>
        /// A sale, its detail lines and its payments live in three separately cached repositories,
        /// so a caller that changes all three must call SaveChanges on each repository it edited.
        /// </summary>
        public IRepository<SaleModel> SaleRepository
        {
            get
            {
                if (saleRepository == null) saleRepository = new XmlSaleRepository(_paths);
                return saleRepository;
            }
        }

        public IRepository<SaleDetailModel> SaleDetailRepository
        {
            get
            {
                // The first read runs XmlSaleDetailRepository's constructor, which may rename an
                // existing DocumentItems.xml in the company path or create a new document, so this
                // getter can change files on disk.
                if (saleDetailRepository == null) saleDetailRepository = new XmlSaleDetailRepository(_paths);
                return saleDetailRepository;
            }
        }

        public IRepository<SalePaymentModel> SalePaymentRepository
        {
            get
            {
                // The first read creates the payments document when the configured file does not
                // exist yet.
                if (salePaymentRepository == null) salePaymentRepository = new XmlSalePaymentRepository(_paths);
                return salePaymentRepository;
            }
        }

        public IRepository<SupplierModel> SupplierRepository
        {
            get
            {
                if (supplierRepository == null) supplierRepository = new XmlSupplierRepository(_paths);
                return supplierRepository;
            }
        }

        public IRepository<UserModel> UserRepository
        {
            get
            {
                // Unlike every other property, this one passes both the paths and the cryptography
                // service to the repository it builds.
                if (userRepository == null) userRepository = new XmlUserRepository(_paths, _cryptography);
                return userRepository;
            }
        }
    }
}
