/*
 * Drives the documents grid from a shared document collection. It filters the collection's default
 * view by search text, salesperson, date range, document type and paid state, and keeps the
 * invoice totals in step with the visible rows. Every filter property setter calls Filter, which
 * reinstalls the view predicate and recomputes TotalAmount and TotalDue; the view's
 * CollectionChanged handler also recomputes the totals. Commands edit, print or delete the
 * selected document, or copy it into a new document of a chosen type. These document commands read
 * SelectedDocument rather than their parameter, so a row must be selected before they run.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;
using FakturaMVVM.Print;
using FakturaMVVM.Properties;
using FakturaMVVM.Utils;
using FakturaMVVM.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace FakturaMVVM.ViewModel
{
    /// <summary>
    /// ViewModel for Documents User control
    /// </summary>
    public class DocumentsPageVM : BaseViewModel
    {
        /// <summary>
        /// The page title, taken from the resource strings.
        /// </summary>
        public string Name { get; set; } = Properties.Resources.Invoices;

        #region Fields

        /// <summary>
        /// The injected product list, which the delete command uses to give stock back and which is
        /// passed to each document detail window.
        /// </summary>
        private IProductsCollection productsCollection;

        /// <summary>
        /// The three type toggles start from the saved user settings, and their setters write back
        /// to those settings. The paid and unpaid toggles start false and are not stored.
        /// </summary>
        private bool displayInvoice = Properties.Settings.Default.DisplayInvoice;
        private bool displayProforma = Properties.Settings.Default.DisplayProforma;
        private bool displayQuote = Properties.Settings.Default.DisplayQuote;

        #endregion Fields

        #region Properties

        private Document selectedDocument;

        /// <summary>
        /// Selected document in grid
        /// </summary>
        public Document SelectedDocument
        {
            get { return selectedDocument; }
            set { selectedDocument = value;
                OnPropertyChanged("SelectedDocument");
                // DocumentItems is rebuilt on every read, so raising its notification here makes
                // the item grid follow the selection.
                OnPropertyChanged("DocumentItems");
            }
        }

        /// <summary>
        /// Assigned once from the injected collection. Filtering and the totals work on its default
        /// view, not on a copy.
        /// </summary>
        public ObservableCollection<Document> DocumentCollection { get; set; }

        /// <summary>
        /// All documnet items
        /// </summary>
        public ObservableCollection<ItemViewModel> DocumentItems
        {
            get
            {
                // Re-queried on every read; SelectedDocument raises a change notification for this
                // property so bindings read it again.
                return FakturaModel.Query.GetDocumentItems(SelectedDocument).ToObservableCollection();
            }
        }

        Dictionary<int, ColumnVisible> columnsVisibility;

        /// <summary>
        /// Built lazily from the saved column settings on first read and keyed by column Id. The
        /// columns command replaces the whole dictionary so that bindings get a single change
        /// notification.
        /// </summary>
        public Dictionary<int, ColumnVisible> ColumnsVisibility
        {
            get
            {
                if (columnsVisibility == null)
                {
                    columnsVisibility = Configuration.Settings.Columns.ToDictionary(s=>s.Id, s=>s);
                }
                return columnsVisibility;
            }
            set { columnsVisibility = value;
                OnPropertyChanged("ColumnsVisibility");
            }
        }

        private string contractorNameFilter;

        /// <summary>
        /// Despite the name, this text is matched against customer name, number, post code and
        /// purchase order, and each field is checked only while its column is visible.
        /// </summary>
        public string ContractorNameFilter
        {
            get { return contractorNameFilter; }
            set { contractorNameFilter = value;
                OnPropertyChanged("ContractorNameFilter");
                Filter();
            }
        }

        private DateTime? dateFromFilter;

        public DateTime? DateFromFilter
        {
            get { return dateFromFilter; }
            set { dateFromFilter = value;
                OnPropertyChanged("DateFromFilter");
                Filter();
            }
        }

        private DateTime? dateToFilter;

        public DateTime? DateToFilter
        {
            get { return dateToFilter; }
            set { dateToFilter = value;
                OnPropertyChanged("DateToFilter");
                Filter();
            }
        }

        private string userNameFilter;

        public string UserNameFilter
        {
            get { return userNameFilter; }
            set { userNameFilter = value;
                OnPropertyChanged("UserNameFilter");
                Filter();
            }
        }

        /// <summary>
        /// Each type toggle stores the field, raises the notification, writes the user setting and
        /// then reruns Filter, so the new predicate sees the new value.
        /// </summary>
        public bool DisplayInvoice
        {
            get { return displayInvoice; }
            set
            {
                displayInvoice = value;
                OnPropertyChanged("DisplayInvoice");
                Properties.Settings.Default.DisplayInvoice = value;
                Filter();
            }
        }

        public bool DisplayProforma
        {
            get { return displayProforma; }
            set { displayProforma = value;
                OnPropertyChanged("DisplayProforma");
                Properties.Settings.Default.DisplayProforma = value;
                Filter();
            }
        }

        public bool DisplayQuote
        {
            get { return displayQuote; }
            set { displayQuote = value;
                OnPropertyChanged("DisplayQuote");
                Properties.Settings.Default.DisplayQuote = value;
                Filter();
            }
        }

        private bool displayUnpaid;

        /// <summary>
        /// When both paid toggles are off, paid state does not filter anything; see the final check
        /// in Filter.
        /// </summary>
        public bool DisplayUnpaid
        {
            get { return displayUnpaid; }
            set
            {
                displayUnpaid = value;
                OnPropertyChanged("DisplayUnpaid");
                Filter();
            }
        }

        private bool displayPaid;
        public bool DisplayPaid
        {
            get { return displayPaid; }
            set
            {
                displayPaid = value;
                OnPropertyChanged("DisplayPaid");
                Filter();
            }
        }

        private decimal totalAmount;

        /// <summary>
        /// The sum of Total over invoices that are visible in the filtered view, set by
        /// UpdateTotals.
        /// </summary>
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value;
                OnPropertyChanged("TotalAmount");
            }
        }

        private decimal totalDue;

        /// <summary>
        /// The sum of Balance over invoices that are visible in the filtered view, set by
        /// UpdateTotals.
        /// </summary>
        public decimal TotalDue
        {
            get { return totalDue; }
            set { totalDue = value;
                OnPropertyChanged("TotalDue");
            }
        }



        public bool UnisColumn => true;

        #region Commands

        ICommand clearDateFromFilter;

        public ICommand ClearDateFromFilter
        {
            get {
                if (clearDateFromFilter == null)
                {
                    clearDateFromFilter = new RelayCommand((param) =>
                    {
                        // Clearing goes through the property, so Filter reruns and the list widens
                        // at once.
                        this.DateFromFilter = null;
                    });
                }
                return clearDateFromFilter; }
        }

        ICommand clearDateToFilter;

        public ICommand ClearDateToFilter
        {
            get
            {
                if (clearDateToFilter == null)
                {
                    clearDateToFilter = new RelayCommand((param) =>
                    {
                        this.DateToFilter = null;
                    });
                }
                return clearDateToFilter;
            }
        }

        #region ColumnsVisibleCommand
        ICommand columnsVisibleCommand;

        public ICommand ColumnsVisibleCommand
        {
            get
            {
                if (columnsVisibleCommand == null)
                {
                    columnsVisibleCommand = new RelayCommand((param) =>
                    {
                        // The dialog's own view model supplies the edited column list, and nothing
                        // changes unless the window returns a true DialogResult.
                        ColumnsVisibleView view = new ColumnsVisibleView();
                        ColumnsVisibleViewModel vm = new ColumnsVisibleViewModel();
                        view.DataContext = vm;
                        view.Owner = Application.Current.MainWindow;
                        view.ShowDialog();
                        if (view.DialogResult.Value)
                        {
                            // The saved column list is rebuilt in the dialog's order from new
                            // objects holding each column's Id, Name and Visible, and is saved
                            // before the grid dictionary is replaced. Filter looks up Columns by
                            // position (1, 2, 3, 9 and 10), so the order kept here decides which
                            // column each check reads.
                            Configuration.Settings.Columns.Clear();
                            for (int i = 0; i < vm.Columns.Count; i++)
                            {
                                Configuration.Settings.Columns.Add(new ColumnVisible
                                {
                                    Id = vm.Columns[i].Id,
                                    Name = vm.Columns[i].Name,
                                    Visible = vm.Columns[i].Visible
                                });
                            }
                            Configuration.SaveSettings();
                            ColumnsVisibility = vm.Columns.ToDictionary(s => s.Id, s => s);
                        }
                    });
                }
                return columnsVisibleCommand;
            }
        }
        #endregion


        ICommand convertToInvoiceCommand;
        public ICommand ConvertToInvoiceCommand
        {
            get
            {
                return convertToInvoiceCommand ?? (convertToInvoiceCommand = new RelayCommand(
                    (param) =>
                    {
                        // Always produces an invoice, and the updateStock default of true is used.
                        ConvertInvoice(DocumentType.Invoice, MessageResources.CreateAnInvoiceBasedOnDocument);
                    }));
            }
        }

        ICommand createSimiliarCommand;

        public ICommand CreateSimilarCommand
        {
            get
            {
                if (createSimiliarCommand == null)
                {
                    createSimiliarCommand = new RelayCommand((param) =>
                    {
                        string message = MessageResources.CreateAnInvoiceBasedOnDocument;
                        // The confirmation text follows the source document's type, with the
                        // invoice wording as the default.
                        if (SelectedDocument.Type == DocumentType.Quote)
                        {
                            message = MessageResources.CreateQuotationBasedOnDocument;
                        }
                        else if (SelectedDocument.Type == DocumentType.Proforma)
                        {
                            message = MessageResources.CreateProformaBasedOnDocument;
                        }

                        // The copy keeps the source's type. Only invoice copies update stock,
                        // while quote and proforma copies pass false.
                        ConvertInvoice(SelectedDocument.Type, message, SelectedDocument.Type == DocumentType.Invoice);
                    });
                }
                return createSimiliarCommand;
            }
        }

        ICommand deleteDocumentCommand;
        public ICommand DeleteDocumentCommand
        {
            get
            {
                if (deleteDocumentCommand == null)
                {
                    deleteDocumentCommand = new RelayCommand((param) =>
                    {
                        // There are two confirmations: the general one, and a second that appears
                        // only when a payment references this document's ID. Declining the second
                        // stops the delete.
                        if (Messages.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_delete_this_Invoice))
                        {
                            //provera da li ima placanja pre nego sto se obrise
                            if (FakturaModel.Payments.Collection.Where(s => s.DocumentID == SelectedDocument.ID).Any())
                            {
                                if (!Messages.ShowQuestionMessage(MessageResources.This_Invoice_has_Payments_Delete_it_anyway_with_payments))
                                {
                                    return;
                                }
                            }

                            // Stock is given back only for invoices when stock control is on. Each
                            // line's quantity is added to the product with the matching ID, so a
                            // line of 3 units raises that product's stock by 3, and products are
                            // saved once after the loop.
                            if (Configuration.Settings.UseStockControll && SelectedDocument.Type == DocumentType.Invoice)
                            {
                                var items = FakturaModel.DocumentItems.Collection.Where(s => s.DocumentID == SelectedDocument.ID);
                                foreach (var item in items)
                                {
                                    var proizvod = productsCollection.Products.Where(s => s.ID == item.ProductID).FirstOrDefault();
                                    proizvod.Stock += item.Quantity;
                                }
                                FakturaModel.Products.SaveChanges();
                            }


                            // The document is removed from the model store first and then from the
                            // page collection. Filter then reinstalls the predicate and recomputes
                            // the totals.
                            FakturaModel.Documents.Remove(SelectedDocument, true);
                            DocumentCollection.Remove(SelectedDocument);
                            CollectionViewSource.GetDefaultView(DocumentCollection).Refresh();
                            Filter();
                        }
                    });
                }
                return deleteDocumentCommand;
            }
        }

        ICommand editDocumentCommand;
        /// <summary>
        /// Command for opening Edit Document Window
        /// </summary>
        public ICommand EditDocumentCommand
        {
            get
            {
                if (editDocumentCommand == null)
                {
                    editDocumentCommand = new RelayCommand((arg) =>
                    {
                        // The selected document itself is opened rather than a copy, and Filter is
                        // handed over as RefreshFilter.
                        var document = new OpenDocumentDetail(SelectedDocument, productsCollection, false)
                        {
                            RefreshFilter = Filter
                        };

                        // The false fills the same argument that ConvertInvoice fills with its
                        // updateStock flag. A saved edit only refreshes the view, because the
                        // document is already in the collection.
                        document.Show(false);
                        if (document.Save)
                        {
                            CollectionViewSource.GetDefaultView(DocumentCollection).Refresh();
                        }
                    });
                }
                return editDocumentCommand;
            }
        }

        ICommand printInvoiceCommand;
        /// <summary>
        /// Command for Printing documents
        /// </summary>
        public ICommand PrintInvoiceCommand
        {
            get
            {
                if (printInvoiceCommand == null)
                {
                    printInvoiceCommand = new RelayCommand((param) =>
                    {
                        // Prints SelectedDocument and ignores the command parameter.
                        PrintDocument(SelectedDocument);
                    });
                }
                return printInvoiceCommand;
            }
        }


        #endregion Commands

        #endregion Properties

        #region Constructor

        public DocumentsPageVM(IDocumentsCollection documentsCollection, IProductsCollection productsCollection)
        {
            // In design mode nothing is wired up, and DocumentCollection stays null.
            if (!IsInDesignMode)
            {
                this.productsCollection = productsCollection;
                DocumentCollection = documentsCollection.Documents;
                // Any change in the view, such as an insert or a refresh after a new filter,
                // recomputes the totals.
                CollectionViewSource.GetDefaultView(DocumentCollection).CollectionChanged += (s, e) => UpdateTotals();
                Filter();
            }
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Method for creating Documents
        /// </summary>
        /// <param name="question"></param>
        void ConvertInvoice(DocumentType documentType, string question, bool updateStock = true)
        {
            // Creation is refused before any question is asked when the trial singleton reports
            // that the program may not run.
            if (!TrialSingleton.Instance.CanRun)
            {
                Messages.ShowInformationMessage(MessageResources.Sorry_Trial_version_expired_and_you_cant_create_new_Invoices);
                return;
            }
            // The question is the given text followed by the source document's name and formatted
            // number, joined by single spaces.
            if (Messages.ShowQuestionMessage(string.Format("{0} {1} {2}",
                question, selectedDocument.Name, selectedDocument.NumberFormatted)))
            {
                //Iskopira se kao novi dokument i otvori detalji
                Document document = new Document();
                // The copy takes the source's ID, contractor and payment method.
                document.ID = SelectedDocument.ID;
                document.TypeID = (int)documentType;
                document.ContractorID = SelectedDocument.ContractorID;
                document.IssueDate = DateTime.Today;
                // The due date is today plus the configured payment term in days; for example, a
                // term of "14" gives a due date fourteen days out. The term is parsed with
                // double.Parse, so it must be a numeric string.
                document.DueDate = DateTime.Today.AddDays(double.Parse(Configuration.Settings.PaymentTerm));
                // The number is drawn from the numeration for the new type and today's issue date.
                document.Number = Numeration.GetNumeration(document.IssueDate, documentType).GetNumber;
                document.PaymentMethodID = SelectedDocument.PaymentMethodID;

				OpenDocumentDetail docDetail = new OpenDocumentDetail(document, productsCollection, false);
				docDetail.Show(updateStock);

				// Only a saved copy enters the grid. It is inserted at the top and selected, then
				// printed straight away when the print-after-write setting is on.
				if (docDetail.Save)
                {
                    DocumentCollection.Insert(0, document);
                    SelectedDocument = document;
                    if (Configuration.Settings.PrintDocumentAfterWrite)
                    {
                        PrintDocument(document);
                    }

                }
            }
        }

        private void DocumentCollection_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Filter();
        }



        /// <summary>
        /// Installs a new predicate on the default view on each call. The predicate reads the
        /// filter properties when the view evaluates it, and UpdateTotals runs right after so the
        /// totals match the visible rows.
        /// </summary>
        public void Filter()
        {
            var view = CollectionViewSource.GetDefaultView(DocumentCollection);
            // Totals are recomputed from the filtered view whenever the view changes.
            view.Filter = (e) =>
            {
                bool userFilter = true;
                bool contrNameFilter = true;
                bool dateFromFilter = true;
                bool dateToFilter = true;
                Document document = e as Document;

                #region Filter by contractor or Number

                // The search text passes if any searchable column that is visible contains it,
                // ignoring case. The columns are checked in the order customer name (2), number
                // (1), post code (3) and purchase order (9), and empty text lets every document
                // through.
                if (!string.IsNullOrEmpty(ContractorNameFilter))
                {
                    contrNameFilter = false;
                    if (Configuration.Settings.Columns[2].Visible)
                    {
                        if (document.CustomerName.IndexOf(ContractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            contrNameFilter = true;
                        }
                    }

                    if (!contrNameFilter)
                    {
                        if (Configuration.Settings.Columns[1].Visible)
                        {
                            if (document.NumberFormatted.IndexOf(ContractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                contrNameFilter = true;
                            }
                        }
                    }

                    if (!contrNameFilter)
                    {
                        if (Configuration.Settings.Columns[3].Visible)
                        {
                            if (document.PostCode.IndexOf(ContractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                contrNameFilter = true;
                            }
                        }
                    }

                    if (!contrNameFilter)
                    {
                        // The purchase order may be null, so it is checked for null before
                        // matching.
                        if (Configuration.Settings.Columns[9].Visible && document.PurchaseOrder != null)
                        {
                            if (document.PurchaseOrder.IndexOf(contractorNameFilter, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                contrNameFilter = true;
                            }
                        }
                    }
                }
                #endregion

                #region Filter by Salesperson

                // The salesperson filter applies only while column 10 is visible; when that column
                // is hidden, any typed name is ignored.
                if (Configuration.Settings.Columns[10].Visible && !string.IsNullOrEmpty(UserNameFilter))
                {
                    userFilter = document.Salesperson.IndexOf(UserNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
                }
                #endregion

                #region Filter by Date

                // Both bounds are inclusive and compare full DateTime values, so a document whose
                // IssueDate equals either bound passes.
                if (DateFromFilter != null)
                {
                    dateFromFilter = document.IssueDate >= DateFromFilter.Value;
                }

                if (DateToFilter != null)
                {
                    dateToFilter = document.IssueDate <= DateToFilter.Value;
                }

                #endregion

                bool visible = false;

                // All four checks must pass, and then the document's type must have its toggle on.
                // In the paid check, both toggles off or both on passes every document, and a
                // single toggle on passes only that state.
                if (userFilter && contrNameFilter && dateFromFilter && dateToFilter)
                {
                    if ((DisplayInvoice && document.Type == DocumentType.Invoice) || (DisplayProforma && document.Type == DocumentType.Proforma) || (DisplayQuote && document.Type == DocumentType.Quote))
                    {
                        if ((DisplayUnpaid == true && document.Paid == false) || (DisplayPaid == true && document.Paid == true) || (DisplayPaid == false && DisplayUnpaid == false))
                        {
                            visible = true;
                        }
                    }
                }

                return visible;
            };
            UpdateTotals();
        }

        private void UpdateTotals()
        {
            // Only invoices count toward the totals, so proformas and quotes are skipped. For
            // example, a visible invoice of 100 with a balance of 40 and a visible quote of 50
            // give TotalAmount 100 and TotalDue 40.
            var invoices = CollectionViewSource.GetDefaultView(DocumentCollection).Cast<Document>()
                .Where(d => d.Type == DocumentType.Invoice).ToList();
            decimal sumaAmount = 0.0M;
            decimal sumDue = 0.0M;
            foreach (var document in invoices)
            {
                sumaAmount += document.Total;
                sumDue += document.Balance;
            }
            TotalAmount = sumaAmount;
            TotalDue = sumDue;
        }

        /// <summary>
        /// Method for printing the invoice
        /// </summary>
        /// <param name="document"></param>
        public void PrintDocument(Document document)
        {
            // The wait cursor is set before the print document is built, and then the print dialog
            // opens modally over a view model that wraps it.
            UiServices.WaitCursor();

            PrintDocument printDocument = new PrintDocument(document);

            var printDialog = new PrintDialogView();
            printDialog.DataContext = new PrintDialogViewModel(printDocument);
            printDialog.ShowDialog();
        }

        #endregion Methods
    }
}
