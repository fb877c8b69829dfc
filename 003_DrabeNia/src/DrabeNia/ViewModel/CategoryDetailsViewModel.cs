namespace DrabeNia.ViewModel
{
    using DrabeNia.Core;
    using DrabeNia.Domain.Entities;
    using DrabeNia.Properties;
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Creates a new category or edits an existing one. Edits stay in fields until Save copies them
    /// onto the Category.
    /// </summary>
    public class CategoryDetailsViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        private Category category;
        private string name;
        private string shortName;
        private bool isCustomer;
        private bool isProduct;
        private ICommand saveCommand;

        public CategoryDetailsViewModel()
        {
            category = new Category();
            // A new category defaults to the product type. The edit constructor instead sets the
            // backing fields directly, so no change notifications are raised there.
            IsProduct = true;
        }

        public CategoryDetailsViewModel(Category category)
        {
            this.category = category;
            name = category.Name;
            shortName = category.ShortName;
            if (category.Type == CategoryType.Product)
                isProduct = true;
            else
                isCustomer = true;
        }

        #region Properties

        public Category Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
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
                isCustomer = true;
                isProduct = false;
                OnPropertyChanged("IsCustomer");
                OnPropertyChanged("IsProduct");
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
                isProduct = true;
                isCustomer = false;
                OnPropertyChanged("IsProduct");
                OnPropertyChanged("IsCustomer");
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                    saveCommand = new RelayCommand(param =>
                        {
                            // The bound Category is only changed here. Closing the window any
                            // other way leaves it untouched.
                            category.Name = name;
                            category.ShortName = shortName;
                            // The type is stored as an ID: 1 for product, 2 for customer.
                            category.TypeID = IsProduct == true ? 1 : 2;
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
                return Resources.Category;
            }
            set
            {
            }
        }

        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                // Only Name is validated. Every other column reports no error.
                if (columnName == "Name" && String.IsNullOrEmpty(name))
                    return "This field can not be empty.";
                return String.Empty;
            }
        }
        #endregion
    }
}
