/*
 * Edits one category in a dialog. Assigning Category copies its name, short name and type into
 * private fields. The three type flags switch each other off, so turning one on clears the other
 * two. SaveCommand copies the fields back onto the same Category object and closes the window, and
 * it is enabled only while Name is non-empty. The indexer gives the same empty-name rule to bound
 * validation.
 */
namespace DrabeNia.Modules.Categories.ViewModel
{
    using DrabeNia.Core;
    using DrabeNia.Data;
    using DrabeNia.Data.Model;
    using DrabeNia.Properties;
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Creates a new category or edits an existing one. Edits stay in fields until Save copies them
    /// onto the Category.
    /// </summary>
    public class CategoryViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        private CategoryModel category;
        private string name;
        private string shortName;
        private bool isCustomer;
        private bool isProduct;
        private bool isExpense;
        private ICommand saveCommand;

        public CategoryViewModel()
        {
            category = new CategoryModel();
            // A new category defaults to the product type. Setting Category for an edit instead
            // sets the backing fields directly, so no change notifications are raised there.
            IsProduct = true;
        }

        #region Properties

        public CategoryModel Category
        {
            get
            {
                return category;
            }
            set
            {
                // The value must not be null, because its members are read straight away.
                category = value;
                name = category.Name;
                shortName = category.ShortName;
                // A TypeId that matches none of the three types leaves all flags false, and Save
                // then stores it as a customer.
                isProduct = category.TypeId == (int)CategoryType.Product;
                isCustomer = category.TypeId == (int)CategoryType.Customer;
                isExpense = category.TypeId == (int)CategoryType.Expense;
                // Only "Category" is raised, so the dialog must read the other properties after
                // this assignment, for example when the window opens.
                OnPropertyChanged("Category");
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
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public string ShortName
        {
            get
            {
                return shortName;
            }
            set
            {
                shortName = value;
                OnPropertyChanged("ShortName");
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
                // With value true, the &= clears the other flags. With false they keep their
                // state. For example, if isProduct is true, setting IsCustomer = false leaves
                // isProduct true, but IsCustomer = true makes it false.
                isProduct &= !value;
                isExpense &= !value;
                OnPropertyChanged("IsCustomer");
                OnPropertyChanged("IsProduct");
                OnPropertyChanged("IsExpense");
            }
        }

        public bool IsProduct
        {
            get
            {
                return isProduct;
            }
            set
            {
                isProduct = value;
                isCustomer &= !value;
                isExpense &= !value;
                OnPropertyChanged("IsProduct");
                OnPropertyChanged("IsCustomer");
                OnPropertyChanged("IsExpense");
            }
        }

        public bool IsExpense
        {
            get
            {
                return isExpense;
            }
            set
            {
                isExpense = value;
                isProduct &= !value;
                isCustomer &= !value;
                OnPropertyChanged("IsExpense");
                OnPropertyChanged("IsProduct");
                OnPropertyChanged("IsCustomer");
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // The command is built on first read and reused after that. Its CanExecute checks
                // Name, so Save is disabled while the name is empty.
                if (saveCommand == null)
                    saveCommand = new RelayCommand(param =>
                        {
                            // The bound Category is only changed here. Closing the window any
                            // other way leaves it untouched.
                            category.Name = name;
                            // The product test comes first, then expense, and customer is the
                            // fallback, so all flags false stores Customer.
                            category.ShortName = shortName;
                            // The type is stored as an ID: 1 for product, 2 for customer, 3 for expense.
                            category.TypeId = (int)(IsProduct == true ? CategoryType.Product : IsExpense ? CategoryType.Expense : CategoryType.Customer);
                            // Closing comes last, after the Category object has been updated, so
                            // the caller can read the saved values once the dialog returns.
                            CurrentWindowService.CloseWindow();
                        },
                        param => !String.IsNullOrEmpty(Name));
                return saveCommand;
            }
        }

        public override string DialogTitle
        {
            get
            {
                // The title always comes from resources, and the empty setter discards any
                // assigned value.
                return Resources.Category;
            }
            set
            {
            }
        }

        public string Error
        {
            // Null means there is no error for the whole object. Field errors come only from the
            // indexer below.
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                // Only Name is validated. Every other column reports no error.
                if (columnName == "Name" && String.IsNullOrEmpty(name))
                    return "This field can not be empty.";
                // An empty string marks the column as valid.
                return String.Empty;
            }
        }
        #endregion
    }
}
