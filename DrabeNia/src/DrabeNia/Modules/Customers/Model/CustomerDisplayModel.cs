/*
 * Exposes each field of a wrapped CustomerModel as a bindable property: getters read from the
 * model, and setters store into it and then raise a change notification under the property's own
 * name through the base's OnPropertyChanged. The only value held in this object rather than in the
 * model is CategoryName, which changes only through its own setter. AddressFirstLine is derived
 * from Address and has no setter. IsCustomer and IsSupplier are separate flags, so a record can be
 * both or neither.
 */
namespace DrabeNia.Modules.Customers.Model
{
    using DrabeNia.Core;
    using DrabeNia.Data.Model;
    using System.IO;

    /// <summary>
    /// Wraps a CustomerModel for binding. Setters write straight into the model, and the category
    /// name is set by the mapper.
    /// </summary>
    public class CustomerDisplayModel : BaseViewModel
    {
        /// <summary>
        /// Every property except CategoryName reads and writes through this instance, so it must
        /// not be null; the parameterless constructor supplies a fresh one.
        /// </summary>
        private CustomerModel customer;
        /// <summary>
        /// Changed only by the CategoryName setter; changing CategoryId leaves it as it is.
        /// </summary>
        private string categoryName;

        /// <summary>
        /// Chaining to the model constructor with a new empty CustomerModel means the customer
        /// field is set from the start, so a display model made this way can be bound and edited at
        /// once.
        /// </summary>
        public CustomerDisplayModel()
            : this(new CustomerModel())
        {
        }

        public CustomerDisplayModel(CustomerModel customer)
        {
            this.customer = customer;
        }

        #region Properties

        /// <summary>
        /// Replacing the wrapped model raises no notification for this or any wrapped property, so
        /// bound views show the new model's values only after they are told to refresh in some
        /// other way.
        /// </summary>
        public CustomerModel Customer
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

        public int Id
        {
            get
            {
                return customer.Id;
            }
            // The Id setter raises no change notification, unlike the other setters.
            set
            {
                customer.Id = value;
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
        /// StringReader.ReadLine returns the text up to the first "\r", "\n" or "\r\n". For
        /// example, an Address of "Main St 5\r\nFlat 2" gives "Main St 5", and a null or empty
        /// Address gives null. The Address setter raises no notification under this name, so a
        /// binding to AddressFirstLine is not refreshed when Address changes.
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
                return customer.DeliveryName;
            }
            set
            {
                customer.DeliveryName = value;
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

        /// <summary>
        /// Independent of IsCustomer; setting one leaves the other unchanged.
        /// </summary>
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

        /// <summary>
        /// The notification goes out under "CategoryName", not "CategoryId". A bound CategoryName
        /// is re-read, but it returns the stored name, which this setter does not change, so
        /// CategoryName must be set as well for the shown name to follow the new Id.
        /// </summary>
        public int? CategoryId
        {
            get
            {
                return customer.CategoryId;
            }
            set
            {
                customer.CategoryId = value;
                OnPropertyChanged("CategoryName");
            }
        }

        public string CategoryName
        {
            get
            {
                // The mapper sets the name from the category repository; an Id that is null or
                // not found gives an empty string.
                return categoryName;
            }
            set
            {
                categoryName = value;
                OnPropertyChanged("CategoryName");
            }
        }

        #endregion

        /// <summary>
        /// Controls that display the object through ToString show the customer name, and they show
        /// nothing when Name is null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
