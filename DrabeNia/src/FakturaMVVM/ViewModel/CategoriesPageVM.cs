/*
 * Drives the categories page by loading every category from the model into an observable list. Its
 * new, edit and delete commands change the model store and this list together. New and edit open a
 * modal CategoryView bound to a CategoryDetailViewModel and apply the result only when that view
 * model's DialogResult flag is true. After each change, the default collection view of Categories
 * is refreshed so that bound lists show the new state.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using FakturaMVVM.Views;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace FakturaMVVM.ViewModel
{
    public class CategoriesPageVM : BaseViewModel
    {
        /// <summary>
        /// The page title, taken from the resource strings.
        /// </summary>
        public string Name { get; set; } = Properties.Resources.Categories;
        #region Fields

        private ICommand c_newCommand;
        private ICommand c_editCommand;
        private ICommand c_deleteCommand;
        private ObservableCollection<Category> m_categories;
        private Category m_CurrentCateogory;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The constructor replaces this collection, and the commands then add to and remove from
        /// that same instance.
        /// </summary>
        public ObservableCollection<Category> Categories
        {
            get { return m_categories; }
            set { m_categories = value;
                OnPropertyChanged("Categories");
            }
        }

        public Category CurrentCategory
        {
            get { return m_CurrentCateogory; }
            set {
                m_CurrentCateogory = value;
                OnPropertyChanged("CurrentCategory");
            }
        }


        #region Commands

        public ICommand NewCategoryCommand
        {
            get
            {
                if (c_newCommand == null)
                {
                    // The argument, cast with as, becomes the dialog's owner, so an argument that
                    // is not a Window leaves the owner null.
                    c_newCommand = new RelayCommand((arg)=>
                    {
                        CategoryDetailViewModel viewModel = new CategoryDetailViewModel();
                        CategoryView view = new CategoryView();
                        view.DataContext = viewModel;
                        view.Owner = arg as Window;

                        view.ShowDialog();
                        // This DialogResult is the view model's own flag, which only its save
                        // command sets. Closing the dialog any other way leaves the flag false,
                        // and nothing is added.
                        if (viewModel.DialogResult)
                        {
                            // The model store is updated first and then the page list, and both
                            // receive the same Category instance.
                            FakturaModel.Categories.Add(viewModel.Category, true);
                            Categories.Add(viewModel.Category);
                            CollectionViewSource.GetDefaultView(Categories).Refresh();
                        }
                    });
                }
                return c_newCommand;
            }
        }

        public ICommand EditCategoryCommand
        {
            get
            {
                    // The dialog edits CurrentCategory itself rather than a copy, so typed changes
                    // show in the list at once. CategoryDetailViewModel has a closed command that
                    // reloads the stored name fields when the dialog closes unsaved.
                    c_editCommand = new RelayCommand((arg)=>
                    {
                        CategoryDetailViewModel viewModel = new CategoryDetailViewModel(CurrentCategory);
                        CategoryView view = new CategoryView();
                        view.DataContext = viewModel;
                        view.Owner = Application.Current.MainWindow;

                        view.ShowDialog();
                        if (viewModel.DialogResult)
                        {
                            FakturaModel.Categories.Update(viewModel.Category, true);
                            CollectionViewSource.GetDefaultView(Categories).Refresh();
                        }
                    }, (arg) =>
                    {
                        // Edit is available only while a category is selected.
                        return CurrentCategory != null;
                    });
                return c_editCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (c_deleteCommand == null)
                {
                    c_deleteCommand = new RelayCommand ((param) =>
                    {
                        // The category to delete comes from the command parameter, not from
                        // CurrentCategory, and the model store is updated before the page list.
                        if (Messages.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_delete_this_Category))
                        {
                            var category = param as Category;
                            FakturaModel.Categories.Remove(category, true);
                            Categories.Remove(category);
                            CollectionViewSource.GetDefaultView(Categories).Refresh();
                        }
                    });
                }
                return c_deleteCommand;
            }
        }

        #endregion Commands

        #endregion Properties

        #region Constructor

        public CategoriesPageVM()
        {
            // In the designer no model is loaded, and Categories stays null.
            if (!IsInDesignMode)
            {
                Categories = FakturaModel.Categories.Collection.ToObservableCollection();
            }
        }

        #endregion Constructor
    }
}
