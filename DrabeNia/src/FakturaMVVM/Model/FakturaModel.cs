/*
 * Gives the rest of the program static access to one instance of each XML store and of Query. Each
 * property creates its instance on first read and returns that same instance afterwards. Because
 * of this, document lookups such as contractor names and payment sums all see the same in-memory
 * data. Nothing is created until it is first asked for.
 */
using FakturaMVVM.Model.DataXML;

namespace FakturaMVVM.Model
{
    public class FakturaModel
    {
        private static AddressesXML addresses;
        /// <summary>
        /// The null check makes creation lazy. A store's file is opened only when some code first
        /// uses that store.
        /// </summary>
        public static AddressesXML Addresses
        {
            get
            {
                if (addresses == null)
                    addresses = new AddressesXML();

                return addresses;
            }
        }

        private static CategoriesXML categories;
        public static CategoriesXML Categories
        {
            get
            {
                if (categories == null)
                    categories = new CategoriesXML();

                return categories;
            }
        }

        private static CompaniesXML companies;
        public static CompaniesXML Companies
        {
            get
            {
                if (companies == null)
                    companies = new CompaniesXML();

                return companies;
            }
        }

        private static ContractorsXML contractors;
        public static ContractorsXML Contractors
        {
            get
            {
                if (contractors == null)
                    contractors = new ContractorsXML();

                return contractors;
            }
        }

        private static DocumentsXML documents;
        /// <summary>
        /// Document's computed properties reach Contractors, Payments, PaymentMethods, Salesperson
        /// and Query through these properties, so reading them can create those stores.
        /// </summary>
        public static DocumentsXML Documents
        {
            get
            {
                if (documents == null)
                    documents = new DocumentsXML();

                return documents;
            }
        }

        private static DocumentItemsXML documentItems;
        public static DocumentItemsXML DocumentItems
        {
            get
            {
                if (documentItems == null)
                    documentItems = new DocumentItemsXML();

                return documentItems;
            }
        }

        private static PaymentsXML payments;
        /// <summary>
        /// Document.Payments sums amounts from this store's collection.
        /// </summary>
        public static PaymentsXML Payments
        {
            get
            {
                if (payments == null)
                    payments = new PaymentsXML();

                return payments;
            }
        }

        private static ProductsXML products;
        public static ProductsXML Products
        {
            get
            {
                if (products == null)
                    products = new ProductsXML();

                return products;
            }
        }

        private static SalespersonXML salesperson;
        public static SalespersonXML Salesperson
        {
            get
            {
                if (salesperson == null)
                    salesperson = new SalespersonXML();

                return salesperson;
            }
        }

        private static SuppliersXML suppliers;
        /// <summary>
        /// SuppliersXML keeps its document and ID counter in static fields. Its file is loaded on
        /// the first touch of the class, even before this instance exists.
        /// </summary>
        public static SuppliersXML Suppliers
        {
            get
            {
                if (suppliers == null)
                    suppliers = new SuppliersXML();

                return suppliers;
            }
        }

        private static TaxRatesXML taxRates;
        public static TaxRatesXML TaxRates
        {
            get
            {
                if (taxRates == null)
                    taxRates = new TaxRatesXML();

                return taxRates;
            }
        }

        private static PaymentMethods paymentMethods;
        /// <summary>
        /// Unlike the others, this store type has no XML suffix, but it is created and reused in
        /// the same way.
        /// </summary>
        public static PaymentMethods PaymentMethods
        {
            get
            {
                if (paymentMethods == null)
                    paymentMethods = new PaymentMethods();

                return paymentMethods;
            }
        }

        private static Query query;
        /// <summary>
        /// Document.Items reads its lines through this shared Query instance.
        /// </summary>
        public static Query Query
        {
            get
            {
                if (query == null)
                    query = new Query();

                return query;
            }
        }
    }
}
