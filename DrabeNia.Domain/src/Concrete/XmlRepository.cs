/*
 * Hands out one XML-backed repository per data type; each is created on the first read of its
 * property and reused for the life of this object. Repositories that depend on others receive the
 * instances from the sibling properties, so the purchase repository and callers of
 * PurchaseDetailRepository, AddressRepository and PurchasePaymentRepository share the same objects
 * and in-memory documents; the sale repository shares its dependencies the same way. Every
 * repository gets the same paths object, and only the user repository also gets the cryptography
 * object.
 */
using DrabeNia.Shared;
using DrabeNia.Shared.Helper;
using DrabeNia.Data.Repository;
using DrabeNia.Domain.Properties;

namespace DrabeNia.Domain.Concrete
{
    /// <summary>
    /// Service Context of type <see cref="XmlRepository"/>.
    /// </summary>
    public class XmlRepository : IRepository
    {
        /// <summary>
        /// Passed unchanged to every repository the properties create.
        /// </summary>
        private IPaths _paths;
        /// <summary>
        /// Used only when UserRepository is first read.
        /// </summary>
        private ICryptograpy _cryptography;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlRepository"/> class.
        /// </summary>
        /// <param name="paths">An <see cref="IPaths"/> object containing paths of files.</param>
        public XmlRepository(IPaths paths, ICryptograpy cryptography)
        {
            // No repository is created here; each is built when its property is first read.
            _paths = paths;
            _cryptography = cryptography;
        }

        private IAddressRepository addressRepository;
        public IAddressRepository AddressRepository
        {
            get
            {
                // Null only before the first read; the same instance goes to the sale and purchase
                // repositories, and the purchase repository's Delete edits its document.
                if (addressRepository == null)
                    addressRepository = new XmlAddressRepository(_paths);

                return addressRepository;
            }
        }

        private IBusinessRepository businessRepository;
        public IBusinessRepository BusinessRepository
        {
            get
            {
                if (businessRepository == null)
                    businessRepository = new XmlBusinessRepository(_paths);

                return businessRepository;
            }
        }

        private ICategoryRepository cateogoryRepository;
        public ICategoryRepository CategoryRepository
        {
            get
            {
                if (cateogoryRepository == null)
                    cateogoryRepository = new XmlCategoryRepository(_paths);

                return cateogoryRepository;
            }
        }

        private ICustomerRepository customerRepository;
        public ICustomerRepository CustomerRepository
        {
            get
            {
                if (customerRepository == null)
                    customerRepository = new XmlCustomerRepository(_paths);

                return customerRepository;
            }
        }

        private ICustomFeeRepository customFeeRepository;
        public ICustomFeeRepository CustomFeeRepository
        {
            get
            {
                if (customFeeRepository == null)
                    customFeeRepository = new XmlCustomFeeRepository(_paths);

                return customFeeRepository;
            }
        }

        private IProductRepository productRepository;
        public IProductRepository ProductRepository
        {
            get
            {
                // Reading CategoryRepository here creates it first if needed, so products and the
                // category property share one instance.
                if (productRepository == null)
                    productRepository = new XmlProductRepository(_paths, this.CategoryRepository);

                return productRepository;
            }
        }

        private ITaxRateRepository taxRateRepository;
        public ITaxRateRepository TaxRateRepository
        {
            get
            {
                if (taxRateRepository == null)
                    taxRateRepository = new XmlTaxRateRepository(_paths);

                return taxRateRepository;
            }
        }


        private ISaleDetailRepository saleDetailRepository;
        public ISaleDetailRepository SaleDetailRepository
        {
            get
            {
                // The same instance is handed to the sale repository below.
                if (saleDetailRepository == null)
                    saleDetailRepository = new XmlSaleDetailRepository(_paths);

                return saleDetailRepository;
            }
        }


        private IPaymentMethodRepository paymentMethodRepository;
        public IPaymentMethodRepository PaymentMethodRepository
        {
            get
            {
                if (paymentMethodRepository == null)
                    paymentMethodRepository = new XmlPaymentMethodRepository(_paths);

                return paymentMethodRepository;
            }
        }

        private ISaleRepository saleRepository;
        public ISaleRepository SaleRepository
        {
            get
            {
                // Arguments are evaluated left to right, so the first read of this property
                // creates any missing sale-detail, address and sale-payment repositories before
                // the sale repository itself.
                if (saleRepository == null)
                    saleRepository = new XmlSaleRepository(_paths, this.SaleDetailRepository, this.AddressRepository, this.SalePaymentRepository);

                return saleRepository;
            }
        }

        private ISalesmanRepository salesmanRepository;
        public ISalesmanRepository SalesmanRepository
        {
            get
            {
                if (salesmanRepository == null)
                    salesmanRepository = new XmlSalesmenRepository(_paths);

                return salesmanRepository;
            }
        }


        private ISalePaymentRepository salePaymentRepository;
        public ISalePaymentRepository SalePaymentRepository
        {
            get
            {
                // SalePaymentRepository is backed by XmlPaymentRepository;
                // PurchasePaymentRepository uses a separate class.
                if (salePaymentRepository == null)
                    salePaymentRepository = new XmlPaymentRepository(_paths);

                return salePaymentRepository;
            }
        }


        private ISupplierRepository supplierRepository;
        public ISupplierRepository SupplierRepository
        {
            get
            {
                if (supplierRepository == null)
                    supplierRepository = new XmlSupplierRepository(_paths);

                return supplierRepository;
            }
        }


        private IPurchaseRepository purchaseRepository;
        public IPurchaseRepository PurchaseRepository
        {
            get
            {
                // The detail, address and payment repositories are built or reused first; they are
                // the instances those properties return, so changes Delete makes to their
                // documents are visible to other callers of those properties before anything is
                // saved.
                if (purchaseRepository == null)
                    purchaseRepository = new XmlPurchaseRepository(_paths,
                        this.PurchaseDetailRepository, this.AddressRepository,
                        this.PurchasePaymentRepository);

                return purchaseRepository;
            }
        }


        private IPurchaseDetailRepository purchaseDetailRepository;
        public IPurchaseDetailRepository PurchaseDetailRepository
        {
            get
            {
                // The same instance is handed to the purchase repository above, whose Delete
                // removes matching PurchaseItem elements from its document.
                if (purchaseDetailRepository == null)
                    purchaseDetailRepository = new XmlPurchaseDetailRepository(_paths);

                return purchaseDetailRepository;
            }
        }


        private IPurchasePaymentRepository purchasePayementRepository;
        public IPurchasePaymentRepository PurchasePaymentRepository
        {

            get
            {
                // Cached like the others and passed to the purchase repository, whose Delete
                // removes this repository's matching PurchasePayment elements.
                if (purchasePayementRepository == null)
                    purchasePayementRepository = new XmlPurchasePaymentRepository(_paths);

                return purchasePayementRepository;
            }
        }


        private IUserRepository userRepository;
        public IUserRepository UserRepository
        {
            get
            {
                // The only repository given the cryptography object.
                if (userRepository == null)
                    userRepository = new XmlUserRepository(_paths, _cryptography);

                return userRepository;
            }
        }

        private IExpenseRepository expenseRepository;
        public IExpenseRepository ExpenseRepository
        {
            get
            {
                // Created with the paths object alone and not passed to any other repository here.
                if (expenseRepository == null)
                    expenseRepository = new XmlExpenseRepository(_paths);

                return expenseRepository;
            }
        }
    }
}
