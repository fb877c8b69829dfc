/*
 * Backs the dialog where a purchase invoice from a supplier is created, copied or edited, and
 * keeps its line items, fees, payments, totals and balance consistent while the user works. One of
 * CreateNewPurchase, EditPurchase or CreateSimilar must run first, because nearly every property
 * reads or writes the shared purchase model. Item and payment collection events, item change
 * callbacks and barcode input all flow into CalculateSummary, which updates the totals and then
 * calls CalculateBalance for the paid state and colour. SaveCommand validates the invoice, asks
 * for confirmation where needed, and hands the whole view model to ISavePurchase.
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
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Services;
using DrabeNia.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;

namespace DrabeNia.Modules.Purchases.ViewModel
{
    /// <summary>
    /// Holds the working purchase together with the lists the dialog binds to, and records removed
    /// items and payments so the save service can tell new, existing and deleted rows apart.
    /// </summary>
    public class PurchaseViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Set only by CalculateBalance, from whether the balance has reached zero, and copied into
        /// purchase.Paid when the invoice is saved.
        /// </summary>
        private bool isPaid;
        private readonly IDialogService dialogService;
        private readonly IRepository _repository;
        private readonly IMessageService _messageService;
        private readonly IViewModelLocator _locator;
        private readonly IProductCollection _productsCollection;
        private readonly ISettings _settings;
        private readonly ISavePurchase _savePurchase;
        /// <summary>
        /// Taken from the locator in the constructor rather than injected, and read by the
        /// permission checks in the add-item and select-supplier commands.
        /// </summary>
        private readonly ISession session;
        private readonly IMapper _mapper;
        private readonly IUiService _uiServices;

        /// <summary>
        /// Backing field for the injected barcode control; its setter also subscribes this view
        /// model to barcode events.
        /// </summary>
        private InputBarcodeControlPurchaseViewModel inputBarcodeViewModel;

        /// <summary>
        /// A mapped copy of the purchase, taken in EditPurchase, that SaveCommand compares against
        /// to decide whether to ask before saving changes. It stays null for new and copied
        /// purchases, whose Id skips that comparison.
        /// </summary>
        private PurchaseModel purchaseModelUnchaged;
        private PurchaseModel purchase;

        /// <summary>
        /// Queues of persisted rows the user deleted, kept with State set to Removed so the save
        /// step can delete them from the store.
        /// </summary>
        private ObservableCollection<PurchaseItemDisplayModel> removedItems;
        private ObservableCollection<PurchasePaymentItemViewModel> removedPayments;

        private ObservableCollection<CustomerDisplayModel> customers;
        private CustomerDisplayModel supplier;

        private List<SalesmanModel> salesmen;
        private SalesmanModel salesperson;

        private AddressModel address;
        private AddressModel delivery;

        private List<PaymentMethodModel> paymentMethods;
        private PaymentMethodModel paymentMethod;

        /// <summary>
        /// Recomputed by CalculateBalance as TotalDue minus the sum of payment amounts, with paid
        /// holding that sum.
        /// </summary>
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
        /// Title shown by the dialog host, taken from the localized resources.
        /// </summary>
        public override string DialogTitle { get; set; } = Resources.PurchaseInvoice;

        /// <summary>
        /// Only stores the dependencies; the purchase and its collections are built later by
        /// CreateNewPurchase, EditPurchase or CreateSimilar.
        /// </summary>
        public PurchaseViewModel(IDialogService dialogService,IRepository repository, IMessageService messageService, IViewModelLocator locator, IProductCollection productsCollection, ISettings settings, IMapper mapper, ISavePurchase savePurchase, IUiService uiServices)
        {
            this.dialogService = dialogService;
            _repository = repository;
            _messageService = messageService;
            _locator = locator;
            _productsCollection = productsCollection;
            _settings = settings;
            session = locator.Get<ISession>();
            _mapper = mapper;
            _savePurchase = savePurchase;
            _uiServices = uiServices;
        }

        /// <summary>
        /// Filled by Ninject property injection after construction, so it is available by the time
        /// one of the set-up methods runs.
        /// </summary>
        [Inject]
        public InputKeysViewModel Keys { get; set; }

        /// <summary>
        /// Provides the fee rows that CalculateSummary adds to the item totals, and receives
        /// PurchaseItems from each set-up method.
        /// </summary>
        [Inject]
        public CustomFeesPurchaseViewModel CustomFeesViewModel { get; set; }

        [Inject]
        public InputBarcodeControlPurchaseViewModel InputBarcodeViewModel
        {
            get { return inputBarcodeViewModel; }
            set
            {
                inputBarcodeViewModel = value;
                // Every barcode the control resolves to a product is routed to AddItemBarocode,
                // which either raises the quantity of a matching line or adds a new one.
                inputBarcodeViewModel.InputBarcodeChanged += AddItemBarocode;
            }
        }

        public PurchaseModel Purchase => purchase;

        public ObservableCollection<PurchaseItemDisplayModel> PurchaseItems { get; set; }

        /// <summary>
        /// Created lazily on first use so a dialog with no deletions never allocates it; deleteItem
        /// fills it with persisted lines the user removed.
        /// </summary>
        public ObservableCollection<PurchaseItemDisplayModel> RemovedItems
        {
            get
            {
                if (removedItems == null)
                {
                    removedItems = new ObservableCollection<PurchaseItemDisplayModel>();
                }
                return removedItems;
            }
        }

        public ObservableCollection<PurchasePaymentItemViewModel> PaymentItems { get; set; }

        public ObservableCollection<PurchasePaymentItemViewModel> RemovedPayments
        {
            get
            {
                if (removedPayments == null)
                {
                    removedPayments = new ObservableCollection<PurchasePaymentItemViewModel>();
                }
                return removedPayments;
            }
        }

        public PurchasePaymentItemViewModel SelectedPayment { get; set; }

        /// <summary>
        /// Built once and then cached: all customers are mapped to display models, reduced to
        /// suppliers and sorted by name. SelectContractorCommand appends to this same cached list
        /// when the chosen supplier is not in it yet.
        /// </summary>
        public ObservableCollection<CustomerDisplayModel> Customers
        {
            get
            {
                if (customers == null)
                {
                    customers = _mapper.Map<ObservableCollection<CustomerDisplayModel>>(_repository.CustomerRepository.Collection).
                        Where(s => s.IsSupplier).
                        OrderBy(s => s.Name).ToObservableCollection();
                }
                return customers;
            }
        }

        /// <summary>
        /// The setter clears the missing-supplier error that SaveCommand raises and, through
        /// ChangeAddress, rebuilds both addresses from the new supplier. EditPurchase writes the
        /// backing field directly instead, so that the stored addresses of an existing invoice are
        /// not replaced.
        /// </summary>
        public CustomerDisplayModel Customer
        {
            get
            {
                return supplier;
            }
            set
            {
                supplier = value;
                RemoveError(nameof(Customer));
                OnPropertyChanged(nameof(Customer));
                ChangeAddress();
            }
        }

        /// <summary>
        /// Re-queried on each read: only products or services that are marked as purchase items and
        /// are not inactive, sorted by name.
        /// </summary>
        public ObservableCollection<ProductDisplayModel> Products => _productsCollection.Products.Where(s => (s.TypeId == (int)ProductType.Product || s.TypeId == (int)ProductType.Service) && s.PurchaseItem == true && s.Inactive != true).OrderBy(x => x.Name).ToObservableCollection();

        /// <summary>
        /// Cached after the first read. Inactive salesmen are left out except the one already
        /// recorded on this purchase, so an older invoice can still show its salesman. Purchase
        /// must already be set.
        /// </summary>
        public List<SalesmanModel> Salesmen
        {
            get
            {
                if (salesmen == null)
                {
                    salesmen = _repository.SalesmanRepository.Collection.
                    Where(s => s.IsActive || s.Id == Purchase.UserId.GetValueOrDefault()).
                    OrderBy(s => s.Name).
                    ToList();
                }

                return salesmen;
            }
        }

        public SalesmanModel Salesperson
        {
            get
            {
                // An existing purchase looks up its stored user; a new one takes the default
                // salesman from configuration. When the lookup finds nothing, the field stays null
                // and the lookup runs again on the next read.
                if (salesperson == null && Purchase.Id > 0)
                {
                    if (Purchase.UserId.HasValue)
                    {
                        salesperson = Salesmen.
                        Where(s => s.Id == Purchase.UserId.Value).
                        FirstOrDefault();
                    }
                }
                else if (salesperson == null)
                {
                    salesperson = Salesmen.
                        Where(s => s.Id == _settings.Configuration.DefaultSalesmanID).
                        FirstOrDefault();
                }

                return salesperson;
            }
            set
            {
                salesperson = value;
                // Copies the selection into the model right away; the value is dereferenced, so it
                // must not be null.
                purchase.UserId = salesperson.Id;
                OnPropertyChanged(nameof(Salesperson));
            }
        }

        /// <summary>
        /// When nothing was loaded or built from a supplier, an empty own-type address tied to the
        /// current purchase Id is created on first read, so bindings never see null.
        /// </summary>
        public AddressModel Address
        {
            get
            {
                if (address == null)
                {
                    address = new AddressModel()
                    {
                        DocumentId = Purchase.Id,
                        TypeId = (int)AddressType.Own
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
        /// Works like Address but with the purchase-delivery type; CopyAddressCommand and
        /// ChangeAddress replace it as a whole.
        /// </summary>
        public AddressModel Delivery
        {
            get
            {
                if (delivery == null)
                {
                    delivery = new AddressModel()
                    {
                        DocumentId = Purchase.Id,
                        TypeId = (int)AddressType.PurchaseDelivery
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
        /// For an existing purchase this returns the stored method. For a new one it picks the
        /// first method flagged IsDefault and writes its Id into the model, so a new invoice gets a
        /// payment method even if the user never touches the selector.
        /// </summary>
        public PaymentMethodModel PaymentMethod
        {
            get
            {
                if (paymentMethod == null && Purchase.Id > 0)
                {
                    if (Purchase.PaymentMethodId.HasValue)
                    {
                        paymentMethod = PaymentMethods.
                        Where(s => s.Id == Purchase.PaymentMethodId.Value).
                        FirstOrDefault();
                    }
                }
                else if (paymentMethod == null)
                {
                    paymentMethod = PaymentMethods.
                        Where(s => s.IsDefault).
                        FirstOrDefault();

                    if (paymentMethod != null)
                    {
                        purchase.PaymentMethodId = paymentMethod.Id;
                    }
                }

                return paymentMethod;
            }
            set
            {
                paymentMethod = value;
                // The setter dereferences the value to store its Id, so a null selection is not
                // expected.
                purchase.PaymentMethodId = paymentMethod.Id;
                OnPropertyChanged(nameof(PaymentMethod));
            }
        }

        public DateTime PurchaseDate
        {
            get
            {
                return purchase.PurchaseDate;
            }
            set
            {
                purchase.PurchaseDate = value;
                OnPropertyChanged(nameof(PurchaseDate));
            }
        }

        public DateTime PaymentDueDate
        {
            get
            {
                return purchase.DueDate;
            }
            set
            {
                purchase.DueDate = value;
                OnPropertyChanged(nameof(PaymentDueDate));
                // Recalculates because the balance colour depends on whether the due date has
                // passed: with a balance still open, moving the due date from tomorrow to
                // yesterday turns LightCoral into Red.
                CalculateSummary();
            }
        }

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

        public string PurchaseMessage
        {
            get
            {
                return purchase.Message;
            }
            set
            {
                purchase.Message = value;
                OnPropertyChanged(nameof(PurchaseMessage));
            }
        }

        public string Number
        {
            get
            {
                return purchase.Number;
            }
            set
            {
                purchase.Number = value;
                OnPropertyChanged(nameof(Number));
            }
        }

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
        /// Loaded once from the repository and cached for the item rows to choose from.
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
        /// Rebuilt on every read and re-announced by CalculateSummary. Each item with a first tax
        /// rate adds three entries, one for each of its rate slots, so TaxRate2 and TaxRate3 are
        /// dereferenced for those items too.
        /// </summary>
        public List<TaxItem> TaxItems
        {
            get
            {
                var list = new List<TaxItem>();

                foreach (var item in PurchaseItems.Where(s => s.TaxRate != null))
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

                // Entries with Id 1 are dropped, and the rest are merged by Id and display name
                // with their amounts added. Two items that each carry the same 20% rate, with tax
                // amounts 4 and 6, end up as one row of 10.
                return list.Where(c => c.Id != 1).
                        GroupBy(c => new { c.Id, c.Name }).
                        Select(g => new TaxItem { Id = g.Key.Id, Name = g.Key.Name, Amount = g.Sum(s => s.Amount) }).
                        ToList();

            }
        }

        /// <summary>
        /// Total and TotalDue are set by CalculateSummary and stored straight on the model, so the
        /// save step reads them from there.
        /// </summary>
        public decimal Total
        {
            get
            {
                return purchase.Total;
            }
            set
            {
                purchase.Total = value;
                OnPropertyChanged(nameof(Total));
            }
        }

        public decimal TotalDue
        {
            get
            {
                return purchase.TotalDue;
            }
            set
            {
                purchase.TotalDue = value;
                OnPropertyChanged(nameof(TotalDue));
            }
        }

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

        public string ReferenceNumber
        {
            get
            {
                return purchase.ReferenceNumber;
            }
            set
            {
                purchase.ReferenceNumber = value;
                OnPropertyChanged(nameof(ReferenceNumber));
            }
        }

        /// <summary>
        /// The custom field captions and visibility flags come straight from configuration and are
        /// read-only here; the values themselves are stored on the purchase.
        /// </summary>
        public string CustomTextField1Name
        {
            get
            {
                return _settings.Configuration.PurchaseCustomTextField1;
            }
        }

        public string CustomTextField2Name
        {
            get
            {
                return _settings.Configuration.PurchaseCustomTextField2;
            }
        }

        public string CustomTextField3Name
        {
            get
            {
                return _settings.Configuration.PurchaseCustomTextField3;
            }
        }

        public string CustomDateName
        {
            get
            {
                return _settings.Configuration.PurchaseCustomDateField;
            }
        }

        public bool ShowCustomDate
        {
            get
            {
                return _settings.Configuration.UsePurchaseCustomDateField;
            }
        }

        public bool ShowCustomTextField1
        {
            get
            {
                return _settings.Configuration.UsePurchaseCustomTextField1;
            }
        }

        public bool ShowCustomTextField2
        {
            get
            {
                return _settings.Configuration.UsePurchaseCustomTextField2;
            }
        }

        public bool ShowCustomTextField3
        {
            get
            {
                return _settings.Configuration.UsePurchaseCustomTextField3;
            }
        }

        public string CustomTextField1
        {
            get
            {
                return purchase.CustomField1;
            }
            set
            {
                purchase.CustomField1 = value;
                OnPropertyChanged(nameof(CustomTextField1));
            }
        }

        public string CustomTextField2
        {
            get
            {
                return purchase.CustomField2;
            }
            set
            {
                purchase.CustomField2 = value;
                OnPropertyChanged(nameof(CustomTextField2));
            }
        }

        public string CustomTextField3
        {
            get
            {
                return purchase.CustomField3;
            }
            set
            {
                purchase.CustomField3 = value;
                OnPropertyChanged(nameof(CustomTextField3));
            }
        }

        public DateTime CustomDate
        {
            get
            {
                // When the custom date is enabled and empty, today is written into the model, so
                // that date gets saved. When it is disabled, today is only returned and the model
                // stays null.
                if (!purchase.CustomDate.HasValue && _settings.Configuration.UsePurchaseCustomDateField)
                {
                    purchase.CustomDate = DateTime.Today;
                }
                else if (!purchase.CustomDate.HasValue)
                {
                    return DateTime.Today;
                }

                return purchase.CustomDate.Value;
            }
            set
            {
                purchase.CustomDate = value;
                OnPropertyChanged(nameof(CustomDate));
            }
        }

        #endregion

        #region Additional Information

        public string AdditionalNotes
        {
            get
            {
                return purchase.AdditionalNotes;
            }
            set
            {
                purchase.AdditionalNotes = value;
                OnPropertyChanged(nameof(AdditionalNotes));
            }
        }

        /// <summary>
        /// Raised by EditPurchase so the view re-reads it after loading; its value is only changed
        /// through the setter.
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

        /// <summary>
        /// The command object is created once and then reused. Its action runs a permission check,
        /// the product picker dialog, and finally the creation of a line item.
        /// </summary>
        public ICommand AddItemCommand
        {
            get
            {
                if (addItemCommand == null)
                {
                    addItemCommand = new RelayCommand(param =>
                    {
                        // With login enabled, only administrators and users with product access
                        // may add items; everyone else gets a stop message and nothing is added.
                        if (_settings.GlobalSettings.UseLogin && !session.CurrentUser.IsAdministrator && !session.CurrentUser.HasAccessToProducts)
                        {
                            _messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                            return;
                        }

                        // The product list is resolved with the current purchase passed in as the
                        // named argument purchaseViewModel, and the dialog size comes from stored
                        // user settings.
                        var productsList = _locator.Get<ProductListViewModel>("purchaseViewModel", Purchase);

                        var result = dialogService.ShowDialog(productsList, DrabeNia.Properties.Settings.Default.ProductsWindowHeight, DrabeNia.Properties.Settings.Default.ProductsWindowWidth, System.Windows.ResizeMode.CanResizeWithGrip);

                        if (result == true)
                        {
                            var item = new PurchaseItemDisplayModel
                            {
                                MessageService = _messageService,
                                Settings = _settings,
                                Product = productsList.SelectedProduct,
                                Quantity = productsList.Quantity,
                                UnitPrice = productsList.Price,
                                ItemChanged = ItemChanged
                            };

                            PurchaseItems.Add(item);
                            // Adding the item first lets the collection handler mark it Added and
                            // set its purchase type. The explicit callback then computes its taxes
                            // and refreshes the totals, since adding it does not do that.
                            item.ItemChanged(item);
                        }
                    }, null);
                }

                return addItemCommand;
            }
        }

        /// <summary>
        /// Opens the customer list limited to suppliers and makes the selected one the supplier of
        /// this invoice, with the same kind of permission check, here on customer access.
        /// </summary>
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
                        customersList.IsSupplier = true;

                        bool? result = dialogService.ShowDialog(customersList, DrabeNia.Properties.Settings.Default.CustomersWindowHeight, DrabeNia.Properties.Settings.Default.CustomersWindowWidth, System.Windows.ResizeMode.CanResizeWithGrip);

                        if (result == true)
                        {
                            // Looks the choice up in the cached list so the combo box gets the
                            // same instance; a supplier missing from the cache, for example one
                            // just created in the dialog, is appended first. Reading Customers
                            // here ensures the field is no longer null.
                            var customer = Customers.Where(x => x.Id == customersList.SelectedCustomer.Id).FirstOrDefault();

                            if (customer == null)
                            {
                                customer = customersList.SelectedCustomer;
                                customers.Add(customer);
                            }

                            // Going through the property setter clears the validation error and
                            // rebuilds the addresses.
                            Customer = customer;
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
                        // Builds the delivery address from the supplier name and the current own
                        // address text. Without a supplier it does nothing.
                        if (Customer != null)
                        {
                            Delivery = new AddressModel
                            {
                                DocumentId = Purchase.Id,
                                Name = Customer.Name,
                                Data = Address.Data,
                                TypeId = (int)AddressType.PurchaseDelivery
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
                            // The handler is detached while deleting because deleteItem removes
                            // the item from PurchaseItems itself. Otherwise the Remove event would
                            // call deleteItem again, queueing the line twice and reversing its
                            // stock twice.
                            PurchaseItems.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PurchaseItems_CollectionChanged);

                            deleteItem((PurchaseItemDisplayModel)param);

                            PurchaseItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PurchaseItems_CollectionChanged);
                        }
                    }, param => param is PurchaseItemDisplayModel);
                }

                return deleteItemCommand;
            }
        }

        /// <summary>
        /// Adds one payment that covers whatever is still owed: with a TotalDue of 250 and payments
        /// of 100, it adds a payment of 150 dated today. When the payments already reach or exceed
        /// TotalDue, it only shows a message.
        /// </summary>
        public ICommand PaidInFullCommand
        {
            get
            {
                if (paidInFullCommand == null)
                {
                    paidInFullCommand = new RelayCommand(param =>
                    {
                        var sum = PaymentItems.Sum(s => s.Amount);
                        var amount = TotalDue - sum;

                        if (amount > 0)
                        {
                            PaymentItems.Add(new PurchasePaymentItemViewModel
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
                    // The command can run only while there are no validation errors, at least one
                    // item exists, and the first item has a product. The AddError below therefore
                    // disables saving until a supplier is chosen.
                    saveCommand = new RelayCommand(param =>
                    {
                        if (Customer == null)
                        {
                            AddError(nameof(Customer), "Select Supplier.");
                            return;
                        }

                        // A number counts as a duplicate only for another purchase of the same
                        // supplier and only when it is non-empty. The user may still choose to save.
                        var exists = _repository.PurchaseRepository.Collection.Where(x => x.Id != purchase.Id && x.SupplierId == supplier.Id && !string.IsNullOrEmpty(x.Number) && x.Number.Equals(purchase.Number)).Any();

                        if (exists)
                        {
                            if(!_messageService.ShowQuestionMessage(MessageResources.Already_supplier_Invoice_exists))
                            {
                                return;
                            }
                        }

                        // The wait cursor is set before the remaining confirmations and the save
                        // calls.
                        _uiServices.WaitCursor();

                        // The paid flag and supplier Id are copied into the model before the
                        // change comparison, so they count as changes too.
                        purchase.Paid = isPaid;
                        purchase.SupplierId = supplier.Id;

                        //Check for changes if not a new purchase
                        if (purchase.Id != 0 && !purchase.Equals(purchaseModelUnchaged))
                        {
                            var result = _messageService.ShowQuestionMessage(MessageResources.DoYouWantToSaveChanges);

                            if (!result)
                            {
                                return;
                            }
                        }

                        // Stores the on-screen order in each item, and LoadDocumentItems sorts by
                        // this index when the invoice is opened again.
                        for (int i = 0; i < PurchaseItems.Count; i++)
                        {
                            PurchaseItems[i].Index = i;
                        }

                        // Stock changes kept in the product collection are saved only when stock
                        // control is on, and before the purchase itself.
                        if (_settings.Configuration.UseStockControl)
                        {
                            _productsCollection.SaveUpdateStock();
                        }

                        // An Id of 0 marks a purchase that has not been stored yet, which includes
                        // copies made by CreateSimilar.
                        if (Purchase.Id == 0)
                        {
                            _savePurchase.SaveNewPurchase(this);
                        }
                        else
                        {
                            _savePurchase.SaveEditPurchase(this);
                        }

                        // After the purchase is stored, supplier and purchase price data are saved
                        // from this view model, and then the dialog closes.
                        _savePurchase.SaveSupplierAndPurchasePrice(this);

                        CurrentWindowService.CloseWindow();
                    }, param => !HasErrors && PurchaseItems.Count > 0 && PurchaseItems[0].Product != null);
                }


                return saveCommand;
            }
        }

        /// <summary>
        /// Expects the closing Window as its parameter and stores its size and state in user
        /// settings. A minimized window is skipped so that its size is not remembered.
        /// </summary>
        public ICommand WindowClosedCommand
        {
            get
            {
                if (closedWindowCommand == null)
                {
                    closedWindowCommand = new RelayCommand(param =>
                    {
                        var window = (System.Windows.Window)param;

                        if (window.WindowState != System.Windows.WindowState.Minimized)
                        {
                            DrabeNia.Properties.Settings.Default.PurchaseDetailsWindow_Height = window.ActualHeight;
                            DrabeNia.Properties.Settings.Default.PurchaseDetailsWindow_Width = window.ActualWidth;
                            DrabeNia.Properties.Settings.Default.PurchaseDetailsWindow_WindowState = (int)window.WindowState;
                        }

                    }, null);
                }
                return closedWindowCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts a blank purchase dated today and due today, with empty collections whose change
        /// handlers are attached at once, so every later item or payment is treated as new.
        /// </summary>
        public void CreateNewPurchase()
        {
            purchase = new PurchaseModel
            {
                TypeId = (int)DocumentType.Purchase,
                PurchaseDate = DateTime.Today,
                DueDate = DateTime.Today
            };

            PurchaseItems = new ObservableCollection<PurchaseItemDisplayModel>();
            PaymentItems = new ObservableCollection<PurchasePaymentItemViewModel>();

            PurchaseItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PurchaseItems_CollectionChanged);
            PaymentItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PaymentsSource_CollectionChanged);

            CustomFeesViewModel.PurchaseItems = PurchaseItems;
            // The fee view model gets the live item list first, then adds the fees that apply
            // automatically. Totals are calculated last so that those fees are included.
            CustomFeesViewModel.AddFeeAppliedAutomatically();

            CalculateSummary();
        }

        /// <summary>
        /// Loads a stored purchase for editing. The collections are filled before their handlers
        /// are attached, so loaded items and payments are not marked Added.
        /// </summary>
        public void EditPurchase(PurchaseModel purchaseModel)
        {
            // The mapped copy stays untouched while the user edits, and SaveCommand compares the
            // live model against it.
            purchaseModelUnchaged = _mapper.Map<PurchaseModel>(purchaseModel);
            purchase = purchaseModel;

            // The backing field is set directly instead of the Customer setter, so the addresses
            // loaded below are not replaced by the supplier's current data.
            supplier = Customers.SingleOrDefault(s => s.Id == Purchase.SupplierId);

            // Either address can be missing in the store; the lazy getters then create an empty
            // one.
            address = _repository.AddressRepository.
                        Collection.
                        Where(s => s.TypeId == (int)AddressType.Own && s.DocumentId == purchase.Id).
                        FirstOrDefault();

            delivery = _repository.AddressRepository.
                        Collection.
                        Where(s => s.TypeId == (int)AddressType.PurchaseDelivery && s.DocumentId == purchase.Id).
                        FirstOrDefault();

            PurchaseItems = new ObservableCollection<PurchaseItemDisplayModel>();
            PaymentItems = new ObservableCollection<PurchasePaymentItemViewModel>();

            // Each stored payment gets the balance callback so that editing its amount updates the
            // balance.
            foreach (var payment in _repository.PurchasePaymentRepository.Collection.Where(s => s.PurchaseId == Purchase.Id))
            {
                PaymentItems.Add(new PurchasePaymentItemViewModel
                {
                    Payment = payment,
                    CalculateBalance = new Action(CalculateBalance)
                });
            }

            // Items are loaded before CalculateSummary, which then computes totals and the balance
            // from the stored lines and payments.
            LoadDocumentItems();
            CalculateSummary();

            PurchaseItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PurchaseItems_CollectionChanged);
            PaymentItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PaymentsSource_CollectionChanged);

            CustomFeesViewModel.PurchaseItems = PurchaseItems;

            OnPropertyChanged(nameof(ExclamationImageVisibility));
        }

        /// <summary>
        /// Starts a new purchase from an existing one by reusing its model object: supplier, own
        /// address and items are carried over, but not payments or the delivery address.
        /// </summary>
        public void CreateSimilar(PurchaseModel purchaseModel)
        {
            purchase = purchaseModel;

            supplier = Customers.SingleOrDefault(s => s.Id == Purchase.SupplierId);

            // The lookups here and in LoadDocumentItems filter by Purchase.Id, so they must run
            // while the model still holds the source Id.
            address = _repository.AddressRepository.
                        Collection.
                        Where(s => s.TypeId == (int)AddressType.Own && s.DocumentId == purchase.Id).
                        FirstOrDefault();

            PurchaseItems = new ObservableCollection<PurchaseItemDisplayModel>();
            PaymentItems = new ObservableCollection<PurchasePaymentItemViewModel>();

            LoadDocumentItems();
            CalculateSummary();

            PurchaseItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PurchaseItems_CollectionChanged);
            PaymentItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PaymentsSource_CollectionChanged);

            // With stock control on, the copied lines are applied to product stock right away,
            // because they will be stored as new lines.
            if (_settings.Configuration.UseStockControl)
            {
                _productsCollection.UpdateStockFromPurchaseItems(PurchaseItems);
            }

            CustomFeesViewModel.PurchaseItems = PurchaseItems;

            //Create new Id after Item and payments are set
            purchaseModel.Id = 0;
        }

        /// <summary>
        /// Only the first entry of NewItems or OldItems is handled, which matches the single Add
        /// and Remove calls made in this class.
        /// </summary>
        private void PurchaseItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                var item = e.NewItems[0] as PurchaseItemDisplayModel;

                // Items that report they are being edited are left alone; all others are marked
                // Added and wired to this view model's services and change callback.
                if (item != null && item.IsEditing == false)
                {
                    item.State = ItemState.Added;
                    item.PurchaseType = (DocumentType)Purchase.TypeId;
                    item.MessageService = _messageService;
                    item.Settings = _settings;
                    item.ItemChanged = ItemChanged;
                }
            }

            // A removal that did not come from DeleteItemCommand, whose handler is detached at
            // that point, still goes through deleteItem for queueing, stock reversal and totals.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                var item = e.OldItems[0] as PurchaseItemDisplayModel;

                if (item != null && item.IsEditing == false)
                {
                    deleteItem(item);
                }
            }
        }

        /// <summary>
        /// Every new payment is linked to the current purchase Id and marked Added. A removed
        /// payment is queued as Removed only if it was already stored, and a payment added and
        /// removed in the same session simply disappears.
        /// </summary>
        private void PaymentsSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                var item = (PurchasePaymentItemViewModel)e.NewItems[0];

                item.Payment.PurchaseId = Purchase.Id;
                item.CalculateBalance = new Action(CalculateBalance);
                item.State = ItemState.Added;
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                var item = (PurchasePaymentItemViewModel)e.OldItems[0];

                if (item.State != ItemState.Added)
                {
                    item.State = ItemState.Removed;
                    RemovedPayments.Add(item);
                }
            }

            // The balance is recalculated after any change to the collection, including changes
            // other than add and remove.
            CalculateBalance();
        }

        /// <summary>
        /// Builds the multi-line address text for the own address from the supplier fields,
        /// skipping empty ones, with country and tax number each on their own line after the
        /// locality.
        /// </summary>
        private string GetAddressFromCustomer(CustomerModel customer)
        {
            StringBuilder address = new StringBuilder();
            StringBuilder cityStateAndPostCode = new StringBuilder();

            if (!string.IsNullOrEmpty(customer.Address))
            {
                address.Append(customer.Address).AppendLine();
            }

            // With the post-code-first option, the parts are joined by two spaces (post code,
            // city, state); otherwise they are comma-separated (city, state, post code). When the
            // state is empty in the first style, trailing spaces remain.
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
        /// Sums all payment amounts into Paid and sets Balance to TotalDue minus Paid. With
        /// TotalDue 100 and payments 40 and 60, Balance is 0, the invoice counts as paid, and the
        /// colour is PaleGreen.
        /// </summary>
        private void CalculateBalance()
        {
            Paid = PaymentItems.Sum(s => s.Amount);

            Balance = TotalDue - Paid;

            // Overpayment, a negative balance, also counts as paid.
            if (Balance <= 0)
            {
                isPaid = true;
                PaidColor = nameof(Brushes.PaleGreen);
            }
            else
            {
                // With money still owed, a due date of today or later gives LightCoral, and a past
                // due date gives Red.
                if (PaymentDueDate >= DateTime.Today)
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

        /// <summary>
        /// Every item edit goes through here: a tax method is resolved on each call and applied to
        /// the item, and then the document totals are rebuilt.
        /// </summary>
        private void ItemChanged(IItemChanged item)
        {
            _locator.Get<ITaxMethod>().CalculateTaxes(item);
            CalculateSummary();
        }

        /// <summary>
        /// A scanned product is matched to an existing line by product code; a match only has its
        /// quantity raised by one, and otherwise a new line is added.
        /// </summary>
        private void AddItemBarocode(ProductDisplayModel product)
        {
            if (product != null)
            {
                var item = PurchaseItems.Where(x => x.Code == product.Code).FirstOrDefault();

                if (item != null)
                {
                    item.Quantity += 1;
                }
                else
                {
                    // A new scanned line starts with quantity 1 at the product's cost price, or 0
                    // when none is set, and is added and refreshed the same way as in
                    // AddItemCommand.
                    var newItem = new PurchaseItemDisplayModel
                    {
                        MessageService = _messageService,
                        Settings = _settings,
                        Product = product,
                        Quantity = 1,
                        UnitPrice = product.CostPrice.GetValueOrDefault(),
                        ItemChanged = ItemChanged
                    };

                    PurchaseItems.Add(newItem);
                    newItem.ItemChanged(newItem);
                }
            }
        }

        /// <summary>
        /// Items and fee rows are combined. OnTop and Include rows make up SubTotal and Total,
        /// while Exclude rows are added only to TotalDue, which is then rounded. With one item
        /// totalling 100 (OnTop) and an Exclude fee of 5, Total is 100 and TotalDue is 105.
        /// </summary>
        private void CalculateSummary()
        {
            SubTotal = new[] {
                                    PurchaseItems.
                                    Concat(CustomFeesViewModel.FeeItems).
                                    Where(s => s.Placement == FeePlacementType.OnTop || s.Placement == FeePlacementType.Include).
                                    Sum(s=>s.SubTotal)
                               }.Sum();

            Total = new[] {
                                PurchaseItems.
                                Concat(CustomFeesViewModel.FeeItems).
                                Where(s => s.Placement == FeePlacementType.OnTop || s.Placement == FeePlacementType.Include).
                                Sum(s=>s.Total)
                           }.Sum();

            // Announced here because TaxItems is computed on each read and does not notify by
            // itself.
            OnPropertyChanged(nameof(TaxItems));

            TotalDue = Math.Round(Total +
                                  new[] {
                                            PurchaseItems.
                                            Concat(CustomFeesViewModel.FeeItems).
                                            Where(s => s.Placement == FeePlacementType.Exclude).
                                            Sum(s=>s.Total)
                                       }.Sum(), _settings.DecimalPlaces);

            // Runs last because the balance depends on the TotalDue just computed.
            CalculateBalance();
        }

        /// <summary>
        /// Rebuilds both addresses from the selected supplier: the own address from the mapped
        /// customer fields, and the delivery address from the supplier's delivery name and text.
        /// With no supplier, the current addresses stay.
        /// </summary>
        private void ChangeAddress()
        {
            if (supplier != null)
            {
                Address = new AddressModel
                {
                    DocumentId = Purchase.Id,
                    Name = supplier.Name,
                    Data = GetAddressFromCustomer(_mapper.Map<CustomerModel>(supplier)),
                    TypeId = (int)AddressType.Own
                };

                Delivery = new AddressModel
                {
                    DocumentId = Purchase.Id,
                    Name = supplier.DeliveryName,
                    Data = supplier.DeliveryAddress,
                    TypeId = (int)AddressType.PurchaseDelivery
                };
            }
        }

        /// <summary>
        /// Loads the stored lines of the current purchase in saved Index order. Because the joins
        /// are inner joins, a line appears only when all three tax rate Ids and its product match
        /// existing rows.
        /// </summary>
        private void LoadDocumentItems()
        {
            foreach (var item in (from details in _repository.PurchaseDetailRepository.Collection
                                  join tax in _repository.TaxRateRepository.Collection on details.TaxRateId equals tax.Id
                                  join tax2 in _repository.TaxRateRepository.Collection on details.TaxRate2Id equals tax2.Id
                                  join tax3 in _repository.TaxRateRepository.Collection on details.TaxRate3Id equals tax3.Id
                                  join product in _productsCollection.Products on details.ProductId equals product.Id
                                  join fee in _repository.CustomFeeRepository.Collection on product.Id equals fee.ProductId into temp
                                  from f in temp.Take(1).DefaultIfEmpty()
                                  where details.PurchaseId == Purchase.Id
                                  orderby details.Index ascending
                                  select new
                                  {
                                      detail = details,
                                      product,
                                      tax,
                                      tax2,
                                      tax3,
                                      f
                                  }).ToList().Select(s => new PurchaseItemDisplayModel(s.detail, s.product, s.tax, s.tax2, s.tax3, _settings)
                                  {
                                      MessageService = _messageService,
                                      Settings = _settings,
                                      PurchaseType = (DocumentType)purchase.TypeId,
                                      Placement = s.f != null ? (FeePlacementType)s.f.PlacementId : FeePlacementType.OnTop
                                  }).ToList())
            {
                PurchaseItems.Add(item);
                // The change callback is set only after the item has been added.
                item.ItemChanged = ItemChanged;
            }
        }

        /// <summary>
        /// Used both by DeleteItemCommand and by the Remove handler. A line that was already stored
        /// is queued as Removed; a line added in this session is simply dropped.
        /// </summary>
        private void deleteItem(PurchaseItemDisplayModel purchaseItem)
        {
            if (purchaseItem.State != ItemState.Added)
            {
                purchaseItem.State = ItemState.Removed;
                RemovedItems.Add(purchaseItem);
            }

            // With stock control on, a stock-tracked product line has its quantity subtracted
            // again: removing a line of 3 units calls StockChanged with -3.
            if (_settings.Configuration.UseStockControl)
            {
                if (purchaseItem.Product != null && purchaseItem.Product.TypeId == (int)ProductType.Product)
                {
                    if (purchaseItem.Product.StockControl == true)
                    {
                        purchaseItem.Product.StockChanged(purchaseItem.Quantity * -1);
                    }
                }
            }

            // When the item was already removed by the collection itself, this Remove finds
            // nothing, and the totals are still recalculated.
            PurchaseItems.Remove(purchaseItem);

            CalculateSummary();
        }

        /// <summary>
        /// Writes the current supplier and the line's unit price into the first supplier record for
        /// the product, or creates that record if none exists. The local variable shadows the
        /// field, so the field is reached through this.
        /// </summary>
        private void UpdateSupplier(PurchaseItemDisplayModel item)
        {
            var supplier = _repository.SupplierRepository.Collection.Where(s => s.ProductId == item.Product.Id).FirstOrDefault();

            if (supplier != null)
            {
                supplier.CustomerId = this.supplier.Id;
                supplier.Cost = item.UnitPrice;

                _repository.SupplierRepository.Update(supplier);
            }
            else
            {
                _repository.SupplierRepository.Add(new SupplierModel
                {
                    CustomerId = this.supplier.Id,
                    ProductId = item.Product.Id,
                    Cost = item.UnitPrice
                });
            }
        }

        #endregion
    }
}
