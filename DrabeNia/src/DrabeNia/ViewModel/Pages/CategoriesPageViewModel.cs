using System;
using System.Windows.Data;
using System.Windows.Input;

using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Properties;
using DrabeNia.Shared;

namespace DrabeNia.ViewModel.Pages
{
    /// <summary>
    /// <c>CategoriesPageViewModel</c> class represents view-model for categories page.
    /// </summary>
    public class CategoriesPageViewModel : BaseDialogViewModel
    {
        #region fields

        private IRepository repository;
        private IMessageService messageService;
        private IDialogService dialogService;
        private IViewModelLocator locator;
        private System.Collections.ObjectModel.ObservableCollection<Category> categories;
        private Category selectedCategory;
        private bool showProducts = true;
        private bool showCustomers = true;

        #endregion fields

        /// <summary>
        /// Name of tab.
        /// </summary>
        public string Name { get; set; } = Resources.Categories;

        public CategoriesPageViewModel(IRepository repository, IMessageService messageService, IDialogService dialogService, IViewModelLocator locator)
        {
            this.repository = repository;
            this.messageService = messageService;
            this.dialogService = dialogService;
            this.locator = locator;

            // The page works on a copy of the repository collection, so adds and removes below
            // must update both the repository and this list.
            categories = repository.Categories.Collection.ToObservableCollection();
            // The filter is attached once to the default collection view; the show flags are read
            // inside the predicate each time the view is refreshed.
            Filter();
        }

        #region properties
        /// <summary>
        /// Gets or sets the categories.
        /// </summary>
        /// <value>
        /// The categories.
        /// </value>
        public System.Collections.ObjectModel.ObservableCollection<Category> Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                OnPropertyChanged("Categories");
            }
        }
        /// <summary>
        /// Gets or sets the selected category.
        /// </summary>
        /// <value>
        /// The selected category.
        /// </value>
        public Category SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                selectedCategory = value;
                OnPropertyChanged("SelectedCategory");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show products].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show products]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowProducts
        {
            get { return showProducts; }
            set
            {
                showProducts = value;
                // Reassigning the filter makes the view re-evaluate every category; no property
                // change is raised for the flag itself.
                Filter();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show customers].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show customers]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowCustomers
        {
            get { return showCustomers; }
            set
            {
                showCustomers = value;
                Filter();
            }
        }

        #endregion properties

        #region commands

        private ICommand newCategoryCommand;

        /// <summary>
        /// Gets the new category command.
        /// </summary>
        /// <value>
        /// The new category command.
        /// </value>
        public ICommand NewCategoryCommand
        {
            get
            {
                if (newCategoryCommand == null)
                {
                    newCategoryCommand = new RelayCommand(AddMethod);
                }
                return newCategoryCommand;
            }
        }

        private ICommand editCategoryCommand;

        /// <summary>
        /// Gets the edit category command.
        /// </summary>
        /// <value>
        /// The edit category command.
        /// </value>
        public ICommand EditCategoryCommand
        {
            get
            {
                // A new command is built on every read, unlike the cached commands, so bindings
                // that re-read it get a fresh instance each time.
                editCategoryCommand = new RelayCommand(obj => EditMethod(),
                    obj => SelectedCategory != null);
                return editCategoryCommand;
            }
        }

        private ICommand deleteCommand;

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        /// <value>
        /// The delete command.
        /// </value>
        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand(obj =>
                    {
                        if (messageService.ShowQuestionMessage(
                            Properties.MessageResources.Are_you_sure_you_want_to_delete_this_Category))
                        {
                            // The repository is saved before the local list changes; the command
                            // has no can-execute check, so it runs even with no selection.
                            repository.Categories.Remove(selectedCategory, isSaveChanges: true);
                            Categories.Remove(selectedCategory);
                        }
                    });
                }
                return deleteCommand;
            }
        }
        #endregion commands

        #region methods

        private void AddMethod(object arg)
        {
            CategoryDetailsViewModel dialog = locator.Get<CategoryDetailsViewModel>();
            if (dialogService.ShowDialog(dialog, System.Windows.ResizeMode.NoResize) == true)
            {
                // The category is saved first and then added to the page list, so the grid shows
                // only items that reached the repository.
                repository.Categories.Add(dialog.Category, isSaveChanges: true);
                Categories.Add(dialog.Category);
            }
        }

        private void EditMethod()
        {
            CategoryDetailsViewModel dialog = locator.Get<CategoryDetailsViewModel>("category", obj: selectedCategory);
            if (dialogService.ShowDialog(dialog, System.Windows.ResizeMode.NoResize) == true)
            {
                repository.Categories.Update(dialog.Category, isSaveChanges: true);
                // Refresh list grid to resort after update of item.
                CollectionViewSource.GetDefaultView(Categories).Refresh();
            }
        }

        private void Filter()
        {
            // The delegate treats each item as a Category; a non-category item makes the cast null
            // and the Type check throws.
            CollectionViewSource.GetDefaultView(Categories).Filter =
               new Predicate<object>(e =>
               {
                   bool? result = true;
                   Category category = e as Category;

                   // Is this category product type.
                   if (ShowProducts && category.Type == CategoryType.Product)
                   {
                       result = true;
                   }
                   else
                   {
                       result = false;
                   }
                   // Is this category customer type.
                   if (ShowCustomers && category.Type == CategoryType.Customer)
                   {
                       return true;
                   }
                   return result.Value;
               });
        }

        #endregion methods
    }
}
