/*
 * Wraps one Category for the add/edit dialog and writes Name and ShortName straight into the
 * wrapped object. An empty Name is recorded as a validation error and disables saving. The save
 * command only sets DialogResult and closes the window. On a close without saving, a category with
 * a non-zero ID has its name fields reloaded from the model, which undoes edits made in place.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace FakturaMVVM.ViewModel
{
    public class CategoryDetailViewModel : BaseNotifyErrorViewModel
    {
        #region Fields

        private Category m_Category;


        #endregion Fields

        #region Properties

        public Category Category
        {
            get { return m_Category; }
            set { m_Category = value;
            OnPropertyChanged("Category");
            }
        }

        /// <summary>
        /// Only the save command sets this to true; it tells the opener whether the dialog was
        /// saved.
        /// </summary>
        public bool DialogResult { get; set; }

        public string Name
        {
            // Name and ShortName have no backing fields and read the wrapped Category, so Category
            // must be set before either is used.
            get { return Category.Name; }
            set {
                // The error is added or cleared on every set before the value is stored, so an
                // empty value is still written but the field is flagged.
                if (string.IsNullOrEmpty(value))
                {
                    AddError("Name", MessageResources.ThisFieldCanNotBeEmpty);
                }
                else
                {
                    RemoveError("Name");
                }
                
                Category.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public string ShortName
        {
            get{return Category.ShortName; }
            set
            {
                Category.ShortName = value;
                OnPropertyChanged("ShortName");
            }
        }
        #endregion Properties

        #region Commands

        ICommand m_ClosedCommand;

        public ICommand ClosedCommand
        {
            get {
                if (m_ClosedCommand == null)
                {
                    m_ClosedCommand = new RelayCommand((arg) =>
                    {
                        // This runs only when the dialog was not saved and the ID is not 0, so
                        // only edits to existing categories are rolled back, from the first row
                        // the model's Load returns for that ID.
                        if (!DialogResult && Category.ID != 0)
                        {
                            var category = FakturaModel.Categories.Load(Category.ID).FirstOrDefault();
                            Category.Name = category.Name;
                            Category.ShortName = category.ShortName;
                        }
                    });
                }
                return m_ClosedCommand; 
            }
        }

        ICommand m_Save;

        public ICommand SaveCommand
        {
            get {
                if (m_Save == null)
                {
                    m_Save = new RelayCommand((arg) =>
                    {
                        DialogResult = true;
                        (arg as Window).Close();
                    }, (arg) =>
                    {
                        // Save is disabled while Name is null or empty.
                        return !string.IsNullOrEmpty(Name);
                    });
                }
                return m_Save;
               
            }
        }

        #endregion Commands


        #region Constructors

        public CategoryDetailViewModel()
        {
            Category = new Category();
            // Setting Name through its property records the empty-name error at once, so a new
            // category starts out invalid.
            Name = string.Empty;
        }


        public CategoryDetailViewModel(Category category)
        {
            // The given instance is edited directly rather than copied, so edits reach the
            // caller's object immediately.
            this.Category = category;
        }

        #endregion Constructors
    }
}
