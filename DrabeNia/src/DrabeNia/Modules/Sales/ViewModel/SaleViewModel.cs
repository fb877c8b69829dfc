/*
 * Edits one sale document in a dialog, writing most fields straight into the SaleModel it wraps
 * and keeping lines, fees, payments and totals in step. CreateNewSale, EditSale or CreateSimilar
 * must run first: each one sets the sale, builds the SaleItems and SalePayments collections,
 * shares the lines with CustomFeesViewModel and attaches the collection handlers. Most properties
 * read the sale and need it loaded. Every line change goes through ItemChanged, which recalculates
 * taxes and fees and then CalculateSummary, which ends in CalculateBalance to set the paid flag
 * and colour. Lines and payments carry a state; stored ones the user removes are kept in
 * RemovedSaleItems and RemovedPayments. Saving hands the whole view model to a saver, which reads
 * all of this from it.
 */
using AutoMapper;
using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Model;
using DrabeNia.Modules.Customers.Model;
using DrabeNia.Modules.Customers.ViewModel;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Modules.Products.ViewModel;
using DrabeNia.Modules.Sales.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Services;
using DrabeNia.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;

namespace DrabeNia.Modules.Sales.ViewModel
{
    /// <summary>
    /// The editor of one sale document (invoice, credit invoice, proforma, quotation or receipt):
    /// customer and addresses, lines, fees, taxes and payments. A new document takes the next
    /// number of its type's numbering; saving goes through ISaveSale, "SaveNew" for a document not
    /// stored yet and "SaveEdit" for a stored one.
    /// </summary>
    public class SaleViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Set only by CalculateBalance and copied into the sale on save, so the saved paid flag
        /// reflects the last balance calculation.
        /// </summary>
        private bool isPaid;
        private readonly IDialogService dialogService;
        private readonly IRepository _repository;
        private readonly IMessageService _messageService;
        private readonly IViewModelLocator _locator;
        private readonly IProductCollection _productsCollection;
        private readonly ISettings _settings;
        private readonly ISaveSale _saveNewSale;
        private readonly ISaveSale _saveEditSale;
        /// <summary>
        /// Taken from the locator rather than injected; it is read only to check the current user's
        /// permissions when logins are in use.
        /// </summary>
        private readonly ISession session;
        private readonly IMapper _mapper;
        private readonly IUiService _uiServices;

        private InputBarcodeControlViewModel inputBarcodeViewModel;

        /// <summary>
        /// The document being edited. It is null until CreateNewSale, EditSale or CreateSimilar
        /// assigns it, and the property getters below read it directly.
        /// </summary>
        private SaleModel sale;

        /// <summary>
        /// Stored lines and payments the user removed, kept so that saving can delete them; each
        /// list is created on first read.
        /// </summary>
        private ObservableCollection<SaleItemDisplayModel> removedSaleItems;
        private ObservableCollection<SalePaymentDisplayModel> removedPayments;

        private ObservableCollection<CustomerDisplayModel> customers;
        private CustomerDisplayModel customer;

        private List<SalesmanModel> salesmen;
        private SalesmanModel salesperson;

        /// <summary>
        /// Billing and delivery address of the document. EditSale and CreateSimilar load them from
        /// the repository and may leave them null; the getters then create empty ones.
        /// </summary>
        private AddressModel address;
        private AddressModel delivery;

        private List<PaymentMethodModel> paymentMethods;
        private PaymentMethodModel paymentMethod;

        private decimal balance;
        private decimal paid;

        private List<TaxRateModel> taxRates;

        private decimal subTotal;
        private decimal taxTotal;

        private string paidColor;

        private bool exclamationImageVisibility;

        private ICommand addItemCommand;
        private ICommand selectContractorCommand;
        private ICommand copyAddressCommand;
        private ICommand deleteItemCommand;
        private ICommand paidInFullCommand;
        private ICommand saveCommand;
        private ICommand closedWindowCommand;

        /// <summary>
        /// Only stores dependencies. The document itself is set up later by one of the Create or
        /// Edit methods, and the [Inject] properties below are filled by Ninject after
        /// construction.
        /// </summary>
        public SaleViewModel(IDialogService dialogService, IRepository repository, IMessageService messageService, IViewModelLocator locator, IProductCollection productsCollection, ISettings settings, IMapper mapper,
            [Named("SaveNew")] ISaveSale saveNewSale, [Named("SaveEdit")] ISaveSale saveEditSale, IUiService uiServices)
        {
            this.dialogService = dialogService;
            _repository = repository;
            _messageService = messageService;
            _locator = locator;
            _productsCollection = productsCollection;
            _settings = settings;
            session = locator.Get<ISession>();
            _mapper = mapper;
            _saveNewSale = saveNewSale;
            _saveEditSale = saveEditSale;
            _uiServices = uiServices;
        }

        /// <summary>
        /// The title is the name of the document type, so assignments are ignored.
        /// </summary>
        public override string DialogTitle
        {
            // The null-conditional keeps the title null until a sale is loaded.
            get { return sale?.Type.DocumentName(); }
            set { }
        }

        [Inject]
        public InputKeysViewModel Keys { get; set; }

        /// <summary>
        /// Holds the fee lines. The Create and Edit methods point its SaleItems at this editor's
        /// lines, so fee amounts are taken on the same collection.
        /// </summary>
        [Inject]
        public CustomFeesViewModel CustomFeesViewModel { get; set; }

        [Inject]
        public InputBarcodeControlViewModel InputBarcodeViewModel
        {
            get { return inputBarcodeViewModel; }
            set
            {
                inputBarcodeViewModel = value;
                // A handler is added on each assignment; every lookup result, including null,
                // reaches AddItemBarocode, which ignores null.
                inputBarcodeViewModel.InputBarcodeChanged += AddItemBarocode;
            }
        }

        public SaleModel Sale => sale;

        /// <summary>
        /// Replaced as a whole by the Create and Edit methods; the collection handlers are attached
        /// only to the instance each of those methods builds.
        /// </summary>
        public ObservableCollection<SaleItemDisplayModel> SaleItems { get; set; }

        public ObservableCollection<SaleItemDisplayModel> RemovedSaleItems
        {
            get
            {
                if (removedSaleItems == null)
                {
                    removedSaleItems = new ObservableCollection<SaleItemDisplayModel>();
                }
                return removedSaleItems;
            }
        }

        public ObservableCollection<SalePaymentDisplayModel> SalePayments { get; set; }

        public ObservableCollection<SalePaymentDisplayModel> RemovedPayments
        {
            get
            {
                if (removedPayments == null)
                {
                    removedPayments = new ObservableCollection<SalePaymentDisplayModel>();
                }
                return removedPayments;
            }
        }

        public SalePaymentDisplayModel SelectedPayment { get; set; }

        /// <summary>
        /// Built once from the customers, sorted by name; a customer picked in the list dialog is
        /// added when it is missing.
        /// </summary>
        public ObservableCollection<CustomerDisplayModel> Customers
        {
            get
            {
                if (customers == null)
                {
                    // Mapped from every customer record, then narrowed to those flagged
                    // IsCustomer. The list is built once, and later additions from the selection
                    // dialog go only to this list.
                    customers = _mapper.Map<ObservableCollection<CustomerDisplayModel>>(_repository.CustomerRepository.Collection).
                        Where(s => s.IsCustomer).
                        OrderBy(s => s.Name).ToObservableCollection();
                }
                return customers;
            }
        }

        /// <summary>
        /// Choosing a customer replaces the billing and the delivery address with the customer's.
        /// </summary>
        public CustomerDisplayModel Customer
        {
            get
            {
                return customer;
            }
            set
            {
                // Clearing the error first lets SaveCommand's HasErrors check pass again once a
                // customer is chosen. Setting null keeps both addresses, since ChangeAddress acts
                // only on a non-null customer.
                customer = value;
                RemoveError(nameof(Customer));
                OnPropertyChanged(nameof(Customer));
                ChangeAddress();
            }
        }

        /// <summary>
        /// Rebuilt on every read: active sales items that are goods or services.
        /// </summary>
        public ObservableCollection<ProductDisplayModel> Products => _productsCollection.Products.Where(s => (s.TypeId == (int)ProductType.Product || s.TypeId == (int)ProductType.Service) && s.SalesItem && s.Inactive != true).OrderBy(x => x.Name).ToObservableCollection();

        /// <summary>
        /// Reads Sale.SalesmanId, so it needs a loaded sale. It is built once and then cached.
        /// </summary>
        public List<SalesmanModel> Salesmen
        {
            get
            {
                if (salesmen == null)
                {
                    // An inactive salesperson stays listed when the sale already names them.
                    salesmen = _repository.SalesmanRepository.Collection.
                    Where(s => s.IsActive || s.Id == Sale.SalesmanId.GetValueOrDefault()).
                    OrderBy(s => s.Name).
                    ToList();
                }

                return salesmen;
            }
        }

        /// <summary>
        /// A stored sale shows its own salesperson; a new one the configured default. Saving writes
        /// the one shown into the sale.
        /// </summary>
        public SalesmanModel Salesperson
        {
            get
            {
                // A stored sale without a salesman shows none rather than the default. Because
                // salesperson then stays null, this branch runs again on every read.
                if (salesperson == null && Sale.Id > 0)
                {
                    if (Sale.SalesmanId.HasValue)
                    {
                        salesperson = Salesmen.
                        Where(s => s.Id == Sale.SalesmanId.Value).
                        FirstOrDefault();
                    }
                }
                else if (salesperson == null)
                {
                    // Stays null when the default id is not among the listed salesmen, for example
                    // when that salesman is inactive and the sale does not name them.
                    salesperson = Salesmen.
                        Where(s => s.Id == _settings.Configuration.DefaultSalesmanID).
                        FirstOrDefault();
                }

                return salesperson;
            }
            set
            {
                salesperson = value;
                // The id is written into the sale at once, not only on save.
                sale.SalesmanId = salesperson.Id;
                OnPropertyChanged(nameof(Salesperson));
            }
        }

        /// <summary>
        /// Falls back to an empty billing address for this document when none was loaded or chosen.
        /// The instance is kept, so edits made in the view land on it.
        /// </summary>
        public AddressModel Address
        {
            get
            {
                if (address == null)
                {
                    address = new AddressModel()
                    {
                        DocumentId = Sale.Id,
                        TypeId = (int)AddressType.Billing
                    };
                }

                return address;
            }
            set
            {
                address = value;
                OnPropertyChanged(nameof(Address));
            }
        }

        /// <summary>
        /// Same fallback as Address, for the delivery address.
        /// </summary>
        public AddressModel Delivery
        {
            get
            {
                if (delivery == null)
                {
                    delivery = new AddressModel()
                    {
                        DocumentId = Sale.Id,
                        TypeId = (int)AddressType.Delivery
                    };
                }
                return delivery;
            }
            set
            {
                delivery = value;
                OnPropertyChanged(nameof(Delivery));
            }
        }

        /// <summary>
        /// Every payment method in the repository, unfiltered, cached on first read.
        /// </summary>
        public List<PaymentMethodModel> PaymentMethods
        {
            get
            {
                if (paymentMethods == null)
                {
                    paymentMethods = _repository.PaymentMethodRepository.Collection.ToList();
                }
                return paymentMethods;
            }
        }

        /// <summary>
        /// A stored sale shows its own method. A new sale takes the default method and writes its
        /// id into the sale.
        /// </summary>
        public PaymentMethodModel PaymentMethod
        {
            get
            {
                // As with Salesperson, a stored sale with no method stays empty and the lookup
                // repeats on each read.
                if (paymentMethod == null && Sale.Id > 0)
                {
                    if (Sale.PaymentMethodId.HasValue)
                    {
                        paymentMethod = PaymentMethods.
                        Where(s => s.Id == Sale.PaymentMethodId.Value).
                        FirstOrDefault();
                    }
                }
                else if (paymentMethod == null)
                {
                    // The first method flagged IsDefault wins; when none is flagged the sale keeps
                    // no method.
                    paymentMethod = PaymentMethods.
                        Where(s => s.IsDefault).
                        FirstOrDefault();

                    if (paymentMethod != null)
                    {
                        sale.PaymentMethodId = paymentMethod.Id;
                    }
                }

                return paymentMethod;
            }
            set
            {
                paymentMethod = value;
                sale.PaymentMethodId = paymentMethod.Id;
                OnPropertyChanged(nameof(PaymentMethod));
            }
        }

        /// <summary>
        /// On a document not stored yet a new date also gives the number for that date.
        /// </summary>
        public DateTime SaleDate
        {
            get
            {
                return sale.SaleDate;
            }
            set
            {
                sale.SaleDate = value;
                OnPropertyChanged(nameof(SaleDate));
                // Only user edits pass through here; the Create methods set the date and number on
                // the model directly.
                if (Sale.Id == 0)
                {
                    // The number is recomputed from the new date, so a number typed by hand on an
                    // unsaved document is replaced when its date changes.
                    Number = NextNumber(value);
                }
            }
        }

        public DateTime DueDate
        {
            get
            {
                return sale.DueDate;
            }
            set
            {
                sale.DueDate = value;
                OnPropertyChanged(nameof(DueDate));
                // The unpaid colour depends on whether the due date has passed.
                CalculateSummary();
            }
        }

        /// <summary>
        /// TotalDue minus the sum of payments, set by CalculateBalance. For example, 200 due with
        /// 150 paid gives 50.
        /// </summary>
        public decimal Balance
        {
            get
            {
                return balance;
            }
            set
            {
                balance = value;
                OnPropertyChanged(nameof(Balance));
            }
        }

        public string SaleMessage
        {
            get
            {
                return sale.Message;
            }
            set
            {
                sale.Message = value;
                OnPropertyChanged(nameof(SaleMessage));
            }
        }

        /// <summary>
        /// Also set by NextNumber through SaleDate and the Create methods. A number typed here
        /// stays until the date of an unsaved document changes.
        /// </summary>
        public string Number
        {
            get
            {
                return sale.Number;
            }
            set
            {
                sale.Number = value;
                OnPropertyChanged(nameof(Number));
            }
        }

        public string PurchaseOrder
        {
            get
            {
                return sale.PurchaseOrder;
            }
            set
            {
                sale.PurchaseOrder = value;
                OnPropertyChanged(nameof(PurchaseOrder));
            }
        }

        /// <summary>
        /// Sum of all payment amounts, written by CalculateBalance.
        /// </summary>
        public decimal Paid
        {
            get
            {
                return paid;
            }
            set
            {
                paid = value;
                OnPropertyChanged(nameof(Paid));
            }
        }

        /// <summary>
        /// All tax rates in the repository, cached on first read.
        /// </summary>
        public List<TaxRateModel> TaxRates
        {
            get
            {
                if (taxRates == null)
                {
                    taxRates = _repository.TaxRateRepository.Collection.ToList();
                }
                return taxRates;
            }
        }

        /// <summary>
        /// Each line gives up to three tax amounts, summed per rate; the rate with id 1 (no tax) is
        /// left out.
        /// </summary>
        public List<TaxItem> TaxItems
        {
            // Lines are filtered only on TaxRate, so every line or fee that has TaxRate must also
            // have TaxRate2 and TaxRate3 set, because each one adds three entries before grouping.
            get
            {
                var list = new List<TaxItem>();

                foreach (var item in SaleItems.Concat(CustomFeesViewModel.FeeItems).Where(s => s.TaxRate != null))
                {
                    list.Add(new TaxItem
                    {
                        Id = item.TaxRate.Id,
                        Name = $"{item.TaxRate.Name} {item.TaxRate.Rate}%",
                        Amount = item.TaxAmount
                    });

                    list.Add(new TaxItem
                    {
                        Id = item.TaxRate2.Id,
                        Name = $"{item.TaxRate2.Name} {item.TaxRate2.Rate}%",
                        Amount = item.Tax2Amount
                    });

                    list.Add(new TaxItem
                    {
                        Id = item.TaxRate3.Id,
                        Name = $"{item.TaxRate3.Name} {item.TaxRate3.Rate}%",
                        Amount = item.Tax3Amount
                    });
                }

                // For example, a line with tax 20 at rate 7 and a fee with tax 5 at rate 7, their
                // other slots at id 1, give one item of 25 for rate 7. Grouping is by id and name,
                // so rates sharing an id group together only if their names match too.
                return list.Where(c => c.Id != 1).
                        GroupBy(c => new { c.Id, c.Name }).
                        Select(g => new TaxItem { Id = g.Key.Id, Name = g.Key.Name, Amount = g.Sum(s => s.Amount) }).
                        ToList();
            }
        }

        /// <summary>
        /// Stored on the sale and written by CalculateSummary, like TotalDue below.
        /// </summary>
        public decimal Total
        {
            get
            {
                return sale.Total;
            }
            set
            {
                sale.Total = value;
                OnPropertyChanged(nameof(Total));
            }
        }

        public decimal TotalDue
        {
            get
            {
                return sale.TotalDue;
            }
            set
            {
                sale.TotalDue = value;
                OnPropertyChanged(nameof(TotalDue));
            }
        }

        /// <summary>
        /// Kept on this view model only, not on the sale; CalculateSummary writes it together with
        /// TaxTotal.
        /// </summary>
        public decimal SubTotal
        {
            get
            {
                return subTotal;
            }
            set
            {
                subTotal = value;
                OnPropertyChanged(nameof(SubTotal));
            }
        }

        public decimal TaxTotal
        {
            get
            {
                return taxTotal;
            }
            set
            {
                taxTotal = value;
                OnPropertyChanged(nameof(TaxTotal));
            }
        }

        /// <summary>
        /// The name of the balance colour, which the view turns into a brush.
        /// </summary>
        public string PaidColor
        {
            get
            {
                return paidColor;
            }
            set
            {
                paidColor = value;
                OnPropertyChanged(nameof(PaidColor));
            }
        }

        #region custom fields

        /// <summary>
        /// Labels and visibility come from the configuration on every read and are not cached.
        /// </summary>
        public string CustomTextField1Name => _settings.Configuration.CustomTextField1;

        public string CustomTextField2Name => _settings.Configuration.CustomTextField2;

        public string CustomTextField3Name => _settings.Configuration.CustomTextField3;

        public string CustomDateName => _settings.Configuration.CustomDateField;

        public bool ShowCustomDate => _settings.Configuration.UseCustomDateField;

        public bool ShowCustomTextField1 => _settings.Configuration.UseCustomTextField1;

        public bool ShowCustomTextField2 => _settings.Configuration.UseCustomTextField2;

        public bool ShowCustomTextField3 => _settings.Configuration.UseCustomTextField3;

        public string CustomTextField1
        {
            get
            {
                return sale.CustomField1;
            }
            set
            {
                sale.CustomField1 = value;
                OnPropertyChanged(nameof(CustomTextField1));
            }
        }

        public string CustomTextField2
        {
            get
            {
                return sale.CustomField2;
            }
            set
            {
                sale.CustomField2 = value;
                OnPropertyChanged(nameof(CustomTextField2));
            }
        }

        public string CustomTextField3
        {
            get
            {
                return sale.CustomField3;
            }
            set
            {
                sale.CustomField3 = value;
                OnPropertyChanged(nameof(CustomTextField3));
            }
        }

        /// <summary>
        /// While the custom date field is in use an empty date is filled with today; otherwise
        /// today is only shown.
        /// </summary>
        public DateTime CustomDate
        {
            // Reading has a side effect while the field is in use: the default is written into the
            // sale, so the sale carries today's date from the first read even if the user never
            // touches it.
            get
            {
                if (!sale.CustomDate.HasValue && _settings.Configuration.UseCustomDateField)
                {
                    sale.CustomDate = DateTime.Today;
                }
                else if (!sale.CustomDate.HasValue)
                {
                    return DateTime.Today;
                }

                return sale.CustomDate.Value;
            }
            set
            {
                sale.CustomDate = value;
                OnPropertyChanged(nameof(CustomDate));
            }
        }

        #endregion

        #region Additional Information

        public string AdditionalNotes
        {
            get
            {
                return sale.AdditionalNotes;
            }
            set
            {
                sale.AdditionalNotes = value;
                OnPropertyChanged(nameof(AdditionalNotes));
            }
        }

        /// <summary>
        /// Set from AdditionalNotes only when a stored sale is loaded; editing the notes here does
        /// not change it.
        /// </summary>
        public bool ExclamationImageVisibility
        {
            get
            {
                return exclamationImageVisibility;
            }
            set
            {
                exclamationImageVisibility = value;
                OnPropertyChanged(nameof(ExclamationImageVisibility));
            }
        }

        #endregion

        #region Commands

        public ICommand AddItemCommand
        {
            get
            {
                if (addItemCommand == null)
                {
                    addItemCommand = new RelayCommand(param =>
                    {
                        // The check applies only when logins are in use; administrators always
                        // pass.
                        if (_settings.GlobalSettings.UseLogin && !session.CurrentUser.IsAdministrator && !session.CurrentUser.HasAccessToProducts)
                        {
                            _messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                            return;
                        }

                        // The product list receives this sale under the name documentViewModel.
                        var productsList = _locator.Get<ProductListViewModel>("documentViewModel", Sale);

                        var result = dialogService.ShowDialog(productsList, DrabeNia.Properties.Settings.Default.ProductsWindowHeight, DrabeNia.Properties.Settings.Default.ProductsWindowWidth, System.Windows.ResizeMode.CanResizeWithGrip);

                        // The result is a nullable bool, so a cancelled or otherwise closed dialog
                        // (false or null) adds nothing.
                        if (result == true)
                        {
                            // The line takes its stock as soon as its quantity is set.
                            var item = new SaleItemDisplayModel
                            {
                                DocumentType = Sale.Type,
                                MessageService = _messageService,
                                Settings = _settings,
                                Product = productsList.SelectedProduct,
                                Quantity = productsList.Quantity,
                                UnitPrice = productsList.Price,
                                ItemChanged = ItemChanged
                            };

                            // Add runs SaleItems_CollectionChanged, which marks the line Added and
                            // sets its callbacks again. The ItemChanged call that follows computes
                            // its taxes and the totals.
                            SaleItems.Add(item);
                            item.ItemChanged(item);
                        }
                    }, null);
                }

                return addItemCommand;
            }
        }

        public ICommand SelectContractorCommand
        {
            get
            {
                if (selectContractorCommand == null)
                {
                    selectContractorCommand = new RelayCommand(param =>
                    {
                        if (_settings.GlobalSettings.UseLogin && !session.CurrentUser.IsAdministrator && !session.CurrentUser.HasAccessToCustomers)
                        {
                            _messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                            return;
                        }

                        var customersList = _locator.Get<CustomersListViewModel>();
                        // The list is set to show customers rather than suppliers.
                        customersList.IsSupplier = false;

                        bool? result = dialogService.ShowDialog(customersList, DrabeNia.Properties.Settings.Default.CustomersWindowHeight, DrabeNia.Properties.Settings.Default.CustomersWindowWidth, System.Windows.ResizeMode.CanResizeWithGrip);

                        if (result == true)
                        {
                            // Matching on id reuses this list's own instance when the customer is
                            // already present, so the selection binds to an object the list
                            // contains.
                            var selected = Customers.Where(x => x.Id == customersList.SelectedCustomer.Id).FirstOrDefault();

                            if (selected == null)
                            {
                                selected = customersList.SelectedCustomer;
                                // The backing field is safe here because reading Customers just
                                // above has built the list.
                                customers.Add(selected);
                            }

                            // Going through the property replaces both addresses with the chosen
                            // customer's.
                            Customer = selected;
                        }
                    }, null);
                }

                return selectContractorCommand;
            }
        }

        public ICommand CopyAddressCommand
        {
            get
            {
                if (copyAddressCommand == null)
                {
                    copyAddressCommand = new RelayCommand(param =>
                    {
                        // With no customer chosen the command does nothing.
                        if (Customer != null)
                        {
                            // The billing address is copied as it is now, manual edits included.
                            Delivery = new AddressModel
                            {
                                DocumentId = Sale.Id,
                                Name = Customer.Name,
                                Data = Address.Data,
                                TypeId = (int)AddressType.Delivery
                            };
                        }
                    }, null);
                }
                return copyAddressCommand;
            }
        }

        public ICommand DeleteItemCommand
        {
            get
            {
                if (deleteItemCommand == null)
                {
                    deleteItemCommand = new RelayCommand(param =>
                    {
                        if (_messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_remove_selected_item))
                        {
                            // deleteItem removes the line itself, so the handler is detached
                            // meanwhile; otherwise the line would be recorded and its stock
                            // returned twice.
                            SaleItems.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SaleItems_CollectionChanged);

                            // The command runs only when param is a SaleItemDisplayModel, so this
                            // cast cannot fail.
                            deleteItem((SaleItemDisplayModel)param);

                            SaleItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SaleItems_CollectionChanged);
                        }
                    }, param => param is SaleItemDisplayModel);
                }

                return deleteItemCommand;
            }
        }

        public ICommand PaidInFullCommand
        {
            get
            {
                if (paidInFullCommand == null)
                {
                    paidInFullCommand = new RelayCommand(param =>
                    {
                        // Only what remains is added: 120 due with 50 paid adds 70. A credit
                        // invoice carries negative amounts, so its remainder is below zero.
                        var sum = SalePayments.Sum(s => s.Amount);
                        var amount = TotalDue - sum;

                        // A zero remainder, or one past the total (overpaid), shows the
                        // already-paid message instead of adding a payment.
                        if ((Sale.Type != DocumentType.CreditInvoice && amount > 0) || (Sale.Type == DocumentType.CreditInvoice && amount < 0))
                        {
                            // Adding raises PaymentsSource_CollectionChanged, which ties the
                            // payment to the sale, marks it Added and recalculates the balance.
                            SalePayments.Add(new SalePaymentDisplayModel
                            {
                                Amount = amount,
                                Note = Resources.PaidInFull,
                                PaymentDate = DateTime.Today
                            });
                        }
                        else
                        {
                            _messageService.ShowInformationMessage(MessageResources.Invoice_is_already_paid);
                        }
                    }, null);
                }
                return paidInFullCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    // Save is enabled only while no validation error exists and the first line has
                    // a product.
                    saveCommand = new RelayCommand(param =>
                    {
                        // Sets a validation error on Customer instead of saving; the Customer
                        // setter clears it again.
                        if (Customer == null)
                        {
                            AddError(nameof(Customer), "Select Customer.");
                            return;
                        }

                        _uiServices.WaitCursor();

                        // isPaid holds the outcome of the last CalculateBalance.
                        sale.Paid = isPaid;
                        sale.CustomerId = customer.Id;
                        // Reading Salesperson on a new sale may pick the configured default, which
                        // is then saved.
                        if (Salesperson != null)
                        {
                            sale.SalesmanId = Salesperson.Id;
                        }

                        // Index keeps the order on screen; the lines are loaded in this order.
                        for (int i = 0; i < SaleItems.Count; i++)
                        {
                            SaleItems[i].Index = i;
                        }

                        // Stock changes are written before the sale itself is saved.
                        if (_settings.Configuration.UseStockControl)
                        {
                            _productsCollection.SaveUpdateStock();
                        }

                        // Id 0 marks a sale not stored yet, including copies and conversions.
                        if (Sale.Id == 0)
                        {
                            _saveNewSale.SaveDocument(this);
                        }
                        else
                        {
                            _saveEditSale.SaveDocument(this);
                        }

                        // The window closes after either saver returns.
                        CurrentWindowService.CloseWindow();
                    }, param => !HasErrors && SaleItems.Count > 0 && SaleItems[0].Product != null);
                }

                return saveCommand;
            }
        }

        public ICommand WindowClosedCommand
        {
            get
            {
                if (closedWindowCommand == null)
                {
                    closedWindowCommand = new RelayCommand(param =>
                    {
                        // The command parameter must be the window itself; any other object makes
                        // this cast throw.
                        var window = (System.Windows.Window)param;

                        // A minimized window's size is not kept.
                        if (window.WindowState != System.Windows.WindowState.Minimized)
                        {
                            // Only the in-memory user settings change here; the values persist
                            // once those settings are saved.
                            DrabeNia.Properties.Settings.Default.DocumentDetailWindow_Height = window.ActualHeight;
                            DrabeNia.Properties.Settings.Default.DocumentDetailWindow_Width = window.ActualWidth;
                            DrabeNia.Properties.Settings.Default.DocumentDetailWindow_WindowState = (int)window.WindowState;
                        }
                    }, null);
                }
                return closedWindowCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A new document of the given type, dated today, due after the payment term, numbered by
        /// its type's numbering, with the fees that apply automatically.
        /// </summary>
        public void CreateNewSale(DocumentType documentType)
        {
            // TypeId is set before NextNumber runs, because NextNumber chooses the numbering by
            // sale.Type. double.Parse throws when the payment term is not a number; a term of 30
            // gives a due date 30 days after today.
            sale = new SaleModel
            {
                TypeId = (int)documentType,
                SaleDate = DateTime.Today,
                // PaymentTerm is a number of days kept as text.
                DueDate = DateTime.Today.AddDays(double.Parse(_settings.Configuration.PaymentTerm))
            };
            sale.Number = NextNumber(sale.SaleDate);

            SaleItems = new ObservableCollection<SaleItemDisplayModel>();
            SalePayments = new ObservableCollection<SalePaymentDisplayModel>();

            // Handlers go on before any line exists, so every line or fee added afterwards is
            // marked Added.
            SaleItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SaleItems_CollectionChanged);
            SalePayments.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PaymentsSource_CollectionChanged);

            // The fee view model shares this collection, so fee calculations see the same lines.
            CustomFeesViewModel.SaleItems = SaleItems;
            CustomFeesViewModel.DocumentType = documentType;
            // Fees marked to apply automatically are added only to new documents.
            CustomFeesViewModel.AddFeeAppliedAutomatically();

            // With no lines the totals are zero and the balance is 0, which counts as paid.
            CalculateSummary();
        }

        public void EditSale(SaleModel saleModel)
        {
            sale = saleModel;

            // The backing field is set instead of Customer, so the stored addresses are kept.
            customer = Customers.SingleOrDefault(s => s.Id == Sale.CustomerId);

            // The first stored billing address of this document; null when none is stored.
            address = _repository.AddressRepository.
                        Collection.
                        Where(s => s.TypeId == (int)AddressType.Billing && s.DocumentId == sale.Id).
                        FirstOrDefault();

            // A sale stored without a billing address gets one from the customer as they are now.
            if (address == null && customer != null)
            {
                address = new AddressModel
                {
                    DocumentId = sale.Id,
                    Name = customer.Name,
                    Data = GetAddressFromCustomer(_mapper.Map<CustomerModel>(customer)),
                    TypeId = (int)AddressType.Billing
                };
            }

            // Delivery may stay null here; the Delivery getter then supplies an empty one.
            delivery = _repository.AddressRepository.
                        Collection.
                        Where(s => s.TypeId == (int)AddressType.Delivery && s.DocumentId == sale.Id).
                        FirstOrDefault();

            SaleItems = new ObservableCollection<SaleItemDisplayModel>();
            SalePayments = new ObservableCollection<SalePaymentDisplayModel>();

            // Stored payments are added before the handler exists, so they keep their stored state
            // and are not marked Added.
            foreach (var payment in _repository.SalePaymentRepository.Collection.Where(s => s.SaleId == Sale.Id))
            {
                SalePayments.Add(new SalePaymentDisplayModel
                {
                    Payment = payment,
                    CalculateBalance = new Action(CalculateBalance)
                });
            }

            CustomFeesViewModel.SaleItems = SaleItems;
            CustomFeesViewModel.DocumentType = sale.Type;

            // Stored fee lines come back as ordinary lines, placed according to their fee.
            LoadDocumentItems();
            CalculateSummary();

            // Handlers are attached after the stored lines and payments are loaded, so those keep
            // their own state.
            SaleItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SaleItems_CollectionChanged);
            SalePayments.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PaymentsSource_CollectionChanged);

            // The notes indicator is set once from the loaded notes.
            ExclamationImageVisibility = !string.IsNullOrEmpty(AdditionalNotes);
        }

        /// <summary>
        /// A new document of the given type made from a stored one: the same type for a similar
        /// document, or a quotation or proforma made into an invoice, or an invoice into a credit
        /// invoice. It is loaded under the source id, so its lines and addresses are read from the
        /// source; payments are not copied. It is dated today and takes the next number of its
        /// type; a credit invoice is linked to its invoice and carries negative prices. Stock
        /// moves at once for the types that move it.
        /// </summary>
        public void CreateSimilar(SaleModel saleModel, DocumentType documentType)
        {
            // The model passed in becomes the new document itself, so the caller's instance is
            // changed in place.
            sale = saleModel;
            // The source type is kept before TypeId changes, because both credit checks below need
            // it.
            var sourceType = sale.Type;

            customer = Customers.SingleOrDefault(s => s.Id == Sale.CustomerId);

            address = _repository.AddressRepository.
                        Collection.
                        Where(s => s.TypeId == (int)AddressType.Billing && s.DocumentId == sale.Id).
                        FirstOrDefault();

            delivery = _repository.AddressRepository.
                        Collection.
                        Where(s => s.TypeId == (int)AddressType.Delivery && s.DocumentId == sale.Id).
                        FirstOrDefault();

            // A credit invoice made from a credit invoice keeps the source's ParentId rather than
            // pointing at the source.
            if (documentType == DocumentType.CreditInvoice && sourceType != DocumentType.CreditInvoice)
            {
                sale.ParentId = sale.Id;
            }

            // The type is set before NextNumber, so the number comes from the new type's
            // numbering.
            sale.TypeId = (int)documentType;
            sale.Paid = false;
            sale.SaleDate = DateTime.Today;
            sale.DueDate = DateTime.Today.AddDays(double.Parse(_settings.Configuration.PaymentTerm));
            sale.Number = NextNumber(sale.SaleDate);

            SaleItems = new ObservableCollection<SaleItemDisplayModel>();
            SalePayments = new ObservableCollection<SalePaymentDisplayModel>();

            CustomFeesViewModel.SaleItems = SaleItems;
            CustomFeesViewModel.DocumentType = documentType;

            LoadDocumentItems();
            CalculateSummary();

            SaleItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SaleItems_CollectionChanged);
            SalePayments.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PaymentsSource_CollectionChanged);

            if (documentType == DocumentType.CreditInvoice && sourceType != DocumentType.CreditInvoice)
            {
                foreach (var item in SaleItems)
                {
                    // For example, a unit price of 25 becomes -25 and a discount of 2 becomes -2.
                    item.UnitPrice = item.UnitPrice * -1;
                    item.Discount = item.Discount * -1;
                }
            }

            // GetStockDirection returns 0 for types that move no stock, and that skips the update.
            if (_settings.Configuration.UseStockControl && SaleItemDisplayModel.GetStockDirection(documentType) != 0)
            {
                _productsCollection.UpdateStockFromDocumentItems(SaleItems, documentType);
            }

            //Create new Id after Item and payments are set
            saleModel.Id = 0;
        }

        /// <summary>
        /// The next number of the type's numbering for the date, found as the numbering settings
        /// find it.
        /// </summary>
        private string NextNumber(DateTime date)
        {
            INumerationSettings numerationSettings;

            // Any type not listed, Invoice included, uses the invoice numbering.
            switch (sale.Type)
            {
                case DocumentType.CreditInvoice:
                    numerationSettings = _locator.Get<CreditInvoiceSettings>();
                    break;
                case DocumentType.Proforma:
                    numerationSettings = _locator.Get<ProformaSettings>();
                    break;
                case DocumentType.Quotation:
                    numerationSettings = _locator.Get<QuotationSettings>();
                    break;
                case DocumentType.Receipt:
                    numerationSettings = _locator.Get<ReceiptSettings>();
                    break;
                default:
                    numerationSettings = _locator.Get<InvoiceSettings>();
                    break;
            }

            // A new settings view model is built on every call.
            return new NumerationSettingsViewModel(numerationSettings, _repository).Change(date);
        }

        /// <summary>
        /// Only the first entry of NewItems is handled, so lines come and go one at a time. Lines
        /// flagged IsEditing are being reordered and are left alone.
        /// </summary>
        private void SaleItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                var item = e.NewItems[0] as SaleItemDisplayModel;

                if (item != null && item.IsEditing == false)
                {
                    // Added tells deleteItem that a line never stored can be dropped without being
                    // recorded.
                    item.State = ItemState.Added;
                    item.DocumentType = Sale.Type;
                    item.MessageService = _messageService;
                    item.Settings = _settings;
                    // Callbacks are set again even when the creator already set them, so lines
                    // added from outside this class also report their changes.
                    item.ItemChanged = ItemChanged;
                }
            }

            // A line removed from the bound collection, for example by the grid, still needs its
            // removal recorded and its stock returned.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                var item = e.OldItems[0] as SaleItemDisplayModel;

                if (item != null && item.IsEditing == false)
                {
                    // deleteItem records the line, returns its stock and recalculates totals; its
                    // own Remove call does nothing when the line is already gone.
                    deleteItem(item);
                }
            }
        }

        private void PaymentsSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Unlike the line handler, this casts directly, so only SalePaymentDisplayModel
                // objects may be added.
                var item = (SalePaymentDisplayModel)e.NewItems[0];

                // A new sale's id is still 0 here; saving it sets the id on its payments.
                item.Payment.SaleId = Sale.Id;
                item.CalculateBalance = new Action(CalculateBalance);
                item.State = ItemState.Added;
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                var item = (SalePaymentDisplayModel)e.OldItems[0];

                // A payment added and removed before saving was never stored.
                if (item.State != ItemState.Added)
                {
                    // A stored payment is kept in RemovedPayments so saving can delete it.
                    item.State = ItemState.Removed;
                    RemovedPayments.Add(item);
                }
            }

            // Runs after every kind of change, not only adds and removes.
            CalculateBalance();
        }

        /// <summary>
        /// The street, then the city line, then the country and the tax number, skipping empty
        /// parts. With the postal code first the city line reads "code  city  state", otherwise
        /// "city, state, code".
        /// </summary>
        private string GetAddressFromCustomer(CustomerModel customer)
        {
            // When only city and code are set, the default layout gives "City, Code" while the
            // code-first layout gives "Code  City  " with two trailing spaces.
            StringBuilder address = new StringBuilder();
            StringBuilder cityStateAndPostCode = new StringBuilder();

            if (!string.IsNullOrEmpty(customer.Address))
            {
                // The street line always ends in a line break, so a customer with a street but no
                // city parts yields text ending in a line break unless a country or tax number
                // follows.
                address.Append(customer.Address).AppendLine();
            }

            if (_settings.Configuration.ShowPostalCodeBeforeCity)
            {
                if (!string.IsNullOrEmpty(customer.PostCode))
                {
                    cityStateAndPostCode.Append($"{customer.PostCode}  ");
                }

                if (!string.IsNullOrEmpty(customer.City))
                {
                    cityStateAndPostCode.Append($"{customer.City}  ");
                }

                if (!string.IsNullOrEmpty(customer.State))
                {
                    cityStateAndPostCode.Append($"{customer.State}");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(customer.City))
                {
                    cityStateAndPostCode.Append($"{customer.City}");
                }

                if (!string.IsNullOrEmpty(customer.State))
                {
                    // The comma goes in only when something comes before it, so a missing city
                    // gives "State, Code" with no leading comma.
                    if (!string.IsNullOrEmpty(cityStateAndPostCode.ToString()))
                    {
                        cityStateAndPostCode.Append(", ");
                    }

                    cityStateAndPostCode.Append($"{customer.State}");
                }

                if (!string.IsNullOrEmpty(customer.PostCode))
                {
                    if (!string.IsNullOrEmpty(cityStateAndPostCode.ToString()))
                    {
                        cityStateAndPostCode.Append(", ");
                    }

                    cityStateAndPostCode.Append($"{customer.PostCode}");
                }
            }

            address.Append(cityStateAndPostCode.ToString());

            if (!string.IsNullOrEmpty(customer.Country))
            {
                address.AppendLine().Append(customer.Country);
            }

            if (!string.IsNullOrEmpty(customer.TaxNumber))
            {
                address.AppendLine().Append(customer.TaxNumber);
            }

            return address.ToString();
        }

        /// <summary>
        /// A balance of zero or less counts as paid; a credit invoice carries negative amounts, so
        /// there zero or more counts as paid. Unpaid shows light coral until the due date and red
        /// after it.
        /// </summary>
        private void CalculateBalance()
        {
            Paid = SalePayments.Sum(s => s.Amount);

            // For example, 100 due with payments of 40 and 60 gives 0, which counts as paid. A
            // credit invoice of -100 with -30 paid gives -70 and stays unpaid.
            Balance = TotalDue - Paid;

            if ((Sale.Type != DocumentType.CreditInvoice && Balance <= 0) || (Sale.Type == DocumentType.CreditInvoice && Balance >= 0))
            {
                isPaid = true;
                PaidColor = nameof(Brushes.PaleGreen);
            }
            else
            {
                // A due date of today still counts as not overdue and shows light coral.
                if (DueDate >= DateTime.Today)
                {
                    isPaid = false;
                    PaidColor = nameof(Brushes.LightCoral);
                }
                else
                {
                    isPaid = false;
                    PaidColor = nameof(Brushes.Red);
                }
            }
        }

        private void ItemChanged(IItemChanged item)
        {
            // The tax method is fetched from the locator on every change.
            _locator.Get<ITaxMethod>().CalculateTaxes(item);
            // Automatic fees of a new document follow the lines, so percentages are taken on them.
            if (CustomFeesViewModel.FeeItems.Any())
            {
                CustomFeesViewModel.RefreshAuotFees();
            }
            CalculateSummary();
        }

        private void AddItemBarocode(ProductDisplayModel product)
        {
            if (product != null)
            {
                // Scanning a code already on the sale adds 1 to that line.
                var item = SaleItems.Where(x => x.Code == product.Code).FirstOrDefault();

                if (item != null)
                {
                    // No summary runs here; totals follow only through the line's own change
                    // handling.
                    item.Quantity += 1;
                }
                else
                {
                    var newItem = new SaleItemDisplayModel
                    {
                        DocumentType = Sale.Type,
                        MessageService = _messageService,
                        Settings = _settings,
                        Product = product,
                        Quantity = 1,
                        ItemChanged = ItemChanged
                    };

                    SaleItems.Add(newItem);
                    // As in AddItemCommand, Add marks the line Added and ItemChanged then computes
                    // its taxes and the totals.
                    newItem.ItemChanged(newItem);
                }
            }
        }

        /// <summary>
        /// SubTotal and Total count the lines and fees placed OnTop or Include; fees placed Exclude
        /// are added only to TotalDue, which is rounded to the configured decimal places.
        /// </summary>
        private void CalculateSummary()
        {
            // For example, lines of 100 net and 120 gross placed OnTop plus an Exclude fee of 5
            // give SubTotal 100, Total 120, TaxTotal 20 and TotalDue 125.
            SubTotal = SaleItems.
                        Concat(CustomFeesViewModel.FeeItems).
                        Where(s => s.Placement == FeePlacementType.OnTop || s.Placement == FeePlacementType.Include).
                        Sum(s => s.SubTotal);

            Total = SaleItems.
                        Concat(CustomFeesViewModel.FeeItems).
                        Where(s => s.Placement == FeePlacementType.OnTop || s.Placement == FeePlacementType.Include).
                        Sum(s => s.Total);

            TaxTotal = Total - SubTotal;

            // TaxItems is rebuilt on every read, so a change notification is enough for the view
            // to refresh it.
            OnPropertyChanged(nameof(TaxItems));

            // Only TotalDue is rounded; SubTotal and Total keep the precision of the line sums.
            TotalDue = Math.Round(Total +
                                  SaleItems.
                                  Concat(CustomFeesViewModel.FeeItems).
                                  Where(s => s.Placement == FeePlacementType.Exclude).
                                  Sum(s => s.Total), _settings.DecimalPlaces);

            // The balance depends on TotalDue, so it is recalculated last.
            CalculateBalance();
        }

        private void ChangeAddress()
        {
            if (customer != null)
            {
                // The addresses are replaced rather than edited, so manual edits to either address
                // are lost when the customer changes.
                Address = new AddressModel
                {
                    DocumentId = Sale.Id,
                    Name = customer.Name,
                    Data = GetAddressFromCustomer(_mapper.Map<CustomerModel>(customer)),
                    TypeId = (int)AddressType.Billing
                };

                // The delivery address takes the customer's stored delivery name and text as they
                // are, without the formatting the billing address gets.
                Delivery = new AddressModel
                {
                    DocumentId = Sale.Id,
                    Name = customer.DeliveryName,
                    Data = customer.DeliveryAddress,
                    TypeId = (int)AddressType.Delivery
                };
            }
        }

        /// <summary>
        /// Reads the lines of the document whose id Sale.Id holds, in saved Index order. The joined
        /// query is materialised with ToList before the display models are built. Take(1) means a
        /// product with several fees uses only the first fee's placement.
        /// </summary>
        private void LoadDocumentItems()
        {
            // Inner joins drop a stored line whose tax rates or product are missing. A product
            // without a fee is placed OnTop.
            foreach (var item in (from details in _repository.SaleDetailRepository.Collection
                                  join tax in _repository.TaxRateRepository.Collection on details.TaxRateId equals tax.Id
                                  join tax2 in _repository.TaxRateRepository.Collection on details.TaxRate2Id equals tax2.Id
                                  join tax3 in _repository.TaxRateRepository.Collection on details.TaxRate3Id equals tax3.Id
                                  join product in _productsCollection.Products on details.ProductId equals product.Id
                                  join fee in _repository.CustomFeeRepository.Collection on product.Id equals fee.ProductId into temp
                                  from f in temp.Take(1).DefaultIfEmpty()
                                  where details.SaleId == Sale.Id
                                  orderby details.Index ascending
                                  select new
                                  {
                                      detail = details,
                                      product,
                                      tax,
                                      tax2,
                                      tax3,
                                      f
                                  }).ToList().Select(s => new SaleItemDisplayModel(s.detail, s.product, s.tax, s.tax2, s.tax3, _settings)
                                  {
                                      MessageService = _messageService,
                                      Settings = _settings,
                                      DocumentType = (DocumentType)sale.TypeId,
                                      Placement = s.f != null ? (FeePlacementType)s.f.PlacementId : FeePlacementType.OnTop
                                  }).ToList())
            {
                SaleItems.Add(item);
                // Set after Add, so loading a line does not recalculate it.
                item.ItemChanged = ItemChanged;
            }
        }

        /// <summary>
        /// A line never stored is simply dropped; a stored one is kept in RemovedSaleItems, flagged
        /// Removed, so saving deletes it. The stock the line moved is moved back.
        /// </summary>
        private void deleteItem(SaleItemDisplayModel saleItem)
        {
            if (saleItem.State != ItemState.Added)
            {
                saleItem.State = ItemState.Removed;
                RemovedSaleItems.Add(saleItem);
            }

            if (_settings.Configuration.UseStockControl)
            {
                // Only stock-controlled goods are moved back; services and lines without a product
                // are skipped.
                if (saleItem.Product != null && saleItem.Product.TypeId == (int)ProductType.Product && saleItem.Product.StockControl == true)
                {
                    // The change is quantity times stock direction, negated: a quantity of 3 with
                    // direction -1 passes 3.
                    saleItem.Product.StockChanged(saleItem.Quantity * saleItem.StockDirection * -1);
                }
            }

            // Remove returns false and changes nothing when the line is no longer in the
            // collection.
            SaleItems.Remove(saleItem);

            CalculateSummary();
        }

        #endregion
    }
}
