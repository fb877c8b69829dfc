/*
 * Keeps a searchable list of business documents (invoices, proformas, quotations, credit invoices)
 * and the commands that act on the selected one. LoadData builds the list on a background task. It
 * joins documents with customers and their summed payments, runs each row through Filter, sorts it
 * and replaces DocumentCollection, then calls CalculateSummary to refresh the totals. Every filter
 * property setter starts a new LoadData, and the four document-type flags are also written back to
 * settings.Configuration. Editing, copying, converting and deleting first pass CheckPermissions
 * and then open dialogs built through the locator and shown by the dialog service, adjusting
 * product stock when stock control is on.
 */
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Config;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Print;
using DrabeNia.Print.ViewModel;
using DrabeNia.Properties;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace DrabeNia.ViewModel.Pages
{
    /// <summary>
    /// Page view model hosted as a dialog; DialogTitle always returns null and ignores assignments.
    /// </summary>
    public class DocumentsPageViewModel : BaseDialogViewModel
    {
        private IProductsCollection productsCollection;

        private IMessageService messageService;

        private IRepository repository;

        private ISettings settings;

        private IDialogService dialogService;

        private IViewModelLocator locator;

        private IColumnsSettings columnsSettings;

        private ISession session;

        /// <summary>
        /// Edit, delete, copy and convert read this directly, so they expect a document to be
        /// selected when invoked.
        /// </summary>
        private DocumentViewModel selectedDocument;

        /// <summary>
        /// Usually replaced as a whole by LoadData; delete removes a single item and ConvertInvoice
        /// inserts one at the top without a reload.
        /// </summary>
        private ObservableCollection<DocumentViewModel> documents;

        #region Filter
        /// <summary>
        /// Free text that Filter matches against several columns, not only the customer name.
        /// </summary>
        private string contractorNameFilter;

        private DateTime? dateFromFilter;

        private DateTime? dateToFilter;

        private string userNameFilter;

        /// <summary>
        /// The four nullable type flags are filled from settings in the constructor; if one is
        /// null, its getter reads it again from settings.Configuration.
        /// </summary>
        private bool? displayInvoice;

        private bool? displayProforma;

        private bool? displayQuote;

        private bool? displayCreditInvoice;

        /// <summary>
        /// DisplayUnpaid and DisplayPaid work as a pair in Filter: when both are false or both are
        /// true, paid state does not restrict the list.
        /// </summary>
        private bool displayUnpaid;

        private bool displayPaid;

        /// <summary>
        /// TotalAmount and TotalDue are written only by CalculateSummary.
        /// </summary>
        private decimal totalAmount;

        private decimal totalDue;
        #endregion

        #region Commands
        private ICommand clearDateFromFilter;

        private ICommand clearDateToFilter;

        private ICommand columnsVisibleCommand;

        private ICommand convertToInvoiceCommand;

        private ICommand createSimiliarCommand;

        private ICommand deleteDocumentCommand;

        private ICommand editDocumentCommand;

        private ICommand printInvoiceCommand;
        #endregion

        public string Name { get; set; } = Properties.Resources.Invoices;

        /// <summary>
        /// The type flags are copied from configuration before LoadData so the first Filter pass
        /// already honours them; LoadData returns before the data arrives, so DocumentCollection is
        /// null until the first load assigns it.
        /// </summary>
        public DocumentsPageViewModel(IRepository repository, IMessageService messageService, ISettings settings, IProductsCollection productsCollection, IDialogService dialogService, IViewModelLocator locator, IColumnsSettings columnsSettings, ISession session)
        {
            this.productsCollection = productsCollection;
            this.messageService = messageService;
            this.repository = repository;
            this.settings = settings;
            this.dialogService = dialogService;
            this.locator = locator;
            this.columnsSettings = columnsSettings;
            this.session = session;
            this.displayInvoice = new bool?(settings.Configuration.DisplayInvoice);
            this.displayProforma = new bool?(settings.Configuration.DisplayProforma);
            this.displayQuote = new bool?(settings.Configuration.DisplayQuote);
            this.displayCreditInvoice = new bool?(settings.Configuration.DisplayCreditInvoice);
            LoadData();
        }

        #region Public Properties

        public DocumentViewModel SelectedDocument
        {
            get
            {
                return this.selectedDocument;
            }
            set
            {
                this.selectedDocument = value;
                base.OnPropertyChanged("SelectedDocument");
            }
        }

        public ObservableCollection<DocumentViewModel> DocumentCollection
        {
            get
            {
                return this.documents;
            }
            set
            {
                this.documents = value;
                base.OnPropertyChanged("DocumentCollection");
            }
        }

        public string ContractorNameFilter
        {
            get
            {
                return this.contractorNameFilter;
            }
            set
            {
                this.contractorNameFilter = value;
                base.OnPropertyChanged("ContractorNameFilter");
                // Each change starts its own load that waits 800 ms on its background task before
                // querying; earlier loads are not cancelled, so DocumentCollection ends up with
                // whichever load assigns last.
                this.LoadData(800);
            }
        }

        public DateTime? DateFromFilter
        {
            get
            {
                return this.dateFromFilter;
            }
            set
            {
                this.dateFromFilter = value;
                base.OnPropertyChanged("DateFromFilter");
                // Any date change, including clearing it through ClearDateFromFilter, reloads
                // immediately without delay.
                LoadData();
            }
        }

        public DateTime? DateToFilter
        {
            get
            {
                return this.dateToFilter;
            }
            set
            {
                this.dateToFilter = value;
                base.OnPropertyChanged("DateToFilter");
                LoadData();
            }
        }

        public string UserNameFilter
        {
            get
            {
                return this.userNameFilter;
            }
            set
            {
                userNameFilter = value;
                base.OnPropertyChanged("UserNameFilter");
                LoadData();
            }
        }

        /// <summary>
        /// Reading falls back to configuration when the field is null; writing updates the field,
        /// the configuration value and the list, in that order.
        /// </summary>
        public bool DisplayInvoice
        {
            get
            {
                if (!this.displayInvoice.HasValue)
                {
                    this.displayInvoice = new bool?(this.settings.Configuration.DisplayInvoice);
                }
                return this.displayInvoice.Value;
            }
            set
            {
                this.displayInvoice = new bool?(value);
                base.OnPropertyChanged("DisplayInvoice");
                this.settings.Configuration.DisplayInvoice = value;
                LoadData();
            }
        }

        public bool DisplayProforma
        {
            get
            {
                if (!this.displayProforma.HasValue)
                {
                    this.displayProforma = new bool?(this.settings.Configuration.DisplayProforma);
                }
                return this.displayProforma.Value;
            }
            set
            {
                this.displayProforma = new bool?(value);
                base.OnPropertyChanged("DisplayProforma");
                this.settings.Configuration.DisplayProforma = value;
                LoadData();
            }
        }

        public bool DisplayQuote
        {
            get
            {
                if (!this.displayQuote.HasValue)
                {
                    this.displayQuote = new bool?(this.settings.Configuration.DisplayQuote);
                }
                return this.displayQuote.Value;
            }
            set
            {
                this.displayQuote = new bool?(value);
                base.OnPropertyChanged("DisplayQuote");
                this.settings.Configuration.DisplayQuote = value;
                LoadData();
            }
        }

        public bool DisplayCreditInvoice
        {
            get
            {
                if (!this.displayCreditInvoice.HasValue)
                {
                    this.displayCreditInvoice = new bool?(this.settings.Configuration.DisplayCreditInvoice);
                }
                return this.displayCreditInvoice.Value;
            }
            set
            {
                this.displayCreditInvoice = new bool?(value);
                base.OnPropertyChanged("DisplayCreditInvoice");
                this.settings.Configuration.DisplayCreditInvoice = value;
                LoadData();
            }
        }

        /// <summary>
        /// Toggling reloads the list; see displayUnpaid for how the two paid flags combine.
        /// </summary>
        public bool DisplayUnpaid
        {
            get
            {
                return this.displayUnpaid;
            }
            set
            {
                this.displayUnpaid = value;
                base.OnPropertyChanged("DisplayUnpaid");
                LoadData();
            }
        }

        public bool DisplayPaid
        {
            get
            {
                return this.displayPaid;
            }
            set
            {
                this.displayPaid = value;
                base.OnPropertyChanged("DisplayPaid");
                LoadData();
            }
        }

        public decimal TotalAmount
        {
            get
            {
                return this.totalAmount;
            }
            set
            {
                this.totalAmount = value;
                base.OnPropertyChanged("TotalAmount");
            }
        }

        public decimal TotalDue
        {
            get
            {
                return this.totalDue;
            }
            set
            {
                this.totalDue = value;
                base.OnPropertyChanged("TotalDue");
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Setting DateFromFilter to null goes through its setter, so the list reloads with no
        /// lower date bound.
        /// </summary>
        public ICommand ClearDateFromFilter
        {
            get
            {
                if (this.clearDateFromFilter == null)
                {
                    this.clearDateFromFilter = new RelayCommand(delegate (object param)
                    {
                        this.DateFromFilter = null;
                    }, null);
                }
                return this.clearDateFromFilter;
            }
        }

        /// <summary>
        /// Same as ClearDateFromFilter but for the upper bound.
        /// </summary>
        public ICommand ClearDateToFilter
        {
            get
            {
                if (this.clearDateToFilter == null)
                {
                    this.clearDateToFilter = new RelayCommand(delegate (object param)
                    {
                        this.DateToFilter = null;
                    }, null);
                }
                return this.clearDateToFilter;
            }
        }

        public ICommand ColumnsVisibleCommand
        {
            get
            {
                if (this.columnsVisibleCommand == null)
                {
                    this.columnsVisibleCommand = new RelayCommand(delegate (object param)
                    {
                        // The dialog gets copies of the document columns and an order-by option;
                        // visibilities are copied back only if the dialog returns true.
                        var columnsSettingsViewModel = this.locator.Get<ColumnsSettingsViewModel>(new object[0]);
                        columnsSettingsViewModel.OrderByColumnVisible = true;

                        // The loop counts ColumnsSettings.Instance.Documents but reads the
                        // injected columnsSettings.Documents; 1-based positions 12 to 15 (indexes
                        // 11 to 14) are left out when their custom field is disabled, e.g. i = 11
                        // is skipped unless UseCustomTextField1 is on.
                        for (int i = 0; i < ColumnsSettings.Instance.Documents.Count(); i++)
                        {
                            if (i + 1 == 12 && !settings.Configuration.UseCustomTextField1) continue;
                            if (i + 1 == 13 && !settings.Configuration.UseCustomTextField2) continue;
                            if (i + 1 == 14 && !settings.Configuration.UseCustomTextField3) continue;
                            if (i + 1 == 15 && !settings.Configuration.UseCustomDateField) continue;

                            columnsSettingsViewModel.Columns.Add(new Column
                            {
                                Id = columnsSettings.Documents[i].Id,
                                Name = columnsSettings.Documents[i].Name,
                                Visible = columnsSettings.Documents[i].Visible
                            });
                        }

                        bool? result = this.dialogService.ShowDialog(columnsSettingsViewModel, 296, 300, ResizeMode.CanResize);
                        bool flag = result.Value;
                        if (flag)
                        {
                            foreach (var item in columnsSettingsViewModel.Columns)
                            {
                                // Column Id is treated as a 1-based position, so Id 12 writes
                                // index 11; columns left out of the dialog keep their previous
                                // visibility.
                                columnsSettings.Documents[item.Id - 1].Visible = item.Visible;
                            }
                            columnsSettings.Save();
                        }
                    }, null);
                }
                return this.columnsVisibleCommand;
            }
        }

        public ICommand ConvertToInvoiceCommand
        {
            get
            {
                if (this.convertToInvoiceCommand == null)
                {
                    this.convertToInvoiceCommand = new RelayCommand(delegate (object param)
                    {
                        // The command parameter must be the text of a DocumentType member, e.g.
                        // "CreditInvoiceWithStockUpdate"; permissions are checked for that
                        // requested type, not the selected document's type.
                        var type = (DocumentType)Enum.Parse(typeof(DocumentType), param.ToString());
                        if (!CheckPermissions(type)) return;

                        // Invoice conversion updates stock when stock control is on; a plain
                        // credit invoice never updates stock; Quotation or ProformaInvoice
                        // parameters match no branch and do nothing.
                        if (type == DocumentType.Invoice)
                        {
                            ConvertInvoice(DocumentType.Invoice, MessageResources.CreateAnInvoiceBasedOnDocument, this.settings.Configuration.UseStockControl);
                        }
                        if (type == DocumentType.CreditInvoice)
                        {
                            ConvertInvoice(DocumentType.CreditInvoice, MessageResources.CreateCreditInvoiceBasedOnDocument, false);
                        }
                        if (type == DocumentType.CreditInvoiceWithStockUpdate)
                        {
                            // Produces an ordinary CreditInvoice with stock updating; the
                            // confirmation appears only when ConvertInvoice returns true, which
                            // happens only after the detail dialog saved.
                            if (ConvertInvoice(DocumentType.CreditInvoice, MessageResources.CreateCreditInvoiceBasedOnDocument, this.settings.Configuration.UseStockControl))
                            {
                                this.messageService.ShowInformationMessage(MessageResources.Your_stock_has_been_updated);
                            }
                        }

                    }, null);
                }
                return this.convertToInvoiceCommand;
            }
        }

        public ICommand CreateSimilarCommand
        {
            get
            {
                if (this.createSimiliarCommand == null)
                {
                    this.createSimiliarCommand = new RelayCommand(delegate (object param)
                    {
                        // Copies the selected document into a new one of the same type; invoices
                        // and credit invoices share the invoice prompt text.
                        if (!CheckPermissions(SelectedDocument.Type)) return;

                        string text = MessageResources.CreateAnInvoiceBasedOnDocument;
                        if (this.SelectedDocument.Type == DocumentType.Quotation)
                        {
                            text = MessageResources.CreateQuotationBasedOnDocument;
                        }
                        else
                        {
                            if (this.SelectedDocument.Type == DocumentType.ProformaInvoice)
                            {
                                text = MessageResources.CreateProformaBasedOnDocument;
                            }
                        }

                        // Stock is adjusted up front only for invoices with stock control on, so
                        // copying a credit invoice, proforma or quotation leaves stock alone.
                        ConvertInvoice(this.SelectedDocument.Type, text, (this.settings.Configuration.UseStockControl && this.SelectedDocument.Type == DocumentType.Invoice));
                    }, null);
                }
                return this.createSimiliarCommand;
            }
        }

        public ICommand DeleteDocumentCommand
        {
            get
            {
                if (this.deleteDocumentCommand == null)
                {
                    this.deleteDocumentCommand = new RelayCommand(delegate (object param)
                    {
                        // General issue permission first, then a separate delete permission that
                        // applies only to invoices when login is used and the user is not an
                        // administrator.
                        if (!CheckPermissions(SelectedDocument.Type)) return;
                        
                        if (this.settings.GlobalSettings.UseLogin && !session.CurrentUser.IsAdministrator)
                        {
                            if (!this.session.CurrentUser.CanDeleteInvoices && selectedDocument.Type == DocumentType.Invoice)
                            {
                                messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                                return;
                            }
                        }

                        if (this.messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_delete_this_Invoice))
                        {
                            // A document with recorded payments needs a second confirmation;
                            // declining it aborts the delete before anything changes.
                            if (this.repository.Payments.Collection.Where(s => s.DocumentID == this.SelectedDocument.Document.ID).Any() && !this.messageService.ShowQuestionMessage(MessageResources.This_Invoice_has_Payments_Delete_it_anyway_with_payments))
                            {
                                return;
                            }
                            // Deleting an invoice puts its quantities back: for each item whose
                            // product is found and has stock control, Stock grows by the item
                            // quantity, e.g. stock 5 plus quantity 3 gives 8.
                            if (this.settings.Configuration.UseStockControl && this.SelectedDocument.Type == DocumentType.Invoice)
                            {
                                foreach (var item in this.repository.DocumentItems.Collection.Where(s => s.DocumentID == this.SelectedDocument.Document.ID))
                                {
                                    var product = this.productsCollection.Products.Where(s => s.ID == item.ProductID).FirstOrDefault();
                                    if (product != null && product.StockControl.Value)
                                    {
                                        product.Stock += item.Quantity;
                                        // Each update passes false, and one SaveChanges call
                                        // follows the loop.
                                        repository.Products.Update(product.Product, false);
                                    }
                                }
                                repository.Products.SaveChanges();
                            }

                            // The repository removal comes before the list update; the list is
                            // then patched locally and the totals are recalculated instead of
                            // reloading everything.
                            this.repository.Documents.Remove(this.SelectedDocument.Document, true);
                            this.DocumentCollection.Remove(this.SelectedDocument);
                            CalculateSummary();
                        }
                    }, null);
                }
                return this.deleteDocumentCommand;
            }
        }

        public ICommand EditDocumentCommand
        {
            get
            {
                if (this.editDocumentCommand == null)
                {
                    this.editDocumentCommand = new RelayCommand(delegate (object param)
                    {
                        if (!CheckPermissions(SelectedDocument.Type)) return;

                        // The detail view model is resolved with the selected row passed as its
                        // "documentViewModel" argument.
                        var documentDetailsViewModel = locator.Get<DocumentDetailsViewModel>("documentViewModel", this.SelectedDocument);

                        bool? flag = this.dialogService.ShowDialog(documentDetailsViewModel, param, Settings.Default.DocumentDetailWindow_Height, Settings.Default.DocumentDetailWindow_Width, ResizeMode.CanResizeWithGrip);
                        // When the dialog is cancelled and stock control is on, both current and
                        // removed items are returned to stock through the products collection;
                        // totals are recalculated whether or not it saved, since edits may change
                        // amounts.
                        if (!flag.Value && this.settings.Configuration.UseStockControl)
                        {
                            this.productsCollection.ItemsReturnToStck(documentDetailsViewModel.DocumentItems.Concat(documentDetailsViewModel.RemovedItems));
                        }
                        CalculateSummary();

                    }, null);
                }
                return this.editDocumentCommand;
            }
        }

        public ICommand PrintInvoiceCommand
        {
            get
            {
                if (this.printInvoiceCommand == null)
                {
                    this.printInvoiceCommand = new RelayCommand(delegate (object param)
                    {
                        // PrintDocument prints the selectedDocument field rather than its
                        // argument.
                        this.PrintDocument(SelectedDocument);
                    }, null);
                }
                return this.printInvoiceCommand;
            }
        }
        #endregion

        public override string DialogTitle
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        #region Private methods
        /// <summary>
        /// Asks for confirmation using the prompt plus the selected document's name and formatted
        /// number, then opens a new document in the detail dialog. Returns true only when the user
        /// confirms and the dialog saves.
        /// </summary>
        private bool ConvertInvoice(DocumentType documentType, string question, bool updateStock)
        {
            bool flag = this.messageService.ShowQuestionMessage(string.Format("{0} {1} {2}", question, this.selectedDocument.Name, this.selectedDocument.NumberFormatted));
            if (flag)
            {
                // Numbering is resolved by the target type's name, so converting a quotation to an
                // invoice takes the next invoice number for today.
                var numeration = this.locator.Get<INumeration>(documentType.ToString());
                var doc = new Document();
                doc.ID = selectedDocument.ID;
                doc.TypeID = (int)documentType;
                doc.CustomerID = this.SelectedDocument.CustomerID;
                doc.IssueDate = System.DateTime.Today;
                // PaymentTerm is a text setting parsed as days; e.g. "14" gives a due date 14 days
                // after today. Text that is not a number makes double.Parse throw.
                doc.DueDate = System.DateTime.Today.AddDays(double.Parse(this.settings.Configuration.PaymentTerm));
                doc.Number = numeration.GetDefaultFormat().GetNextNumber(System.DateTime.Today);
                doc.PaymentMethodID = this.SelectedDocument.PaymentMethodID;
                var document = new DocumentViewModel(doc, repository);
                // SaveNewDocument is passed as the "saveDocument" argument so the dialog saves the
                // result as a new record.
                DocumentDetailsViewModel detailsViewModel = this.locator.Get<DocumentDetailsViewModel>("documentViewModel", document, "saveDocument", new SaveNewDocument(this.repository));
                if (updateStock)
                {
                    // Stock is changed from the copied items before the dialog opens; the cancel
                    // branch below compensates.
                    detailsViewModel.UpdateStockFromDocumentItems();
                }
                bool? saved = this.dialogService.ShowDialog(detailsViewModel, Settings.Default.DocumentDetailWindow_Height, Settings.Default.DocumentDetailWindow_Width, ResizeMode.CanResizeWithGrip);
                if (saved.Value)
                {
                    // The saved document goes to the top of the list and becomes the selection
                    // before printing, because PrintDocument reads the selection.
                    this.DocumentCollection.Insert(0, document);
                    this.SelectedDocument = document;
                    CalculateSummary();

                    // Only invoices are printed automatically after saving.
                    if(this.settings.Configuration.PrintDocumentAfterWrite && doc.Type == DocumentType.Invoice)
                    {
                        PrintDocument(document);
                    }
                }
                else
                {
                    // On cancel, the items, including removed ones, are returned to stock for an
                    // invoice or subtracted from stock for a credit invoice.
                    if (updateStock)
                    {
                        if (doc.Type == DocumentType.Invoice)
                        {
                            productsCollection.ItemsReturnToStckWhenCreateSimilar(detailsViewModel.DocumentItems.Concat(detailsViewModel.RemovedItems));
                        }
                        else if (doc.Type == DocumentType.CreditInvoice)
                        {
                            productsCollection.ItemsSubtractFromStock(detailsViewModel.DocumentItems.Concat(detailsViewModel.RemovedItems));
                        }
                    }
                    // Covers a confirmed but cancelled dialog, so callers see false unless
                    // something was saved.
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// Runs the query on a task-pool thread, with the optional delay blocking that thread; the
        /// assignment after await runs on the caller's synchronization context. Customers are
        /// inner-joined, so a document without a matching customer is dropped, while payments are
        /// left-joined.
        /// </summary>
        public async void LoadData(int delay = 0)
        {
            DocumentCollection = await Task<ObservableCollection<DocumentViewModel>>.Factory.StartNew(() =>
            {
                Task.Delay(delay).Wait();
                // Grouping by document and customer yields one row per document; null payment
                // slots from DefaultIfEmpty are skipped, so payments 100 and 50 give 150, and no
                // payments give 0.
                var temp = from d in this.repository.Documents.Collection
                           join c in this.repository.Customers.Collection on d.CustomerID equals c.ID
                           join p in repository.Payments.Collection on d.ID equals p.DocumentID into ps
                           from def in ps.DefaultIfEmpty()
                           group def by new { Document = d, Customer = c } into g
                           select new DocumentViewModel(g.Key.Document, g.Key.Customer, repository, g.Where(s => s != null).Sum(s => s.Amount));


                // Sorted newest first, by number when the columns setting asks for it, otherwise
                // by issue date.
                if (columnsSettings.OrderByInvoiceNumberColumn)
                    return new ObservableCollection<DocumentViewModel>(temp.Where(s => Filter(s)).OrderByDescending(s => s.Number));
                else
                    return new ObservableCollection<DocumentViewModel>(temp.Where(s => Filter(s)).OrderByDescending(s => s.IssueDate));
            });
            // Totals are recalculated only after the new collection is assigned, so they match
            // what is shown.
            this.CalculateSummary();
        }

        /// <summary>
        /// Two consecutive background sums over the current list, of Total and of Balance; e.g. an
        /// invoice of 200 with balance 50 plus a quotation of 100 with quotation summaries off
        /// gives TotalAmount 200 and TotalDue 50.
        /// </summary>
        public async void CalculateSummary()
        {
            TotalAmount = await Task.Run(() => DocumentCollection.Where(s => SummaryItemsFilter(s)).Sum(s => s.Total));
            TotalDue = await Task.Run(() => DocumentCollection.Where(s => SummaryItemsFilter(s)).Sum(s => s.Balance));
        }

        /// <summary>
        /// Invoices and credit invoices always count; proformas and quotations count only when
        /// their summary-row setting is on; any other type never counts.
        /// </summary>
        private bool SummaryItemsFilter(DocumentViewModel item)
        {
            if (item.Type == DocumentType.Invoice || item.Type == DocumentType.CreditInvoice || (item.Type == DocumentType.ProformaInvoice && settings.Configuration.EnableSummaryRowForProforma) || (item.Type == DocumentType.Quotation && settings.Configuration.EnableSummaryRowForQuotation))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the text, salesperson, date, type and paid-state tests in that order and returns
        /// false at the first failure.
        /// </summary>
        public bool Filter(DocumentViewModel item)
        {
            var userFilter = true;
            var contractorFilter = true;
            var dateFrom = true;
            var dateTo = true;

            // Text matches any visible searchable column as a case-insensitive substring: index 2
            // gates the customer name, 1 the formatted number, 3 the post code, 9 the purchase
            // order and 11 to 13 the custom fields. With text "ab" and column 2 hidden, a customer
            // named "Abbey" alone does not match.
            if (!string.IsNullOrEmpty(ContractorNameFilter))
            {
                contractorFilter = false;
                if (ColumnsSettings.Instance.Documents[2].Visible)
                    contractorFilter = item.CustomerName.IndexOf(ContractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0;

                if (!contractorFilter && ColumnsSettings.Instance.Documents[1].Visible)
                    contractorFilter = item.NumberFormatted.IndexOf(ContractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0;

                if (!contractorFilter && ColumnsSettings.Instance.Documents[3].Visible)
                    contractorFilter = item.PostCode.IndexOf(ContractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0;

                // Only the purchase order and custom fields are checked for null before searching.
                if (!contractorFilter && ColumnsSettings.Instance.Documents[9].Visible && item.PurchaseOrder != null)
                    contractorFilter = item.PurchaseOrder.IndexOf(this.contractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0;

                if (!contractorFilter && ColumnsSettings.Instance.Documents[11].Visible && item.CustomField1 != null)
                    contractorFilter = item.CustomField1.IndexOf(ContractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0;

                if (!contractorFilter && ColumnsSettings.Instance.Documents[12].Visible && item.CustomField2 != null)
                    contractorFilter = item.CustomField2.IndexOf(ContractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0;

                if (!contractorFilter && ColumnsSettings.Instance.Documents[13].Visible && item.CustomField3 != null)
                    contractorFilter = item.CustomField3.IndexOf(ContractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            if (!contractorFilter) return false;

            // Salesperson filtering applies only while column index 10 is visible; if that column
            // is hidden, the user filter is ignored.
            if (ColumnsSettings.Instance.Documents[10].Visible && !string.IsNullOrEmpty(this.UserNameFilter))
            {
                userFilter = item.Salesperson.IndexOf(this.UserNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
            }

            if (!userFilter) return false;

            // Both date bounds are inclusive and compare against the stored document's IssueDate.
            if (this.DateFromFilter.HasValue)
            {
                dateFrom = item.Document.IssueDate >= DateFromFilter.Value;
            }

            if (!dateFrom) return false;

            if (this.DateToFilter.HasValue)
            {
                dateTo = item.Document.IssueDate <= DateToFilter.Value;
            }
            if (!dateTo) return false;

            bool result = false;
            // A row must first match an enabled type flag; CreditInvoiceWithStockUpdate matches
            // none, so such rows never show.
            if (DisplayInvoice && item.Type == DocumentType.Invoice ||
                DisplayProforma && item.Type == DocumentType.ProformaInvoice ||
                DisplayQuote && item.Type == DocumentType.Quotation ||
                DisplayCreditInvoice && item.Type == DocumentType.CreditInvoice)
            {
                // Paid state: only DisplayUnpaid shows unpaid rows, only DisplayPaid shows paid
                // rows, and both on or both off shows all of them.
                if ((this.DisplayUnpaid && !item.Document.Paid) || (this.DisplayPaid && item.Document.Paid) || (!DisplayPaid && !DisplayUnpaid))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Shows a wait cursor, builds a print source for the selected document and shows the print
        /// dialog without resizing.
        /// </summary>
        public void PrintDocument(DocumentViewModel document)
        {
            UiServices.WaitCursor();

            IPrintDocument iprint = locator.Get<IPrintDocument>("document", this.selectedDocument);

            PrintDialogViewModel printviewModel = locator.Get<PrintDialogViewModel>("printDocument", iprint);

            this.dialogService.ShowDialog(printviewModel, ResizeMode.NoResize);
        }

        /// <summary>
        /// Applies only when login is enabled and the user is not an administrator. Each issuing
        /// type needs its matching right; a credit invoice with stock update uses the credit
        /// invoice right. On failure it shows a stop message and returns false, and any other type
        /// passes.
        /// </summary>
        bool CheckPermissions(DocumentType type)
        {
            if (this.settings.GlobalSettings.UseLogin && !session.CurrentUser.IsAdministrator)
            {
                if ((type == DocumentType.Invoice && !session.CurrentUser.CanIssueInvoice) ||
                    (type == DocumentType.ProformaInvoice && !session.CurrentUser.CanIssueProforma)||
                    (type == DocumentType.Quotation && !session.CurrentUser.CanIssueQuotation)||
                    ((type == DocumentType.CreditInvoice || type == DocumentType.CreditInvoiceWithStockUpdate) && !session.CurrentUser.CanIssueCreditInvoice))
                {
                    messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
