/*
 * Manages the customers page: it maps every stored customer once into an in-memory list, then
 * fills the bound Customers collection with the entries of that list that pass the text, category
 * and customer/supplier/other filters. The filter properties (category, the three show flags and
 * the name text) each call LoadData, which filters on a worker task and then swaps in a fresh
 * collection. The add and delete commands save through the repository and then patch both the
 * in-memory list and the shown collection instead of reloading. The show flags are copied into the
 * settings configuration whenever they change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Customers.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Services;
using DrabeNia.Print;
using DrabeNia.Print.ViewModel;

namespace DrabeNia.Modules.Customers.ViewModel
{
    /// <summary>
    /// <c>CustomerModuleViewModel</c> class represents view-model for customers page.
    /// </summary>
    public class CustomerModuleViewModel : BaseDialogViewModel
    {
        #region fields

        protected IMessageService messageService;
        private IDialogService dialogService;
        private IRepository repository;
        private IViewModelLocator locator;
        protected ISettings _settings;
        private IMapper _mapper;
        /// <summary>
        /// Master list that LoadData filters, mapped once in the constructor; additions and
        /// deletions must be applied here as well as to Customers, or the next LoadData would drop
        /// or restore them.
        /// </summary>
        private List<CustomerDisplayModel> customersCollection;
        private IColumnsSettings columnsSettings;
        private ObservableCollection<CustomerDisplayModel> customers;
        protected CustomerDisplayModel selectedCustomer;
        private FlowDocument currentDocument;
        private bool showCustomers;
        private bool showSuppliers;
        private bool showOthera;
        private List<CategoryModel> categories;
        /// <summary>
        /// Starts as null; Filter tests CategoryID &gt; -1, which is false for both null and -1, so
        /// either value means no category filter.
        /// </summary>
        private int? categoryID;
        private string contractorNameFilter;
        /// <summary>
        /// Stays 0 unless at least one customer has a non-empty State when the page is built.
        /// </summary>
        private int stateColumnWidth;

        #endregion fields

        /// <summary>
        /// Name of tab.
        /// </summary>
        public string Name { get; set; } = Resources.Customers;

        /// <summary>
        /// The mapper and repository are stored before use because the constructor maps the
        /// customer list and starts LoadData.
        /// </summary>
        public CustomerModuleViewModel(IMessageService messageService, IDialogService dialogService, IRepository repository, IViewModelLocator locator, IColumnsSettings columnsSettings, ISettings settings, IMapper mapper)
        {
            this.messageService = messageService;
            this.dialogService = dialogService;
            this.repository = repository;
            this.locator = locator;
            this.columnsSettings = columnsSettings;
            this._settings = settings;
            this._mapper = mapper;
            this.customersCollection = _mapper.Map<List<CustomerDisplayModel>>(repository.CustomerRepository.Collection);
            // The initial flags go straight into the fields rather than through the setters, so
            // one LoadData call at the end replaces three.
            showCustomers = settings.Configuration.ShowCustomers;
            showSuppliers = settings.Configuration.ShowSuppliers;
            showOthera = settings.Configuration.ShowOthers;

            // Gives the State column a width of 80 only when some customer has a State value;
            // otherwise it keeps width 0.
            if (customersCollection.Where(s => !string.IsNullOrEmpty(s.State)).Any())
            {
                StateColumnWidth = 80;
            }
            // LoadData is async void and does not block, so Customers may still be null when the
            // constructor returns.
            LoadData();
        }

        #region properties

        /// <summary>
        /// Gets or sets the customers.
        /// </summary>
        /// <value>
        /// The customers.
        /// </value>
        public ObservableCollection<CustomerDisplayModel> Customers
        {
            get { return customers; }
            set
            {
                // Each load assigns a new collection instance, so the change notification is what
                // makes the grid rebind to it.
                customers = value;
                OnPropertyChanged("Customers");
            }
        }

        /// <summary>
        /// Gets or sets the selected customer.
        /// </summary>
        /// <value>
        /// The selected customer.
        /// </value>
        public CustomerDisplayModel SelectedCustomer
        {
            get { return selectedCustomer; }
            set
            {
                selectedCustomer = value;
                OnPropertyChanged("SelectedCustomer");
            }
        }

        /// <summary>
        /// Gets or sets the current document.
        /// </summary>
        /// <value>
        /// The current document.
        /// </value>
        public FlowDocument CurrentDocument
        {
            get { return currentDocument; }
            set
            {
                currentDocument = value;
                OnPropertyChanged("CurrentDocument");
            }
        }

        /// <summary>
        /// Gets the categories.
        /// </summary>
        /// <value>
        /// The categories.
        /// </value>
        public List<CategoryModel> Categories
        {
            get
            {
                // Queries the repository again on every read and keeps only customer-type
                // categories; the field is overwritten each time.
                categories = repository.CategoryRepository.Collection
                    .Where(s => s.TypeId == (int)CategoryType.Customer)
                    .ToList();
                return categories;
            }
        }

        /// <summary>
        /// Gets or sets the category identifier.
        /// </summary>
        /// <value>
        /// The category identifier.
        /// </value>
        public int? CategoryID
        {
            get
            {
                return categoryID;
            }
            set
            {
                categoryID = value;
                OnPropertyChanged("CategoryID");

                LoadData();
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
            get
            {
                return showCustomers;
            }
            set
            {
                showCustomers = value;
                // The new value is also written to the shared settings configuration, so the
                // choice is kept there alongside the view state.
                _settings.Configuration.ShowCustomers = value;
                OnPropertyChanged("ShowCustomers");

                LoadData();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show suppliers].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show suppliers]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowSuppliers
        {
            get
            {
                return showSuppliers;
            }
            set
            {
                showSuppliers = value;
                _settings.Configuration.ShowSuppliers = value;
                OnPropertyChanged("ShowSuppliers");

                LoadData();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show others].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show others]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowOthers
        {
            get
            {
                return showOthera;
            }
            set
            {
                showOthera = value;
                _settings.Configuration.ShowOthers = value;
                OnPropertyChanged("ShowOthers");

                LoadData();
            }
        }

        /// <summary>
        /// Gets or sets the contractor name filter.
        /// </summary>
        /// <value>
        /// The contractor name filter.
        /// </value>
        public string ContractorNameFilter
        {
            get
            {
                return contractorNameFilter;
            }
            set
            {
                contractorNameFilter = value;
                OnPropertyChanged("ContractorNameFilter");

                // The 800 ms wait runs on the worker task before filtering, so typing does not
                // block the UI; each change starts its own delayed load.
                LoadData(delay: 800);
            }
        }

        /// <summary>
        /// Gets or sets the width of the state column.
        /// </summary>
        /// <value>
        /// The width of the state column.
        /// </value>
        public int StateColumnWidth
        {
            get
            {
                return stateColumnWidth;
            }
            set
            {
                stateColumnWidth = value;
                OnPropertyChanged("StateColumnWidth");
            }
        }
        #endregion properties

        #region commands

        /// <summary>
        /// Each command below is created on first read of its property and cached in its field.
        /// </summary>
        private ICommand addCustomerCommand;

        /// <summary>
        /// Gets the add customer command.
        /// </summary>
        /// <value>
        /// The add customer command.
        /// </value>
        public ICommand AddCustomerCommand
        {
            get
            {
                if (addCustomerCommand == null)
                {
                    addCustomerCommand = new RelayCommand(param => // Execute
                    {
                        CustomerViewModel dialog = locator.Get<CustomerViewModel>();
                        // The dialog result is a nullable bool, and only an explicit true commits
                        // the new customer.
                        if (dialogService.ShowDialog(dialog, param, System.Windows.ResizeMode.NoResize) == true)
                        {
                            // The entity is added and saved first, then mapped back onto the
                            // display model so it shows the values the entity holds after saving.
                            repository.CustomerRepository.Add(dialog.Customer.Customer);
                            repository.CustomerRepository.SaveChanges();
                            _mapper.Map(dialog.Customer.Customer, dialog.Customer);
                            // Add item to first postion in the list
                            Customers.Insert(0, dialog.Customer);
                            // Refresh list of customers.
                            customersCollection.Add(dialog.Customer);
                            // Selecting the new row also enables the edit, delete and print
                            // commands, whose CanExecute checks the selection.
                            SelectedCustomer = dialog.Customer;
                        }
                    });
                }
                return addCustomerCommand;
            }
        }
        private ICommand columnsVisibleCommand;
        /// <summary>
        /// Gets the columns visible command.
        /// </summary>
        /// <value>
        /// The columns visible command.
        /// </value>
        public ICommand ColumnsVisibleCommand
        {
            get
            {
                if (columnsVisibleCommand == null)
                {
                    columnsVisibleCommand = new RelayCommand(param => // Execute
                    {
                        ColumnsSettingsViewModel dialog = locator.Get<ColumnsSettingsViewModel>();
                        // The dialog receives a new list built from the customer column settings;
                        // those settings are saved only when the dialog returns true.
                        dialog.Columns = columnsSettings.Customers.ToList();
                        if (dialogService.ShowDialog(dialog, 296, 300, ResizeMode.CanResize) == true)
                        {
                            columnsSettings.Save();
                        }
                    });
                }
                return columnsVisibleCommand;
            }
        }

        private ICommand editCustomerCommand;

        /// <summary>
        /// Gets the edit customer command.
        /// </summary>
        /// <value>
        /// The edit customer command.
        /// </value>
        public ICommand EditCustomerCommand
        {
            get
            {
                if (editCustomerCommand == null)
                {
                    // Edit customer.
                    editCustomerCommand = new RelayCommand(param =>
                    {
                        CustomerViewModel dialog =
                           locator.Get<CustomerViewModel>("customer", ob: selectedCustomer);
                        if (dialogService.ShowDialog(dialog, System.Windows.ResizeMode.NoResize) == true)
                        {
                            // The update is saved, and the entity is then mapped back onto the
                            // dialog's display model so bindings to it refresh.
                            repository.CustomerRepository.Update(dialog.Customer.Customer);
                            repository.CustomerRepository.SaveChanges();
                            _mapper.Map(dialog.Customer.Customer, dialog.Customer);
                        }
                    }, (select) => // CanExecute
                    {
                        // Edit is available only while a row is selected.
                        return selectedCustomer != null;
                    });
                }
                return editCustomerCommand;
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
                    deleteCommand = new RelayCommand(param =>
                    {
                        // Check if a customer is used in a document
                        CustomerDisplayModel verifyCustomer = selectedCustomer;
                        // Deletion is refused if any sale uses this contact as customer or any
                        // purchase uses it as supplier; verifyCustomer pins the selection so every
                        // later step acts on the same object.
                        if (repository.SaleRepository.Collection
                            .Where(s => s.CustomerId == verifyCustomer.Id).Any()
                            || repository.PurchaseRepository.Collection
                            .Where(s => s.SupplierId == verifyCustomer.Id).Any())
                        {
                            messageService.ShowStopMessage(Properties.MessageResources.This_Customer_is_in_use_by_one_or_more_Invoices_and_so_cannot_be_deleted);
                            return;
                        }
                        // Confirm delete action.
                        if (messageService.ShowQuestionMessage(
                            Properties.MessageResources.Are_you_sure_you_want_to_delete_this_Customer))
                        {
                            // After the delete is saved, the same object is removed from the
                            // master list and from the shown collection, so a later filter run
                            // cannot bring it back.
                            repository.CustomerRepository.Delete(verifyCustomer.Customer);
                            repository.CustomerRepository.SaveChanges();
                            // Refresh list of customers.
                            customersCollection.Remove(verifyCustomer);
                            Customers.Remove(verifyCustomer);
                        }
                    }, (select) =>
                    {
                        return selectedCustomer != null;
                    });
                }
                return deleteCommand;
            }
        }

        private ICommand printCommand;

        /// <summary>
        /// Gets the print command.
        /// </summary>
        /// <value>
        /// The print command.
        /// </value>
        public ICommand PrintCommand
        {
            get
            {
                if (printCommand == null)
                {
                    printCommand = new RelayCommand(param =>
                    {
                        StatementOptionsViewModel printOptions = locator.Get<StatementOptionsViewModel>();
                        if (dialogService.ShowDialog(printOptions, System.Windows.ResizeMode.NoResize) == true)
                        {
                            // The wait cursor is set after the options dialog closes, while the
                            // statement document is being built.
                            UiServices.WaitCursor();
                            // The contractor is attached only after the user confirms the options,
                            // then the options are passed as "filter" to build the print document.
                            printOptions.Contractor = selectedCustomer.Customer;

                            IPrintDocument printDocument = locator
                               .Get<IPrintDocument>("filter", printOptions);

                            PrintDialogViewModel dialog = locator
                               .Get<PrintDialogViewModel>("printDocument", printDocument);

                            dialogService.ShowDialog(dialog, System.Windows.ResizeMode.NoResize);
                        }
                    }, (select) =>
                    {
                        return selectedCustomer != null;
                    });
                }
                return printCommand;
            }
        }

        private ICommand removeFilterCommand;

        /// <summary>
        /// Gets the remove filter command.
        /// </summary>
        /// <value>
        /// The remove filter command.
        /// </value>
        public ICommand RemoveFilterCommand
        {
            get
            {
                // Sets CategoryID to -1, which fails the CategoryID > -1 test in Filter and
                // reloads the full list through the CategoryID setter.
                return removeFilterCommand ?? (removeFilterCommand = new RelayCommand(param => CategoryID = -1));
            }
        }
        #endregion commands

        #region Dialog implementation

        /// <summary>
        /// The title is fixed to the customers resource; assignments are ignored.
        /// </summary>
        public override string DialogTitle
        {
            get { return Resources.Customers; }
            set { }
        }
        #endregion

        #region methods

        /// <summary>
        /// Runs Filter over the master list on a task-pool task, after first blocking that task for
        /// delay milliseconds. The await resumes on the calling context, so Customers is assigned
        /// from there with the new collection.
        /// </summary>
        private async void LoadData(int delay = 0)
        {
            ObservableCollection<CustomerDisplayModel> result = await Task<ObservableCollection<CustomerDisplayModel>>.Factory.StartNew(() =>
            {
                Task.Delay(delay).Wait();
                return customersCollection
                    .Where(s => Filter(s)).ToObservableCollection();
            });
            Customers = result;
        }

        /// <summary>
        /// Filter method.
        /// </summary>
        /// <param name="customer">The customer.</param>
        /// <returns>true or false.</returns>
        private bool Filter(CustomerDisplayModel customer)
        {
            // Both flags start true, so a customer passes the text and category tests when those
            // filters are empty.
            bool result = true;
            bool contains = true;

            // If the search string is not empty.
            if (!string.IsNullOrEmpty(ContractorNameFilter))
            {
                // On values of name.
                result = customer.Name.IndexOf(ContractorNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
                // Name is tried first with a case-insensitive substring search; post code and then
                // number are tried only if the earlier tests failed and the field is not null.
                if (!result && customer.PostCode != null)
                {
                    // On values of post code.
                    result = customer.PostCode.IndexOf(ContractorNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
                }
                // LastIndexOf finds any occurrence, so a filter of "259" matches the number
                // "0000000259", as would "000".
                if (!result && customer.Number != null)
                {
                    // On values if contains in last value, for example 0000000259.
                    result = customer.Number.LastIndexOf(ContractorNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
                }
            }
            // If filter is selected.
            if (CategoryID > -1)
            {
                // Contain the category selected.
                contains = categoryID == customer.CategoryId;
            }
            // After the text and category tests, the type flags decide. For example, a contact
            // that is only a supplier, with ShowSuppliers off, ShowCustomers on and ShowOthers on,
            // fails the first check. It also fails the others check, which needs neither flag set,
            // so it is hidden.
            if (result && contains)
            {
                // Show all customers.
                if (ShowSuppliers && customer.IsSupplier || ShowCustomers && customer.IsCustomer)
                {
                    return true;
                }
                // Show only other custmers.
                if (ShowOthers && (!customer.IsCustomer && !customer.IsSupplier))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion methods

    }
}
