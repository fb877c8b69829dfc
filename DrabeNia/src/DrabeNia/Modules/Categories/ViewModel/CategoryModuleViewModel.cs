/*
 * Shows stored categories as an observable, filterable list and lets the user create, edit and
 * delete them through dialogs. The constructor maps the repository's categories into display
 * models once. After that, each command writes to the repository, saves, and then updates the
 * in-memory list itself rather than reloading it. The three Show flags feed a predicate on the
 * list's default WPF collection view, so toggling one hides or shows items without changing the
 * underlying collection. SelectedCategory is the shared state that the edit and delete commands
 * act on.
 */
using DrabeNia.Abstract;
using AutoMapper;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Categories.Model;
using DrabeNia.Properties;
using DrabeNia.Services;
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;
using MessageResources = DrabeNia.Properties.MessageResources;

namespace DrabeNia.Modules.Categories.ViewModel
{
    public class CategoryModuleViewModel : BaseDialogViewModel
    {
        private IRepository _repository;
        private IMessageService _messageService;
        private IDialogService _dialogService;
        private IViewModelLocator _locator;
        private IMapper _mapper;
        private ObservableCollection<CategoryDisplayModel> categories;
        private CategoryDisplayModel selectedCategory;
        private ICommand newCategoryCommand;
        private ICommand editCategoryCommand;
        private ICommand deleteCommand;

        public string Name { get; set; } = Resources.Categories;

        public CategoryModuleViewModel(IRepository repository, IMessageService messageService, IDialogService dialogService, IViewModelLocator locator, IMapper mapper)
        {
            _repository = repository;
            _messageService = messageService;
            _dialogService = dialogService;
            _locator = locator;
            _mapper = mapper;

            // The list is built only here; the commands below keep it in step with the repository
            // by hand.
            categories = _mapper.Map<ObservableCollection<CategoryDisplayModel>>(_repository.CategoryRepository.Collection);

            // Installs the type filter on the default view, so it must run after categories has
            // been assigned.
            Filter();
        }

        public ObservableCollection<CategoryDisplayModel> Categories
        {
            get
            {
                return categories;
            }
        }

        public CategoryDisplayModel SelectedCategory
        {
            get
            {
                return selectedCategory;
            }
            set
            {
                selectedCategory = value;
                OnPropertyChanged("SelectedCategory");
            }
        }

        private bool showProducts = true;
        public bool ShowProducts
        {
            get
            {
                return showProducts;
            }

            // Reassigning the view's Filter makes WPF re-evaluate every item, so the new flag
            // takes effect at once.
            set
            {
                showProducts = value;
                Filter();
            }
        }

        private bool showCustomers = true;
        public bool ShowCustomers
        {
            get
            {
                return showCustomers;
            }

            set
            {
                showCustomers = value;
                Filter();
            }
        }

        private bool showExpenses = true;
        public bool ShowExpenses
        {
            get
            {
                return showExpenses;
            }

            set
            {
                showExpenses = value;
                Filter();
            }
        }

        public ICommand NewCategoryCommand
        {
            get
            {
                if (newCategoryCommand == null)
                {
                    // Created lazily on first read and then reused.
                    newCategoryCommand = new RelayCommand(arg =>
                    {
                        var category = _locator.Get<CategoryViewModel>();

                        // Only a confirmed dialog persists anything: the new model is saved first,
                        // then mapped to a display model, inserted at index 0 and selected.
                        if (_dialogService.ShowDialog(category, arg).Value)
                        {
                            _repository.CategoryRepository.Add(category.Category);
                            _repository.CategoryRepository.SaveChanges();
                            var categoryDisplayModel = _mapper.Map<CategoryDisplayModel>(category.Category);
                            this.Categories.Insert(0, categoryDisplayModel);
                            SelectedCategory = categoryDisplayModel;
                        }
                    });
                }

                return newCategoryCommand;
            }
        }

        public ICommand EditCategoryCommand
        {
            get
            {
                // Unlike the other two commands, a new RelayCommand is built on every read of this
                // property.
                editCategoryCommand = new RelayCommand(arg =>
                {
                    var category = _locator.Get<CategoryViewModel>();
                    // The dialog edits a mapped copy, so cancelling leaves selectedCategory
                    // unchanged.
                    category.Category = _mapper.Map<CategoryModel>(selectedCategory);

                    if (_dialogService.ShowDialog(category, arg).Value)
                    {
                        _repository.CategoryRepository.Update(category.Category);
                        _repository.CategoryRepository.SaveChanges();
                        // Copies the edited values onto the existing display object instead of
                        // replacing it, so the list keeps the same instance and it stays selected.
                        _mapper.Map(category.Category, selectedCategory);
                    };
                }, arg =>
                {
                    // Editing is only available while a row is selected.
                    return SelectedCategory != null;
                });

                return editCategoryCommand;
            }
        }


        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand(param =>
                    {
                        if (_messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_delete_this_Category))
                        {
                            // The repository works on CategoryModel, so the selected display item
                            // is mapped back before it is deleted.
                            _repository.CategoryRepository.Delete(_mapper.Map<CategoryModel>(selectedCategory));
                            _repository.CategoryRepository.SaveChanges();
                            // Remove finds the item because selectedCategory is the same instance
                            // held in Categories.
                            this.Categories.Remove(selectedCategory);
                        }
                    },
                    param =>
                    {
                        return SelectedCategory != null;
                    });
                }

                return deleteCommand;
            }
        }


        /// <summary>
        /// The title always mirrors Name, and assignments to it are ignored.
        /// </summary>
        public override string DialogTitle
        {
            get
            {
                return Name;
            }

            set
            {
            }

        }

        /// <summary>
        /// An item is kept only when its type's flag is on. For example, with ShowCustomers false
        /// and the others true, a Customer item fails all three checks and is hidden, while a
        /// Product item passes the second check. Items of any other type are always hidden.
        /// </summary>
        private void Filter()
        {
            CollectionViewSource.GetDefaultView(this.Categories).Filter = e =>
            {
                var display = e as CategoryDisplayModel;

                if (ShowCustomers && display.Type == CategoryType.Customer) return true;
                if (ShowProducts && display.Type == CategoryType.Product) return true;
                if (ShowExpenses && display.Type == CategoryType.Expense) return true;

                return false;
            };
        }
    }
}
