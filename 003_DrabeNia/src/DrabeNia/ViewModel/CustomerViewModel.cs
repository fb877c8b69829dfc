namespace DrabeNia.ViewModel
{
    using DrabeNia.Core;
    using DrabeNia.Domain.Abstract;
    using DrabeNia.Domain.Entities;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Wraps a Customer entity for binding. Setters write straight into the entity, and the
    /// repository is used only to look up the category name.
    /// </summary>
    public class CustomerViewModel : BaseViewModel
    {
        private IRepository repository;
        private Customer customer;

        public CustomerViewModel(Customer customer, IRepository repository)
        {
            this.customer = customer;
            this.repository = repository;
        }

        #region Properties

        public Customer Customer
        {
            get
            {
                return customer;
            }
            set
            {
                customer = value;
            }
        }

        public int ID
        {
            get
            {
                return customer.ID;
            }
            // The ID setter raises no change notification, unlike the other setters.
            set
            {
                customer.ID = value;
            }
        }

        public string Name
        {
            get
            {
                return customer.Name;
            }
            set
            {
                customer.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public string TaxNumber
        {
            get
            {
                return customer.TaxNumber;
            }
            set
            {
                customer.TaxNumber = value;
                OnPropertyChanged("TaxNumber");
            }
        }

        public string Number
        {
            get
            {
                return customer.Number;
            }
            set
            {
                customer.Number = value;
                OnPropertyChanged("Number");
            }
        }

        public string City
        {
            get
            {
                return customer.City;
            }
            set
            {
                customer.City = value;
                OnPropertyChanged("City");
            }
        }

        public string Address
        {
            get
            {
                return customer.Address;
            }
            set
            {
                customer.Address = value;
                OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// Returns only the text before the first line break of a multi-line address. For "Main St
        /// 1\nSuite 2" it gives "Main St 1". It returns null when the address is empty.
        /// </summary>
        public string AddressFirstLine
        {
            get
            {
                if (string.IsNullOrEmpty(Address) == false)
                {
                    StringReader stringReader = new StringReader(Address);
                    return stringReader.ReadLine();
                }
                return null;
            }
        }

        public string PostCode
        {
            get
            {
                return customer.PostCode;
            }
            set
            {
                customer.PostCode = value;
                OnPropertyChanged("PostCode");
            }
        }

        public string Country
        {
            get
            {
                return customer.Country;
            }
            set
            {
                customer.Country = value;
                OnPropertyChanged("Country");
            }
        }

        public string Phone
        {
            get
            {
                return customer.Phone;
            }
            set
            {
                customer.Phone = value;
                OnPropertyChanged("Phone");
            }
        }

        public string Mobile
        {
            get
            {
                return customer.Mobile;
            }
            set
            {
                customer.Mobile = value;
                OnPropertyChanged("Mobile");
            }
        }

        public string WWW
        {
            get
            {
                return customer.WWW;
            }
            set
            {
                customer.WWW = value;
                OnPropertyChanged("WWW");
            }
        }

        public string Email
        {
            get
            {
                return customer.Email;
            }
            set
            {
                customer.Email = value;
                OnPropertyChanged("Email");
            }
        }

        public string Person
        {
            get
            {
                return customer.Person;
            }
            set
            {
                customer.Person = value;
                OnPropertyChanged("Person");
            }
        }

        public string State
        {
            get
            {
                return customer.State;
            }
            set
            {
                customer.State = value;
                OnPropertyChanged("State");
            }
        }

        public string DeliveryName
        {
            get
            {
                // DeliveryName reads and writes the entity's DeliveryAddress, so in this wrapper
                // the two properties share one value.
                return customer.DeliveryAddress;
            }
            set
            {
                customer.DeliveryAddress = value;
                OnPropertyChanged("DeliveryName");
            }
        }

        public string DeliveryAddress
        {
            get
            {
                return customer.DeliveryAddress;
            }
            set
            {
                customer.DeliveryAddress = value;
                OnPropertyChanged("DeliveryAddress");
            }
        }

        public bool IsSupplier
        {
            get
            {
                return customer.IsSupplier;
            }
            set
            {
                customer.IsSupplier = value;
                OnPropertyChanged("IsSupplier");
            }
        }

        public bool IsCustomer
        {
            get
            {
                return customer.IsCustomer;
            }
            set
            {
                customer.IsCustomer = value;
                OnPropertyChanged("IsCustomer");
            }
        }

        public int? CategoryID
        {
            get
            {
                return customer.CategoryID;
            }
            set
            {
                customer.CategoryID = value;
                // Only CategoryName is notified, because it is derived from this ID, and bound
                // views show the name.
                OnPropertyChanged("CategoryName");
            }
        }

        public string CategoryName
        {
            get
            {
                // The category is looked up in the repository on every read. An ID that is null or
                // not found gives an empty string.
                var category = repository.Categories.Collection.Where(s => s.ID == CategoryID).FirstOrDefault();
                if (category == null)
                    return "";
                else
                    return category.Name;
            }
        }

        #endregion

        public override string ToString()
        {
            // Returns the name, so the record can appear directly in lists and combo boxes.
            return Name;
        }
    }
}
