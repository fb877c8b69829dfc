/*
 * Backs the dialog for creating or editing a sales document. It holds the header fields, the item
 * and payment lists, the customer and its addresses, and keeps subtotal, tax, total, paid amount
 * and balance current. One constructor starts a new document with a generated number and today's
 * dates; the other loads an existing document's items, payments and addresses from the repository.
 * Collection-change handlers wire each added item or payment to CalculateSummary or
 * CalculateBalance, and move removed entries that were already stored into RemovedItems and
 * RemovedPayments. Commands open dialogs to add products, shipping, discounts, customers and
 * payments. SaveCommand copies the fields onto the document, updates stock if enabled and hands
 * this view model to the injected ISaveDocument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Configuration;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using Ninject;

namespace DrabeNia.ViewModel
{
    public class DocumentDetailsViewModel : BaseDialogViewModel
    {
        #region Fields

        /// <summary>
        /// Public, unlike the other dependencies, so code outside this class can reach the dialog
        /// service used by the commands below.
        /// </summary>
        public IDialogService dialogService;
        private IRepository repository;
        private IMessageService messageService;
        /// <summary>
        /// Numbering scheme for this document type. It is resolved in each typed constructor and
        /// used for the initial number, by the IssueDate setter and by NumerationCommand.
        /// </summary>
        private INumeration numeration;
        private IViewModelLocator locator;
        /// <summary>
        /// Cached after the first AddCommand run, so later product pickers reuse the same dialog
        /// view model and its last selection.
        /// </summary>
        private ProductListViewModel productsListViewModel;
        private DocumentViewModel documentViewModel;
        /// <summary>
        /// Shared customer list. New customers are added here so other views see them, while the
        /// Customers property only exposes a filtered, sorted copy.
        /// </summary>
        private ICustomerCollection customersCollection;
        private IProductsCollection productsCollection;
        private ISettings settings;
        private ISaveDocument saveDocument;
        private ISession session;
        private ObservableCollection<ItemViewModel> documentItems;
        /// <summary>
        /// Items that were already stored and then taken off the document. They are kept, flagged
        /// Removed, so the save step and SaveUpdateStock can still see them.
        /// </summary>
        private ObservableCollection<ItemViewModel> removedItems;
        private ObservableCollection<PaymentItemViewModel> paymentsItems;
        /// <summary>
        /// Stored payments that were deleted in this dialog. They are flagged Removed for the
        /// saver, while payments added and deleted in the same session are simply dropped.
        /// </summary>
        private ObservableCollection<PaymentItemViewModel> removedPayments;
        private ObservableCollection<CustomerViewModel> customers;
        private List<Salesman> salesmen;
        private List<PaymentMethod> paymentMethods;
        private Address address;
        private Address delivery;
        private decimal balance;
        private CustomerViewModel customer;
        private string customerNameText;
        private PaymentMethod paymentMethod;
        private string documentMessage;
        private string number;
        private decimal paid;
        /// <summary>
        /// Set only by CalculateBalance and copied to Document.Paid on save.
        /// </summary>
        private bool isPaid = false;
        private decimal subTotal;
        private List<TaxRate> taxRates;
        private decimal taxTotal;
        /// <summary>
        /// Backing field of Total, the sum of item totals computed in CalculateSummary.
        /// </summary>
        private decimal m_amount;
        private Brush paidColor;
        private string purchaseOrder;
        private DateTime issueDate;
        private DateTime dueDate;
        private Salesman salesperson;
        private string customTextField1;
        private string customTextField2;
        private string customTextField3;
        private DateTime customDate;
        private string additionalNotes;
        /// <summary>
        /// Backs ExclamationImageVisibility. The edit constructor sets it to true when the loaded
        /// document has additional notes.
        /// </summary>
        private bool exclamationImageVisibility;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Shared setup for both public constructors: it stores the injected services and takes the
        /// live customer list from the customer collection. The session is resolved from the
        /// locator because it is not injected directly.
        /// </summary>
        public DocumentDetailsViewModel(
                IDialogService dialogService,
                IRepository repository,
                IMessageService messageService,
                IViewModelLocator locator,
                IProductsCollection productsCollection,
                ICustomerCollection customersCollection,
                ISettings settings,
                ISaveDocument saveDocument)
        {
                this.dialogService = dialogService;
                this.repository = repository;
                this.messageService = messageService;
                this.locator = locator;
                this.customersCollection = customersCollection;
                this.customers = customersCollection.Customers;
                this.productsCollection = productsCollection;
                this.settings = settings;
                this.saveDocument = saveDocument;
                this.session = locator.Get<ISession>();
        }

        /// <summary>
        /// Creates a new, unsaved document of the given type. The saver is the one bound under the
        /// name "SaveNew", which PaymentItems checks so that no payments are loaded for a document
        /// that has no ID yet.
        /// </summary>
        public DocumentDetailsViewModel(
                DocumentType documentType,
                IDialogService dialogService,
                IRepository repository,
                IMessageService messageService,
                IViewModelLocator locator,
                IProductsCollection productCollection,
                ICustomerCollection customersCollection,
                ISettings settings,
                [Named("SaveNew")] ISaveDocument saveDocument)
                : this(dialogService, repository, messageService, locator, productCollection, customersCollection, settings, saveDocument)
        {
            // The new document only gets its type here. Its ID stays 0 until saved, which the
            // IssueDate, PaymentMethod and Salesperson getters treat as "new".
            documentViewModel = new DocumentViewModel(new Document { TypeID = (int)documentType }, repository);

            issueDate = DateTime.Today;

            // PaymentTerm is text read as a number of days. For example "14" gives a due date two
            // weeks from today; text that is not a number makes double.Parse throw.
            dueDate = DateTime.Today.AddDays(double.Parse(Configuration.Configuration.Settings.PaymentTerm));

            customDate = DateTime.Today;

            // The numbering service is looked up by the enum name of the document type, so each
            // type has its own sequence.
            numeration = locator.Get<INumeration>(documentType.ToString());

            // The field is set directly rather than through Number, because nothing is bound yet
            // and no change notification is needed.
            number = numeration.GetDefaultFormat().GetNextNumber(DateTime.Today);

            // Subscribed last, so the empty lists created here start clean. From now on every add
            // or remove goes through the handlers.
            DocumentItems.CollectionChanged += DocumentItems_CollectionChanged;
            PaymentItems.CollectionChanged += PaymentsSource_CollectionChanged;
        }

        /// <summary>
        /// Opens an existing document for editing, with the saver bound under "SaveEdit". The steps
        /// are ordered: items are loaded before the change handlers are attached, and DueDate is
        /// assigned last so its setter recomputes totals from the loaded data.
        /// </summary>
        public DocumentDetailsViewModel(
                DocumentViewModel documentViewModel,
                IDialogService dialogService,
                IRepository repository,
                IMessageService messageService,
                IViewModelLocator locator,
                IProductsCollection productCollection,
                ICustomerCollection customersCollection,
                ISettings settings,
                [Named("SaveEdit")] ISaveDocument saveDocument)
                : this(dialogService, repository, messageService, locator, productCollection, customersCollection, settings, saveDocument)
        {
            numeration = locator.Get<INumeration>(documentViewModel.Type.ToString());
            this.documentViewModel = documentViewModel;

            // Runs before the CollectionChanged subscription below. Loaded items therefore keep
            // their stored state instead of being marked Added by DocumentItems_CollectionChanged.
            LoadDocumentItems();

            // Matches the document's customer ID against the shared list. If no customer matches,
            // the result is null; if two customers share the ID, SingleOrDefault throws.
            customer = customers.SingleOrDefault(s => s.ID == Document.CustomerID);

            foreach (var item in DocumentItems)
                item.CalculateSummary = CalculateSummary;

            // Looks for the stored contractor address of this document. If there is none, a new
            // one is built from the selected customer's name and formatted address.
            address = repository.Addresses.Collection.Where(s => s.Type == AddressType.Contractor && s.DocumentID == documentViewModel.ID).FirstOrDefault();
            if (address == null)
                address = new Address()
                {
                    DocumentID = Document.ID,
                    Name = customer.Name,
                    Data = GetAddressFromCustomer(customer.Customer),
                    Type = AddressType.Contractor,
                    TypeID = (int)AddressType.Contractor
                };

            // The delivery address may stay null here; the Delivery getter then creates an empty
            // one on first read.
            delivery = repository.Addresses.Collection.Where(s => s.Type == AddressType.Delivery && s.DocumentID == documentViewModel.ID).FirstOrDefault();

            DocumentItems.CollectionChanged += DocumentItems_CollectionChanged;
            // Reading PaymentItems here creates the list and, because the saver is not
            // SaveNewDocument, loads the stored payments before the handler is attached, so they
            // are not marked Added.
            PaymentItems.CollectionChanged += PaymentsSource_CollectionChanged;

            DocumentMessage = documentViewModel.Message;
            Number = documentViewModel.Number;
            // Assigned through the property on purpose: the DueDate setter calls CalculateSummary,
            // which fills SubTotal, TaxTotal and Total from the loaded items and then recomputes
            // the balance and paid color.
            DueDate = documentViewModel.DueDate;
            issueDate = documentViewModel.IssueDate;
            purchaseOrder = documentViewModel.PurchaseOrder;
            customTextField1 = documentViewModel.CustomField1;
            customTextField2 = documentViewModel.CustomField2;
            CustomTextField3 = documentViewModel.CustomField3;
            AdditionalNotes = documentViewModel.AdditionalNotes;
            if (!string.IsNullOrEmpty(additionalNotes))
                exclamationImageVisibility = true;
            // The custom date is taken from the document only when the feature is on. When it is
            // off, the field keeps the default DateTime value and SaveCommand does not write it
            // back.
            if (settings.Configuration.UseCustomDateField)
            {
                if (documentViewModel.CustomDate.HasValue)
                    customDate = documentViewModel.CustomDate.Value;
                else
                    customDate = DateTime.Today;
            }
        }
        #endregion

        #region Properties

        public DocumentViewModel Document { get { return documentViewModel;} }

        public ItemViewModel SelectedItem { get; set; }

        public PaymentItemViewModel SelectedPayment { get; set; }

        /// <summary>
        /// Created on first read, so either constructor can touch it before attaching handlers.
        /// </summary>
        public ObservableCollection<ItemViewModel> DocumentItems
        {
            get
            {
                if (documentItems == null)
                    documentItems = new ObservableCollection<ItemViewModel>();
                return documentItems;
            }
        }

        public ObservableCollection<ItemViewModel> RemovedItems
        {
            get
            {
                if (removedItems == null)
                    removedItems = new ObservableCollection<ItemViewModel>();
                return removedItems;
            }
        }

        /// <summary>
        /// Built on first read. For every saver except the exact SaveNewDocument type, it loads the
        /// stored payments of this document, wires each to CalculateBalance and computes the
        /// balance once.
        /// </summary>
        public ObservableCollection<PaymentItemViewModel> PaymentItems
        {
            get 
            { 
                if (paymentsItems == null)
                {
                    paymentsItems = new ObservableCollection<PaymentItemViewModel>();
                    if (saveDocument.GetType() != typeof(SaveNewDocument))
                    {
                        // Filters by Document.ID, so this needs documentViewModel to be assigned
                        // before the first read of the property.
                        foreach (var item in repository.Payments.Collection.Where(s => s.DocumentID == Document.ID))
                            paymentsItems.Add(new PaymentItemViewModel
                                {
                                    Payment = item,
                                    CalculateBalance = CalculateBalance
                                });
                        CalculateBalance();
                    }
                }
                return paymentsItems; 
            }
        }
        public ObservableCollection<PaymentItemViewModel> RemovedPayments
        {
            get 
            { 
                if (removedPayments == null)
                    removedPayments = new ObservableCollection<PaymentItemViewModel>();
                return removedPayments;
            }
        }

        /// <summary>
        /// Each read returns a new collection holding only entries with IsCustomer set, ordered by
        /// name. Changes made to the returned copy do not reach the backing list. The setter swaps
        /// the backing list and raises the change, so views read a fresh filtered copy.
        /// </summary>
        public ObservableCollection<CustomerViewModel> Customers
        {
            get 
            {
                return customers.Where(s => s.IsCustomer).OrderBy(s => s.Name).ToObservableCollection();
            }
            set
            {
                customers = value;
                OnPropertyChanged("Customers");
            }
        }

        /// <summary>
        /// Rebuilt from the shared product list on every read and limited to type IDs 1 and 2.
        /// </summary>
        public ObservableCollection<ProductViewModel> Products
        { 
            get 
            { 
                return productsCollection.Products.Where(s => s.TypeID == 1 || s.TypeID == 2)
                    .ToObservableCollection(); 
            }
        }

        /// <summary>
        /// Loaded from the repository on first read and cached for the life of the dialog, like
        /// PaymentMethods and TaxRates below.
        /// </summary>
        public List<Salesman> Salesmen
        {
            get
            {
                if (salesmen == null)
                    salesmen = repository.Salesmen.Collection.ToList();
                return salesmen;
            }
        }

        public List<PaymentMethod> PaymentMethods
        {
            get
            {
                if (paymentMethods == null)
                    paymentMethods = repository.PaymentMethods.Collection.ToList();
                return paymentMethods;
            }
        }

        /// <summary>
        /// Never returns null: if no contractor address exists yet, an empty one tied to this
        /// document is created and kept.
        /// </summary>
        public Address Address
        {
            get 
            {
                if (address == null)
                    address = new Address() 
                    { 
                        DocumentID = Document.ID,
                        Type = AddressType.Contractor,
                        TypeID = (int)AddressType.Contractor
                    };
                return address;
            }
            set
            {
                address = value;
                OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// Same lazy creation as Address, but for the delivery address type.
        /// </summary>
        public Address Delivery
        {
            get 
            {
                if (delivery == null)
                    delivery = new Address()
                    {
                        DocumentID = Document.ID,
                        Type = AddressType.Delivery,
                        TypeID = (int)AddressType.Delivery
                    };
                return delivery; 
            }
            set
            {
                delivery = value;
                OnPropertyChanged("Delivery");
            }
        }

        public decimal Balance 
        {
            get { return balance; }
            set
            {
                balance = value;
                OnPropertyChanged("Balance");
            }
        }

        /// <summary>
        /// Selecting a customer clears the validation error that SaveCommand adds, then rebuilds
        /// both addresses from the new customer through ChangeAddress.
        /// </summary>
        public CustomerViewModel Customer
        {
            get { return customer; }
            set
            {
                customer = value;
                RemoveError("Customer");
                OnPropertyChanged("Customer");
                ChangeAddress();
            }
        }

        /// <summary>
        /// Holds the text typed into the customer box. AddCustomerCommand uses it as the default
        /// name when no customer is selected. The setter raises no change notification.
        /// </summary>
        public string CustomerNameText
        {
            get { return customerNameText; }
            set { customerNameText = value; }
        }

        /// <summary>
        /// Chosen lazily. For a stored document (ID above 0) it is the method with the stored ID,
        /// and stays null if none is stored. For a new document it is the method flagged IsDefault.
        /// A null result is looked up again on every read.
        /// </summary>
        public PaymentMethod PaymentMethod
        {
            get 
            {
                if (paymentMethod == null && Document.ID > 0)
                {
                    if (Document.PaymentMethodID != null)
                        paymentMethod = PaymentMethods.Where(s => s.ID ==
                            Document.PaymentMethodID).FirstOrDefault();
                }
                else if (paymentMethod == null)
                    paymentMethod = PaymentMethods.Where(s => s.IsDefault == true).FirstOrDefault();
                return paymentMethod; 
            }
            set
            {
                paymentMethod = value;
                OnPropertyChanged("PaymentMethod");
            }
        }

        public string DocumentMessage
        {
            get { return documentMessage; }
            set
            {
                documentMessage = value;
                OnPropertyChanged("DocumentMessage");
            }
        }

        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                OnPropertyChanged("Number");
            }
        }

        public decimal Paid
        {
            get { return paid; }
            set
            {
                paid = value;
                OnPropertyChanged("Paid");
            }
        }

        public decimal SubTotal
        {
            get { return subTotal; }
            set
            {
                subTotal = value;
                OnPropertyChanged("SubTotal");
            }
        }

        public List<TaxRate> TaxRates
        {
            get
            {
                if (taxRates == null)
                    taxRates = repository.TaxRates.Collection.ToList();
                return taxRates;
            }
        }

        public decimal TaxTotal
        {
            get { return taxTotal; }
            set
            {
                taxTotal = value;
                OnPropertyChanged("TaxTotal");
            }
        }

        public decimal Total
        {
            get { return m_amount; }
            set
            {
                m_amount = value;
                OnPropertyChanged("Total");
            }
        }
        public Brush PaidColor
        {
            get { return paidColor; }
            set
            {
                paidColor = value;
                OnPropertyChanged("PaidColor");
            }
        }

        public string PurchaseOrder
        {
            get { return purchaseOrder; }
            set
            {
                purchaseOrder = value;
                OnPropertyChanged("PurchaseOrder");
            }
        }

        /// <summary>
        /// For a document that is not yet saved (ID 0), changing the issue date asks the numbering
        /// format for the next number for that date, replacing any number typed before.
        /// </summary>
        public DateTime IssueDate
        {
            get { return issueDate; }
            set
            {
                issueDate = value;
                if (Document.ID == 0)
                    Number = numeration.GetDefaultFormat().GetNextNumber(issueDate);
                OnPropertyChanged("IssueDate");
            }
        }

        /// <summary>
        /// Calls CalculateSummary because the paid color depends on whether the due date has
        /// passed.
        /// </summary>
        public DateTime DueDate
        {
            get { return dueDate; }
            set
            {
                dueDate = value;
                OnPropertyChanged("DueDate");
                CalculateSummary();
            }
        }

        /// <summary>
        /// Same lazy rule as PaymentMethod: for a stored document, the salesman whose ID matches
        /// Document.UserID; for a new one, the salesman flagged IsDefault.
        /// </summary>
        public Salesman Salesperson
        {
            get
            {
                if (salesperson == null && Document.ID > 0)
                {
                    if (Document.UserID != null)
                        salesperson = Salesmen.Where(s => s.ID ==
                            Document.UserID).FirstOrDefault();
                }
                else if (salesperson == null)
                    salesperson = Salesmen.Where(s => s.IsDefault == true).FirstOrDefault();
                return salesperson;
            }
            set
            {
                salesperson = value;
                OnPropertyChanged("Salesperson");
            }
        }

        /// <summary>
        /// The label texts and Show* visibilities below are read from the static configuration each
        /// time, not from the injected settings.
        /// </summary>
        public string CustomTextField1Name
        {
            get { return Configuration.Configuration.Settings.CustomTextField1; }
        }

        public string CustomTextField2Name
        {
            get { return Configuration.Configuration.Settings.CustomTextField2; }
        }

        public string CustomTextField3Name
        {
            get { return Configuration.Configuration.Settings.CustomTextField3; }
        }

        public string CustomDateName
        {
            get { return Configuration.Configuration.Settings.CustomDateField; }
        }

        public Visibility ShowCustomDate
        {
            get
            {
                return Configuration.Configuration.Settings.UseCustomDateField ?
                    Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility ShowCustomTextField1
        {
            get
            {
                return Configuration.Configuration.Settings.UseCustomTextField1 ?
                    Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility ShowCustomTextField2
        {
            get
            {
                return Configuration.Configuration.Settings.UseCustomTextField2 ?
                    Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Visibility ShowCustomTextField3
        {
            get
            {
                return Configuration.Configuration.Settings.UseCustomTextField3 ?
                    Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string CustomTextField1
        {
            get { return customTextField1; }
            set
            {
                customTextField1 = value;
                OnPropertyChanged("CustomTextField1");
            }
        }

        public string CustomTextField2
        {
            get { return customTextField2; }
            set
            {
                customTextField2 = value;
                OnPropertyChanged("CustomTextField2");
            }
        }

        public string CustomTextField3
        {
            get { return customTextField3; }
            set
            {
                customTextField3 = value;
                OnPropertyChanged("CustomTextField3");
            }
        }

        public DateTime CustomDate
        {
            get { return customDate; }
            set
            {
                customDate = value;
                OnPropertyChanged("CustomDate");
            }
        }

        public string AdditionalNotes
        {
            get { return additionalNotes; }
            set
            {
                additionalNotes = value;
                OnPropertyChanged("AdditionalNotes");
            }
        }

        /// <summary>
        /// Raises its own change notification, but the AdditionalNotes setter does not update it,
        /// so it only reflects the notes present when the document was loaded.
        /// </summary>
        public bool ExclamationImageVisibility
        {
            get { return exclamationImageVisibility; }
            set
            {
                exclamationImageVisibility = value;
                OnPropertyChanged("ExclamationImageVisibility");
            }
        }
        #endregion

        #region Bindings

        /// <summary>
        /// Only the first entry of NewItems or OldItems is handled, which matches the single-item
        /// Add and Remove calls made in this class. Other actions, such as Reset, are ignored.
        /// </summary>
        private void DocumentItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    ItemViewModel addedItem = e.NewItems[0] as ItemViewModel;
                    if (addedItem != null)
                    {
                        // Every item added after construction is marked Added. deleteItem relies
                        // on this to drop it without recording a removal.
                        addedItem.State = ItemState.Added;
                        addedItem.DocumentType = Document.Type;
                        // Attached with += so the item calls back into this view model's totals.
                        // The commands call item.CalculateSummary() right after Add and depend on
                        // this wiring being in place.
                        addedItem.CalculateSummary += CalculateSummary;
                        addedItem.MessageService = messageService;
                        addedItem.Settings = locator.Get<ISettings>();
                        addedItem.TaxMethod = locator.Get<ITaxMethod>();
                    }
                    break;
                // Removing an item from the bound list goes through deleteItem for state, stock
                // and totals. deleteItem's own Remove call then finds nothing left to remove.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    ItemViewModel item = e.OldItems[0] as ItemViewModel;
                    if (item != null)
                        deleteItem(item);
                    break;
            }
        }

        /// <summary>
        /// Unlike the item handler, this casts directly, so anything other than a
        /// PaymentItemViewModel added to PaymentItems throws.
        /// </summary>
        private void PaymentsSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    PaymentItemViewModel addedItem = (PaymentItemViewModel)e.NewItems[0];
                    // New payments take the current document ID. For a document that is not saved
                    // yet, that ID is 0.
                    addedItem.Payment.DocumentID = Document.ID;
                    addedItem.CalculateBalance = CalculateBalance;
                    addedItem.State = ItemState.Added;
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    PaymentItemViewModel item = (PaymentItemViewModel)e.OldItems[0];
                    // A payment that was never stored is just discarded; a stored one is flagged
                    // Removed and kept in RemovedPayments for the saver.
                    if (item.State != ItemState.Added)
                    {
                        item.State = ItemState.Removed;
                        RemovedPayments.Add(item);
                    }
                    break;
            }
            // Runs for every collection action, so Paid, Balance and PaidColor always follow the
            // current payment list.
            CalculateBalance();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds the multi-line address text. The builder named taxNumber collects the whole text:
        /// the street line, then a city line, then country and tax number, each on its own line
        /// when present. The city line order depends on configuration. With postal code first, each
        /// part except the state gets two trailing spaces. Otherwise the parts are City, State,
        /// PostCode joined by ", " with no leading separator, so city X, state Y, code Z gives "X,
        /// Y, Z".
        /// </summary>
        private string GetAddressFromCustomer(Customer customer)
        {
            var taxNumber = new StringBuilder();
            var city = new StringBuilder();
            if (!string.IsNullOrEmpty(customer.Address))
                taxNumber.Append(customer.Address).AppendLine();
            if (Configuration.Configuration.Settings.ShowPostalCodeBeforeCity)
            {
                if (!string.IsNullOrEmpty(customer.PostCode))
                    city.Append(string.Format("{0}  ", customer.PostCode));
                if (!string.IsNullOrEmpty(customer.City))
                    city.Append(string.Format("{0}  ", customer.City));
                if (!string.IsNullOrEmpty(customer.State))
                    city.Append(string.Format("{0}", customer.State));
            }
            else
            {
                if (!string.IsNullOrEmpty(customer.City))
                    city.Append(string.Format("{0}", customer.City));
                if (!string.IsNullOrEmpty(customer.State))
                {
                    // Adds the comma only when something is already on the city line, so a missing
                    // city does not leave a leading ", ".
                    if (!string.IsNullOrEmpty(city.ToString()))
                        city.Append(", ");
                    city.Append(string.Format("{0}", customer.State));
                }
                if (!string.IsNullOrEmpty(customer.PostCode))
                {
                    if (!string.IsNullOrEmpty(city.ToString()))
                        city.Append(", ");
                    city.Append(string.Format("{0}", customer.PostCode));
                }
            }
            taxNumber.Append(city.ToString());
            if (!string.IsNullOrEmpty(customer.Country))
                taxNumber.AppendLine().Append(customer.Country);
            if (!string.IsNullOrEmpty(customer.TaxNumber))
                taxNumber.AppendLine().Append(customer.TaxNumber);
            return taxNumber.ToString();
        }

        /// <summary>
        /// Paid is the sum of all payment amounts and Balance is Total minus Paid. A normal
        /// document counts as paid when the balance is at most 0. A credit, whose totals are
        /// negative, counts as paid when the balance is at least 0. For example, total 100 and
        /// payments 60 leave a balance of 40: not paid, LightCoral while the due date is today or
        /// later, Red once it has passed. A credit with total -50 and payments -50 has balance 0
        /// and is paid.
        /// </summary>
        private void CalculateBalance()
        {
            Paid = PaymentItems.Sum(s => s.Amount);
            Balance = Total - Paid;
            if ((Document.Type != DocumentType.Credit && Balance <= 0) ||
                (Document.Type == DocumentType.Credit && Balance >= 0))
            {
                isPaid = true;
                PaidColor = Brushes.PaleGreen;
            }
            else
            {
                if (DueDate >= DateTime.Today)
                {
                    isPaid = false;
                    PaidColor = Brushes.LightCoral;
                }
                else
                {
                    isPaid = false;
                    PaidColor = Brushes.Red;
                }
            }
        }

        /// <summary>
        /// Totals are recomputed from all current items, and tax is derived rather than summed:
        /// item subtotals 100 and totals 123 give TaxTotal 23. The balance is refreshed afterwards
        /// because it depends on Total.
        /// </summary>
        private void CalculateSummary()
        {
            SubTotal = DocumentItems.Sum(s => s.SubTotal);
            Total = DocumentItems.Sum(s => s.Total);
            TaxTotal = Total - SubTotal;
            CalculateBalance();
        }

        /// <summary>
        /// Replaces both address objects instead of editing them, which raises their change
        /// notifications. The existing IDs are carried over so the saver updates the same records.
        /// The delivery name and text come straight from the customer's delivery fields, while the
        /// contractor text is formatted by GetAddressFromCustomer. It reads the address and
        /// delivery fields, so both must already exist when a customer is set.
        /// </summary>
        private void ChangeAddress()
        {
            if (customer != null)
            {
                Address = new Address()
                {
                    ID = address.ID,
                    DocumentID = Document.ID,
                    Name = customer.Name,
                    Data = GetAddressFromCustomer(customer.Customer),
                    Type = AddressType.Contractor,
                    TypeID = (int)AddressType.Contractor
                };
                Delivery = new Address()
                {
                    ID = delivery.ID,
                    DocumentID = Document.ID,
                    Name = customer.DeliveryName,
                    Data = customer.DeliveryAddress,
                    Type = AddressType.Delivery,
                    TypeID = (int)AddressType.Delivery
                };
            }
        }

        /// <summary>
        /// Loads the stored lines of this document through inner joins with tax rates and products,
        /// so a line whose tax rate or product is not found is left out. Each line gets the
        /// services and callbacks it needs, and its quantity text is set from the stored quantity.
        /// </summary>
        private void LoadDocumentItems()
        {
            var items = (from d in repository.DocumentItems.Collection
                         join t in repository.TaxRates.Collection on d.TaxRateID equals t.ID
                         join p in productsCollection.Products on d.ProductID equals p.ID
                         where d.DocumentID == Document.ID
                         select new ItemViewModel(d, p, t, settings)
                         {
                             MessageService = messageService,
                             TaxMethod = locator.Get<ITaxMethod>(),
                             Settings = locator.Get<ISettings>(),
                             QuantityStr = d.Quantity.ToString(),
                             DocumentType = documentViewModel.Type,
                             CalculateSummary = CalculateSummary
                         }).ToList();
            items.ForEach(item =>
            {
                // Credit documents show item prices as negative. A positive price is negated, for
                // example 20 becomes -20, and discount lines are always negated.
                if (Document.Type == DocumentType.Credit)
                {
                    if (item.UnitPrice > 0 || item.TypeID == (int)ProductType.Discount)
                        item.UnitPrice = -(item.UnitPrice);
                }
                DocumentItems.Add(item);
                // The callback is assigned again after Add, replacing whatever delegate the item
                // holds, so each loaded item has exactly this view model's CalculateSummary.
                item.CalculateSummary = CalculateSummary;
            });
        }
        #endregion

        #region StockControl

        /// <summary>
        /// Applies the item quantities to stock for stock-tracked product lines. A credit puts the
        /// quantity back. Any other type takes it out, but never below zero: with stock 3 and
        /// quantity 5, the quantity is cut to 3 and stock becomes 0. StockControl is a nullable
        /// flag read with Value, so a product without it set throws here.
        /// </summary>
        public void UpdateStockFromDocumentItems()
        {
            foreach (var item in DocumentItems.Where(p => p.TypeID == (int)ProductType.Product))
            {
                if (item.Product.StockControl.Value)
                {
                    if (Document.TypeID == (int)DocumentType.Credit)
                    {
                        item.Product.Stock = item.Product.Stock + item.Quantity;
                    }
                    else
                    {
                        if (item.Product.Stock < item.Quantity)
                        {
                            item.Quantity = (decimal)item.Product.Stock;
                            item.Product.Stock = 0;
                        }
                        else
                        {
                            item.Product.Stock = item.Product.Stock - item.Quantity; 
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the product entity of every current and removed product line as modified without
        /// saving each one, then writes them all in one SaveChanges. Removed lines are always
        /// included. Other lines are included only when they have a product.
        /// </summary>
        private void SaveUpdateStock()
        {
            foreach (var item in DocumentItems.Concat(RemovedItems).Where(s => s.TypeID == (int)ProductType.Product))
            {
                if (item.State == ItemState.Removed)
                {
                    repository.Products.Update(item.Product.Product, false);
                }
                else if(item.Product != null)
                { 
                    repository.Products.Update(item.Product.Product, false);
                }
            }
            repository.Products.SaveChanges();
        }

        /// <summary>
        /// Shared by the Remove handler and DeleteCommand. A line that was never stored is just
        /// dropped. A stored one is flagged Removed and kept for the save step. For invoices with
        /// stock control, the quantity goes back to stock, undoing the decrease made in AddCommand.
        /// </summary>
        private void deleteItem(ItemViewModel item)
        {
            var i = item;
            if (i.State != ItemState.Added)
            {
                i.State = ItemState.Removed;
                RemovedItems.Add(i);
            }
            if (settings.Configuration.UseStockControl && Document.Type == DocumentType.Invoice && i.TypeID == (int)ProductType.Product)
            {
                if (i.Product.StockControl.Value)
                        i.Product.Stock = i.Product.Stock + i.Quantity;
            }
            // Does nothing when the call came from the Remove handler, because the item is already
            // gone. It is needed when called from DeleteCommand.
            DocumentItems.Remove(i);
            CalculateSummary();
        }
        #endregion

        #region Commands

        private ICommand addItemCommand;
        public ICommand AddCommand
        {
            get
            {
                if (addItemCommand == null)
                {
                    addItemCommand = new RelayCommand(param =>
                    {
                        // When login is used, only administrators or users with product access may
                        // add lines; others get a stop message and nothing changes.
                        if (settings.GlobalSettings.UseLogin
                            && !session.CurrentUser.IsAdministrator
                            && !session.CurrentUser.HasAccessToProducts)
                        {
                            messageService.ShowStopMessage(Properties.MessageResources.You_dont_have_permissions_to_perform_this_action);
                            return;
                        }
                        if (productsListViewModel == null)
                            productsListViewModel = locator.Get<ProductListViewModel>("documentViewModel", Document);
                        // The dialog result is a nullable bool read with Value, so the line is
                        // added only when the picker returns true.
                        var dialog = dialogService.ShowDialog(productsListViewModel, 500, 950, ResizeMode.CanResizeWithGrip);
                        if(dialog.Value)
                        {
                            var item = new ItemViewModel
                            {
                                DocumentType = Document.Type,
                                MessageService = messageService,
                                TaxMethod = locator.Get<ITaxMethod>(),
                                Settings = settings,
                                Product = productsListViewModel.SelectedProduct,
                                Quantity = productsListViewModel.Quantity,
                                UnitPrice = productsListViewModel.Price
                            };
                            // Invoice stock is reduced as soon as the line is added; deleteItem
                            // adds it back if the line is removed before saving.
                            if (settings.Configuration.UseStockControl && Document.Type == DocumentType.Invoice)
                            {
                                if (item.Product.StockControl.Value)
                                    item.Product.Stock = item.Product.Stock - item.Quantity;
                            }
                            DocumentItems.Add(item);
                            // Called after Add because the Add handler is what attaches this view
                            // model's CalculateSummary to the item's callback.
                            item.CalculateSummary();
                        }
                    });
                }
                return addItemCommand;
            }
        }

        private ICommand addShippingCommand;
        public ICommand AddShippingCommand
        {
            get
            {
                if (addShippingCommand == null)
                {
                    // The shipping amount dialog is shown first. A shipping product is then
                    // created in the repository and the shared product list if none exists yet,
                    // whether or not the dialog was confirmed.
                    addShippingCommand = new RelayCommand(param =>
                    {
                        var addShipping = locator.Get<AddShippingCostViewModel>();
                        var dialog = dialogService.ShowDialog(addShipping, param, ResizeMode.NoResize);

                        var shipping = productsCollection.Products.Where(s => s.TypeID == (int)ProductType.Shipping).FirstOrDefault();
                        if (shipping == null)
                        {
                            repository.Products.AddShipping();
                            shipping = new ProductViewModel(repository.Products.Collection.
                                Where(s => s.Type == ProductType.Shipping).First(), repository);
                            productsCollection.Products.Add(shipping);
                            repository.Products.SaveChanges();
                        }

                        if (dialog.Value)
                        {
                            // Shipping is always one unit priced at the amount from the dialog and
                            // named from the document settings, not from the product.
                            var item = new ItemViewModel
                            {
                                DocumentType = Document.Type,
                                MessageService = messageService,
                                TaxMethod = locator.Get<ITaxMethod>(),
                                Settings = settings,
                                Product = shipping,
                                Quantity = 1,
                                ProductName = settings.DocumentSettings.ShippingName,
                                UnitPrice = addShipping.GetDeliveryAmount()
                            };
                            DocumentItems.Add(item);
                            item.CalculateSummary();
                        }
                    });
                }
                return addShippingCommand;
            }
        }

        private ICommand addDiscount;
        public ICommand AddDiscountCommand
        {
            get
            {
                if (addDiscount == null)
                {
                    addDiscount = new RelayCommand(param =>
                    {
                        var discountViewModel = locator.Get<AddDiscountViewModel>();
                        var dialog = dialogService.ShowDialog(discountViewModel, param, ResizeMode.NoResize);

                        if (dialog.Value)
                        {
                            // The dialog choices are stored in the configuration so the next
                            // discount starts from them. The discount type is 1 when the amount
                            // option is chosen and 2 otherwise.
                            settings.Configuration.DiscountPercent = discountViewModel.DiscountPercentage;
                            settings.Configuration.DiscountType = discountViewModel.AmountRadio ? 1 : 2;
                            settings.Configuration.DiscountBeforeTax = discountViewModel.BeforeTax;

                            var discount = productsCollection.Products.Where(s => s.TypeID == (int)ProductType.Discount).FirstOrDefault();
                            if (discount == null)
                            {
                                repository.Products.AddDiscount();
                                discount = new ProductViewModel(repository.Products.Collection.
                                    Where(s => s.Type == ProductType.Discount).First(), repository);
                                productsCollection.Products.Add(discount);
                                repository.Products.SaveChanges();
                            }

                            // The discount is worked out on item subtotals when it applies before
                            // tax, and on item totals otherwise. With subtotals 100 and totals
                            // 123, a before-tax discount passes 100 to GetDiscountAmount.
                            var discountAmount = discountViewModel.GetDiscountAmount(settings.Configuration.DiscountBeforeTax ?
                                DocumentItems.Sum(s => s.SubTotal) :
                                DocumentItems.Sum(s => s.Total));
                            var item = new ItemViewModel
                            {
                                DocumentType = Document.Type,
                                MessageService = messageService,
                                TaxMethod = locator.Get<ITaxMethod>(),
                                Settings = settings,
                                Product = discount,
                                Quantity = 1,
                                ProductName = settings.DocumentSettings.DiscountName,
                                UnitPrice = discountAmount
                            };
                            DocumentItems.Add(item);
                            item.CalculateSummary();
                        }
                    });
                }
                return addDiscount;
            }
        }

        private ICommand addCustomerCommand;
        public ICommand AddCustomerCommand
        {
            get
            {
                if (addCustomerCommand == null)
                {
                    addCustomerCommand = new RelayCommand(param =>
                    {
                        var addCustomer = locator.Get<CustomerDetailsViewModel>();
                        addCustomer.DialogTitle = Properties.Resources.NewCustomer;
                        // Pre-fills the new customer's name with the text typed into the customer
                        // box, but only when no customer is selected.
                        if (Customer == null)
                            addCustomer.Name = customerNameText;
                        var dialog = dialogService.ShowDialog(addCustomer, param, ResizeMode.NoResize);

                        if (dialog.Value)
                        {
                            // The new customer is stored in the repository and appended to the
                            // shared list. Reassigning Customers raises its change notification so
                            // bound views read a fresh filtered list, and setting Customer
                            // rebuilds the addresses.
                            repository.Customers.Add(addCustomer.Customer.Customer, true);
                            Customers.Insert(0, addCustomer.Customer);
                            customersCollection.Customers.Add(addCustomer.Customer);
                            Customers = customersCollection.Customers;
                            Customer = addCustomer.Customer;
                        }
                    });
                }
                return addCustomerCommand;
            }
        }

        private ICommand addContractorCommand;
        public ICommand AddContractorCommand
        {
            get
            {
                // Opens the customer list as a picker under the same login rule as AddCommand,
                // using customer access instead of product access. The local variable customers
                // hides the field of the same name inside this lambda.
                return addContractorCommand ?? (addContractorCommand = new RelayCommand(param =>
                {
                    if (settings.GlobalSettings.UseLogin
                        && !session.CurrentUser.IsAdministrator
                        && !session.CurrentUser.HasAccessToCustomers)
                    {
                        messageService.ShowStopMessage(Properties.MessageResources.You_dont_have_permissions_to_perform_this_action);
                        return;
                    }
                    var customers = locator.Get<CustomersListViewModel>();
                    var dialog = dialogService.ShowDialog(customers, 500, 950, ResizeMode.CanResizeWithGrip);
                    if (dialog.Value)
                    {
                        Customers = customersCollection.Customers;
                        Customer = customers.SelectedCustomer;
                    }
                }));
            }
        }

        private ICommand copyAddressCommand;
        public ICommand CopyAddressCommand
        {
            get
            {
                // Copies the contractor address text and the customer name into the delivery
                // address, keeping the delivery record ID. It does nothing while no customer is
                // selected.
                return copyAddressCommand ?? (copyAddressCommand = new RelayCommand(param =>
                {
                    if (Customer != null)
                        Delivery = new Address() 
                        {
                            ID = delivery.ID,
                            DocumentID = Document.ID,
                            Name = Customer.Name,
                            Data = Address.Data,
                            Type = AddressType.Delivery,
                            TypeID = (int)AddressType.Delivery
                        };
                }));
            }
        }

        private ICommand deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand(param =>
                    {
                        // The Remove handler is detached while deleteItem runs. Otherwise
                        // deleteItem's own Remove call would raise the handler and run deleteItem
                        // a second time, recording the removal and returning stock twice. The
                        // command is enabled only when its parameter is an ItemViewModel.
                        if (messageService.ShowQuestionMessage(Properties.MessageResources.Are_you_sure_you_want_to_remove_selected_item))
                        {
                            DocumentItems.CollectionChanged -= DocumentItems_CollectionChanged;
                            deleteItem((ItemViewModel)param);
                            DocumentItems.CollectionChanged += DocumentItems_CollectionChanged;
                        }
                    }, param => param is ItemViewModel);
                }
                return deleteCommand;
            }
        }

        private ICommand numerationCommand;
        public ICommand NumerationCommand
        {
            get
            {
                if (numerationCommand == null)
                {
                    numerationCommand = new RelayCommand(param =>
                    {
                        // The numbering dialog receives the current numbering service as its
                        // "numeration" argument. On confirmation, its number replaces the document
                        // number through the Number setter.
                        var numerationViewModel = locator.Get<DocumentNumerationViewModel>("numeration", numeration);
                        var dialog = dialogService.ShowDialog(numerationViewModel, param, ResizeMode.NoResize);

                        if (dialog.Value)
                        {
                            Number = numerationViewModel.Number;
                        }
                    });
                }
                return numerationCommand;
            }
        }

        private ICommand paidInFullCommand;
        public ICommand PaidInFullCommand
        {
            get
            {
                return paidInFullCommand ?? (paidInFullCommand = new RelayCommand(param =>
                {
                    // Pays the outstanding amount in one step. Total 100 with payments of 30 adds
                    // a payment of 70. A credit with total -40 and no payments adds -40. Adding it
                    // runs the payment handler, which sets its document ID, marks it Added and
                    // recalculates the balance. A zero or overpaid remainder only shows an
                    // information message.
                    var paid = PaymentItems.Sum(s => s.Amount);
                    var itemToPay = Total - paid;
                    if ((Document.Type != DocumentType.Credit && itemToPay > 0)
                        || (Document.Type == DocumentType.Credit && itemToPay < 0))
                    {
                        PaymentItems.Add(new PaymentItemViewModel()
                        {
                            Amount = itemToPay,
                            Note = Properties.Resources.PaidInFull,
                            PaymentDate = DateTime.Today
                        });
                    }
                    else
                    {
                        messageService.ShowInformationMessage(Properties.MessageResources.Invoice_is_already_paid);
                    }
                }));
            }
        }

        private ICommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand(param =>
                    {
                        // A missing customer adds a validation error and stops. The Customer
                        // setter clears that error again, and while it is present HasErrors keeps
                        // the command disabled.
                        if (Customer == null)
                        {
                            AddError("Customer", "Select Customer.");
                            return;
                        }
                        Document.Total = @Total;
                        Document.Payments = PaymentItems.Sum(s => s.Amount);
                        Document.CustomerID = Customer.ID;
                        Document.Number = @Number;
                        // A payment method or salesperson ID is written only when one was chosen,
                        // so an existing stored ID is kept otherwise.
                        if(paymentMethod != null)
                            Document.PaymentMethodID = paymentMethod.ID;
                        if(salesperson != null)
                            Document.UserID = Salesperson.ID;
                        Document.IssueDate = IssueDate;
                        // Takes the paid flag from the last CalculateBalance run.
                        Document.Paid = isPaid;
                        Document.DueDate = DueDate;
                        Document.Message = DocumentMessage;
                        Document.PurchaseOrder = PurchaseOrder;
                        Document.CustomerName = Customer.Name;
                        Document.PostCode = Customer.PostCode;
                        Document.PaymentMethod = PaymentMethod == null ? string.Empty : PaymentMethod.Name;
                        Document.Salesperson = Salesperson != null ? Salesperson.Name : string.Empty;
                        // Custom fields are written back only when enabled in configuration, so a
                        // disabled field keeps whatever the document already holds.
                        if (Configuration.Configuration.Settings.UseCustomTextField1)
                            Document.CustomField1 = customTextField1;
                        if (Configuration.Configuration.Settings.UseCustomTextField2)
                            Document.CustomField2 = customTextField2;
                        if (Configuration.Configuration.Settings.UseCustomTextField3)
                            Document.CustomField3 = customTextField3;
                        if (Configuration.Configuration.Settings.UseCustomDateField)
                            Document.CustomDate = customDate;
                        Document.AdditionalNotes = additionalNotes;

                        // Stock entities are saved before the document itself is passed to the
                        // saver.
                        if (settings.Configuration.UseStockControl)
                        {
                            SaveUpdateStock();
                        }

                        // The injected saver is given this whole view model, so it can read the
                        // document, the item and payment lists, the removed entries and the
                        // addresses.
                        saveDocument.SaveDocument(this);

                        CurrentWindowService.CloseWindow();
                    }, param => !this.HasErrors && DocumentItems.Count > 0 && DocumentItems[0].Product != null);
                }
                return saveCommand;
            }
        }

        private ICommand closedWindowCommand;
        public ICommand WindowClosedCommand
        {
            get
            {
                if (closedWindowCommand == null)
                {
                    // Stores the window's size and state in the application settings for the next
                    // opening, but skips a minimized window so a minimized size is not restored
                    // later.
                    closedWindowCommand = new RelayCommand(param =>
                    {
                        var window = (Window)param;
                        if (window.WindowState != WindowState.Minimized)
                        {
                            Properties.Settings.Default.DocumentDetailWindow_Height = window.ActualHeight;
                            Properties.Settings.Default.DocumentDetailWindow_Width = window.ActualWidth;
                            Properties.Settings.Default.DocumentDetailWindow_WindowState = (int)window.WindowState;
                        }
                    });
                }
                return closedWindowCommand;
            }
        }
        #endregion

        #region Override

        /// <summary>
        /// The title always comes from the document's Name; values written to the setter are
        /// ignored.
        /// </summary>
        public override string DialogTitle
        {
            get { return Document.Name; }
            set { }
        }

        #endregion
    }
}
