/*
 * Backs the add and edit dialog for one customer record. Values are held in private fields, either
 * filled from an existing CustomerDisplayModel or, for a new record, given a generated number and
 * the customer flag. SaveCommand copies every field onto the display model through its setters and
 * then closes the window. Name is the only required field: its setter records an error, the
 * IDataErrorInfo indexer reports it, and the save command's can-execute check blocks an empty
 * name. Categories are read fresh from the repository, filtered to the customer category type,
 * each time the list is requested.
 */
namespace DrabeNia.Modules.Customers.ViewModel
{
    using DrabeNia.Core;
    using DrabeNia.Data;
    using DrabeNia.Data.Model;
    using DrabeNia.Modules.Customers.Model;
    using DrabeNia.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Add/edit dialog for a customer or supplier. Values are buffered in fields and copied onto
    /// the wrapped CustomerDisplayModel only when Save runs, so cancelling leaves the customer
    /// unchanged.
    /// </summary>
    public class CustomerViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Used twice: once when the number is generated at construction, and again on every read
        /// of Categories.
        /// </summary>
        private IRepository repository;
        /// <summary>
        /// With the one-argument constructor this is a new empty display model that receives values
        /// only when Save runs; callers read the result back through Customer.
        /// </summary>
        private CustomerDisplayModel customer;
        private List<CategoryModel> categories;
        /// <summary>
        /// A null value means no category is chosen; it is copied unchanged into the model's
        /// CategoryId on save.
        /// </summary>
        private int? categoryId;
        private string dialogTitle = Resources.Customer;
        private string name;
        private string taxNumber;
        private string number;
        private string city;
        private string address;
        private string country;
        private string postCode;
        private string phone;
        private string mobile;
        private string www;
        private string email;
        private string person;
        private string state;
        private string deliveryName;
        private string deliveryAddress;
        /// <summary>
        /// Starts as true, so a new record is a customer unless the user clears the flag; the
        /// editing constructor overwrites it with the stored value.
        /// </summary>
        private bool isCustomer = true;
        private bool isSupplier;
        private System.Windows.Input.ICommand saveCommand;

        public CustomerViewModel(IRepository repository)
        {
            this.repository = repository;
            this.customer = new CustomerDisplayModel(new CustomerModel());
            // The new number is one more than the highest customer Id, and DefaultIfEmpty makes an
            // empty collection count as 0. For example, Ids 3, 7 and 12 give 13, and no customers
            // at all give 1. The number comes from the highest Id, not from the record count or
            // from existing Number values.
            number = (repository.CustomerRepository.Collection.Select(s => s.Id).DefaultIfEmpty().Max() + 1).ToString().ConvertToNumber();
        }

        /// <summary>
        /// Chaining to the repository constructor first means a number is generated and then
        /// overwritten by customer.Number, and the empty display model is replaced by the one
        /// passed in. The fields are assigned directly rather than through the properties, so the
        /// Name validation in the setter does not run while loading. An empty loaded name is still
        /// reported by the indexer and still blocks Save.
        /// </summary>
        public CustomerViewModel(CustomerDisplayModel customer, IRepository repository)
            : this(repository)
        {
            this.customer = customer;
            name = customer.Name;
            taxNumber = customer.TaxNumber;
            number = customer.Number;
            person = customer.Person;
            city = customer.City;
            address = customer.Address;
            country = customer.Country;
            postCode = customer.PostCode;
            phone = customer.Phone;
            mobile = customer.Mobile;
            www = customer.WWW;
            email = customer.Email;
            state = customer.State;
            deliveryName = customer.DeliveryName;
            deliveryAddress = customer.DeliveryAddress;
            isCustomer = customer.IsCustomer;
            isSupplier = customer.IsSupplier;
            categoryId = customer.CategoryId;
        }

        #region Properties

        /// <summary>
        /// Starts as Resources.Customer; the setter stores a new title but raises no notification.
        /// </summary>
        public override string DialogTitle
        {
            get
            {
                return dialogTitle;
            }
            set
            {
                dialogTitle = value;
            }
        }

        /// <summary>
        /// Read-only; after Save it holds the edited values, and after a cancel it holds whatever
        /// it held before.
        /// </summary>
        public CustomerDisplayModel Customer
        {
            get
            {
                return customer;
            }
        }

        /// <summary>
        /// Each read runs a new query and builds a new list, so the list reflects the repository at
        /// the moment of reading; the value stored in the field is overwritten on every read.
        /// </summary>
        public List<CategoryModel> Categories
        {
            get
            {
                categories = repository.CategoryRepository.Collection.Where(s => s.TypeId == (int)CategoryType.Customer).ToList();
                return categories;
            }
        }

        /// <summary>
        /// Spelled "CategoryID", unlike the model's "CategoryId", so view bindings must use this
        /// exact name; any value, including null, is accepted without checks.
        /// </summary>
        public int? CategoryID
        {
            get
            {
                return categoryId;
            }
            set
            {
                categoryId = value;
                OnPropertyChanged("CategoryID");
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Validation runs before the value is stored: a null or empty name adds an error
                // entry under "Name", and any other value clears it.
                if (string.IsNullOrEmpty(value))
                    AddError("Name", MessageResources.ThisFieldCanNotBeEmpty);
                else
                    RemoveError("Name");
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public string TaxNumber
        {
            get
            {
                return taxNumber;
            }
            set
            {
                taxNumber = value;
                OnPropertyChanged("TaxNumber");
            }
        }

        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                OnPropertyChanged("Number");
            }
        }

        public string City
        {
            get
            {
                return city;
            }
            set
            {
                city = value;
                OnPropertyChanged("City");
            }
        }

        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
                OnPropertyChanged("Address");
            }
        }

        public string Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
                OnPropertyChanged("Country");
            }
        }

        public string PostCode
        {
            get
            {
                return postCode;
            }
            set
            {
                postCode = value;
                OnPropertyChanged("PostCode");
            }
        }

        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
                OnPropertyChanged("Phone");
            }
        }

        public string Mobile
        {
            get
            {
                return mobile;
            }
            set
            {
                mobile = value;
                OnPropertyChanged("Mobile");
            }
        }

        public string WWW
        {
            get
            {
                return www;
            }
            set
            {
                www = value;
                OnPropertyChanged("WWW");
            }
        }

        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                OnPropertyChanged("Email");
            }
        }

        public string Person
        {
            get
            {
                return person;
            }
            set
            {
                person = value;
                OnPropertyChanged("Person");
            }
        }

        public string State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                OnPropertyChanged("State");
            }
        }

        public string DeliveryName
        {
            get
            {
                return deliveryName;
            }
            set
            {
                deliveryName = value;
                OnPropertyChanged("DeliveryName");
            }
        }

        public string DeliveryAddress
        {
            get
            {
                return deliveryAddress;
            }
            set
            {
                deliveryAddress = value;
                OnPropertyChanged("DeliveryAddress");
            }
        }

        public bool IsCustomer
        {
            get
            {
                return isCustomer;
            }
            set
            {
                isCustomer = value;
                OnPropertyChanged("IsCustomer");
            }
        }

        public bool IsSupplier
        {
            get
            {
                return isSupplier;
            }
            set
            {
                isSupplier = value;
                OnPropertyChanged("IsSupplier");
            }
        }

        /// <summary>
        /// Created on first read and cached; the setter lets a caller replace it with another
        /// command.
        /// </summary>
        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                    saveCommand = new RelayCommand(param =>
                        {
                            // Each assignment goes through a CustomerDisplayModel setter, which
                            // writes straight into the underlying CustomerModel.
                            Customer.Name = name;
                            customer.TaxNumber = taxNumber;
                            customer.Number = number;
                            customer.Person = person;
                            customer.City = city;
                            customer.Address = address;
                            customer.Country = country;
                            customer.PostCode = postCode;
                            customer.Phone = phone;
                            customer.Mobile = mobile;
                            customer.WWW = www;
                            customer.Email = email;
                            customer.State = state;
                            customer.DeliveryName = deliveryName;
                            customer.DeliveryAddress = deliveryAddress;
                            // These read the IsCustomer and IsSupplier properties, which return
                            // the same fields as the other buffered values.
                            customer.IsCustomer = IsCustomer;
                            customer.IsSupplier = IsSupplier;
                            // Only the Id is copied: the display model's CategoryName keeps its
                            // old text until something sets it.
                            customer.CategoryId = categoryId;
                            // The window is closed only after every value has been written, so the
                            // display model is fully updated by the time the dialog returns.
                            CurrentWindowService.CloseWindow();
                        },
                        param => !string.IsNullOrEmpty(name));
                return saveCommand;
            }
            set
            {
                saveCommand = value;
            }
        }

        /// <summary>
        /// Always null, so no error is reported for the object as a whole, only for single columns.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Only the "Name" column can return a message, and it is a literal string rather than the
        /// resource message used by the Name setter. An empty string means no error for that
        /// column.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name" && string.IsNullOrEmpty(name))
                    return "This field can not be empty.";
                return String.Empty;
            }
        }

        #endregion

    }
}
