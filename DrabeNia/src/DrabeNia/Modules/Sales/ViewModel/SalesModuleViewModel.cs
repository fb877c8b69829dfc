/*
 * Keeps a list of sale documents that LoadData rebuilds on a worker thread: it maps the whole sale
 * repository to display models, passes each through Filter and sorts the result, then
 * CalculateSummary sums the totals of the rows it kept. Changing the search text, a type or paid
 * switch, or the date range starts a reload, and the type switches are also written into the
 * shared settings configuration. The document commands first call CheckPermissions, then get a
 * SaleViewModel from the locator and open it through ShowSale, which reloads the list when the
 * dialog is saved. DeleteSale removes a document's rows from several repositories, moves stock
 * back when stock control is on, and updates the list in place without a reload.
 */
using AutoMapper;
using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Sales.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Print;
using DrabeNia.Print.Model;
using DrabeNia.Print.ViewModel;
using DrabeNia.Properties;
using DrabeNia.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace DrabeNia.Modules.Sales.ViewModel
{
    /// <summary>
    /// The sale documents list: filtered by text, date, type and paid state, with totals, and the
    /// commands that create, edit, copy, convert and delete documents.
    /// </summary>
    public class SalesModuleViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Resolves the document, column, print document and print dialog view models; the print
        /// ones get their input passed with a name.
        /// </summary>
        private readonly IViewModelLocator _locator;
        private readonly IDialogService _dialogService;
        private readonly IMessageService _messageService;
        private readonly IRepository _repository;
        private readonly IMapper _mapper;
        private readonly ISettings _settings;
        private readonly IColumnsSettings _columnsSettings;
        /// <summary>
        /// Product wrappers whose Stock is changed by DeleteSale and refreshed through UpdateStock
        /// after a cancelled document dialog.
        /// </summary>
        private readonly IProductCollection _productsCollection;
        private readonly ISession _session;
        /// <summary>
        /// Replaced whole by each load; only DeleteSale changes it in place. It stays null until
        /// the first load finishes.
        /// </summary>
        private ObservableCollection<SaleDisplayModel> sales;
        private SaleDisplayModel selectedSale;
        private string searchText;
        private bool displayInvoice;
        private bool displayProforma;
        private bool displayQuote;
        private bool displayCreditInvoice;
        private bool displayReceipt;
        /// <summary>
        /// The paid switches are not read from the configuration, so both start unticked, which
        /// Filter treats as showing every paid state.
        /// </summary>
        private bool displayUnpaid;
        private bool displayPaid;
        private decimal totalAmount;
        private decimal totalDue;
        private ICommand newSaleCommand;
        private ICommand editSaleCommand;
        private ICommand createSimilarCommand;
        private ICommand convertToInvoiceCommand;
        private ICommand deleteSaleCommand;
        private ICommand columnsVisibleCommand;
        private ICommand printCommand;

        public string Name { get; set; } = Resources.Sales;

        public SalesModuleViewModel(IViewModelLocator locator, IDialogService dialogService, IMessageService messageService, IRepository repository,
            IMapper mapper, ISettings settings, IColumnsSettings columnsSettings, IProductCollection productsCollection, ISession session)
        {
            _locator = locator;
            _dialogService = dialogService;
            _messageService = messageService;
            _repository = repository;
            _mapper = mapper;
            _settings = settings;
            _columnsSettings = columnsSettings;
            _productsCollection = productsCollection;
            _session = session;

            // Type filters start from the saved configuration; each setter writes its value back.
            displayInvoice = settings.Configuration.DisplayInvoice;
            displayProforma = settings.Configuration.DisplayProforma;
            displayQuote = settings.Configuration.DisplayQuote;
            displayCreditInvoice = settings.Configuration.DisplayCreditInvoice;
            displayReceipt = settings.Configuration.DisplayReceipt;

            // Refresh points at LoadData so a change of date range reloads the list. The filter
            // must exist before the first LoadData, because Filter reads its bounds.
            DateFilter = new DateFilter(settings);
            DateFilter.Refresh = LoadData;

            // LoadData is async void, so the constructor returns before Sales is filled.
            LoadData();
        }

        /// <summary>
        /// Set by Ninject after construction, so it cannot be used inside the constructor.
        /// </summary>
        [Inject]
        public InputKeysViewModel Keys { get; set; }

        /// <summary>
        /// The setter ignores any value, so the title is always the Sales resource text.
        /// </summary>
        public override string DialogTitle
        {
            get => Resources.Sales;
            set { }
        }

        public DateFilter DateFilter { get; set; }

        public ObservableCollection<SaleDisplayModel> Sales
        {
            get { return sales; }
            set
            {
                sales = value;
                OnPropertyChanged(nameof(Sales));
            }
        }

        public SaleDisplayModel SelectedSale
        {
            get { return selectedSale; }
            set
            {
                selectedSale = value;
                OnPropertyChanged(nameof(SelectedSale));
            }
        }

        /// <summary>
        /// Matched against the visible columns among customer, number, post code, purchase order
        /// and the custom text fields; typing waits 800 ms before the list is filtered.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged(nameof(SearchText));
                // Each change starts its own delayed load and earlier ones keep running, so the
                // 800 ms only postpones each filtering pass.
                LoadData(800);
            }
        }

        public bool DisplayInvoice
        {
            get { return displayInvoice; }
            set
            {
                displayInvoice = value;
                OnPropertyChanged(nameof(DisplayInvoice));
                // Storing the value in the configuration lets a later constructor that reads the
                // same settings object start with this choice.
                _settings.Configuration.DisplayInvoice = value;
                LoadData();
            }
        }

        public bool DisplayProforma
        {
            get { return displayProforma; }
            set
            {
                displayProforma = value;
                OnPropertyChanged(nameof(DisplayProforma));
                _settings.Configuration.DisplayProforma = value;
                LoadData();
            }
        }

        public bool DisplayQuote
        {
            get { return displayQuote; }
            set
            {
                displayQuote = value;
                OnPropertyChanged(nameof(DisplayQuote));
                _settings.Configuration.DisplayQuote = value;
                LoadData();
            }
        }

        public bool DisplayCreditInvoice
        {
            get { return displayCreditInvoice; }
            set
            {
                displayCreditInvoice = value;
                OnPropertyChanged(nameof(DisplayCreditInvoice));
                _settings.Configuration.DisplayCreditInvoice = value;
                LoadData();
            }
        }

        public bool DisplayReceipt
        {
            get { return displayReceipt; }
            set
            {
                displayReceipt = value;
                OnPropertyChanged(nameof(DisplayReceipt));
                _settings.Configuration.DisplayReceipt = value;
                LoadData();
            }
        }

        public bool DisplayUnpaid
        {
            get { return displayUnpaid; }
            set
            {
                // Unlike the type switches, the paid switches are not stored in the configuration.
                displayUnpaid = value;
                OnPropertyChanged(nameof(DisplayUnpaid));
                LoadData();
            }
        }

        public bool DisplayPaid
        {
            get { return displayPaid; }
            set
            {
                displayPaid = value;
                OnPropertyChanged(nameof(DisplayPaid));
                LoadData();
            }
        }

        /// <summary>
        /// Set only by CalculateSummary.
        /// </summary>
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));
            }
        }

        public decimal TotalDue
        {
            get { return totalDue; }
            set
            {
                totalDue = value;
                OnPropertyChanged(nameof(TotalDue));
            }
        }

        /// <summary>
        /// The parameter names the type of the new document (a DocumentType member).
        /// </summary>
        public ICommand NewSaleCommand
        {
            get
            {
                return newSaleCommand ?? (newSaleCommand = new RelayCommand(param =>
                {
                    // The parameter must be the exact name of a DocumentType member. Enum.Parse
                    // throws on any other text, and a null parameter fails at ToString.
                    var type = (DocumentType)Enum.Parse(typeof(DocumentType), param.ToString());
                    if (!CheckPermissions(type)) return;

                    // CreateNewSale has to run before ShowSale so that the dialog opens on the new
                    // document.
                    var saleViewModel = _locator.Get<SaleViewModel>();
                    saleViewModel.CreateNewSale(type);
                    ShowSale(saleViewModel);
                }));
            }
        }

        public ICommand EditSaleCommand
        {
            get
            {
                return editSaleCommand ?? (editSaleCommand = new RelayCommand(param =>
                {
                    // The predicate below keeps the command disabled while nothing is selected, so
                    // SelectedSale is set when it runs through a binding.
                    if (!CheckPermissions(SelectedSale.Type)) return;

                    // On top of the issue permission, a user who is not an administrator needs the
                    // edit permission to change an invoice.
                    if (_settings.GlobalSettings.UseLogin && !_session.CurrentUser.IsAdministrator && !_session.CurrentUser.CanEditInvoice && SelectedSale.Type == DocumentType.Invoice)
                    {
                        _messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                        return;
                    }

                    var saleViewModel = _locator.Get<SaleViewModel>();
                    // The stored entity is loaded by Id instead of passing the display row. Single
                    // throws if no document, or more than one, has that Id.
                    saleViewModel.EditSale(_repository.SaleRepository.Collection.Single(s => s.Id == SelectedSale.Id));
                    ShowSale(saleViewModel);
                }, param => SelectedSale != null));
            }
        }

        /// <summary>
        /// A new document of the selected one's type with its lines, after a question.
        /// </summary>
        public ICommand CreateSimilarCommand
        {
            get
            {
                return createSimilarCommand ?? (createSimilarCommand = new RelayCommand(param =>
                {
                    if (!CheckPermissions(SelectedSale.Type)) return;

                    // The invoice wording is the default, so an Invoice, or any type not tested
                    // below, gets it.
                    var text = MessageResources.CreateAnInvoiceBasedOnDocument;
                    if (SelectedSale.Type == DocumentType.Quotation)
                    {
                        text = MessageResources.CreateQuotationBasedOnDocument;
                    }
                    else if (SelectedSale.Type == DocumentType.Proforma)
                    {
                        text = MessageResources.CreateProformaBasedOnDocument;
                    }
                    else if (SelectedSale.Type == DocumentType.CreditInvoice)
                    {
                        text = MessageResources.CreateCreditInvoiceBasedOnDocument;
                    }
                    else if (SelectedSale.Type == DocumentType.Receipt)
                    {
                        text = MessageResources.CreateAnReceiptBasedOnDocument;
                    }

                    // The copy keeps the source's type, unlike ConvertToInvoiceCommand, which
                    // changes it.
                    ConvertSale(SelectedSale.Type, text);
                }, param => SelectedSale != null));
            }
        }

        /// <summary>
        /// The parameter names the new type: Invoice makes an invoice of a quotation or proforma,
        /// CreditInvoice a credit invoice of an invoice.
        /// </summary>
        public ICommand ConvertToInvoiceCommand
        {
            get
            {
                // CanExecute: with the parameter CreditInvoice the selection must be an invoice;
                // with any other parameter, Invoice included, it must be a quotation or a
                // proforma. For example, a selected proforma enables the Invoice action and
                // disables the CreditInvoice one.
                return convertToInvoiceCommand ?? (convertToInvoiceCommand = new RelayCommand(param =>
                {
                    var type = (DocumentType)Enum.Parse(typeof(DocumentType), param.ToString());
                    if (!CheckPermissions(type)) return;

                    // Only CreditInvoice gets the credit wording; every other type gets the
                    // invoice wording.
                    ConvertSale(type, type == DocumentType.CreditInvoice ? MessageResources.CreateCreditInvoiceBasedOnDocument : MessageResources.CreateAnInvoiceBasedOnDocument);
                }, param => SelectedSale != null &&
                    (param?.ToString() == nameof(DocumentType.CreditInvoice) ? SelectedSale.Type == DocumentType.Invoice : SelectedSale.Type == DocumentType.Quotation || SelectedSale.Type == DocumentType.Proforma)));
            }
        }

        public ICommand DeleteSaleCommand
        {
            get
            {
                return deleteSaleCommand ?? (deleteSaleCommand = new RelayCommand(param =>
                {
                    if (!CheckPermissions(SelectedSale.Type)) return;

                    // A user who is not an administrator also needs the delete permission to remove
                    // an invoice.
                    if (_settings.GlobalSettings.UseLogin && !_session.CurrentUser.IsAdministrator && !_session.CurrentUser.CanDeleteInvoices && SelectedSale.Type == DocumentType.Invoice)
                    {
                        _messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                        return;
                    }

                    // The first confirmation comes before the payment lookup, so the payment table
                    // is queried only after the user agrees.
                    if (!_messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_delete_this_Invoice))
                    {
                        return;
                    }

                    // A document with payments needs a second confirmation.
                    if (_repository.SalePaymentRepository.Collection.Any(s => s.SaleId == SelectedSale.Id) &&
                        !_messageService.ShowQuestionMessage(MessageResources.This_Invoice_has_Payments_Delete_it_anyway_with_payments))
                    {
                        return;
                    }

                    // DeleteSale removes the payments together with the document.
                    DeleteSale(SelectedSale);
                }, param => SelectedSale != null));
            }
        }

        /// <summary>
        /// The custom text and date columns are offered only while their field is in use.
        /// </summary>
        public ICommand ColumnsVisibleCommand
        {
            get
            {
                return columnsVisibleCommand ?? (columnsVisibleCommand = new RelayCommand(param =>
                {
                    ColumnsSettingsViewModel dialog = _locator.Get<ColumnsSettingsViewModel>();
                    // Column Ids 12 to 14 go with the three custom text switches and 15 with the
                    // custom date switch. Every other column is always offered.
                    dialog.Columns = _columnsSettings.Documents.Where(s =>
                        !(s.Id == 12 && !_settings.Configuration.UseCustomTextField1) &&
                        !(s.Id == 13 && !_settings.Configuration.UseCustomTextField2) &&
                        !(s.Id == 14 && !_settings.Configuration.UseCustomTextField3) &&
                        !(s.Id == 15 && !_settings.Configuration.UseCustomDateField)).ToList();
                    // Columns are saved only when the dialog returns true; a cancel or close skips
                    // Save.
                    if (_dialogService.ShowDialog(dialog, 296, 300, ResizeMode.CanResize) == true)
                    {
                        _columnsSettings.Save();
                    }
                }));
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                return printCommand ?? (printCommand = new RelayCommand(param =>
                {
                    // The wait cursor is set before the print model is mapped and the print
                    // document is built.
                    UiServices.WaitCursor();

                    // The print document is built from a PrintSaleDocumentModel mapped from the
                    // selected row, then passed to the dialog as printDocument.
                    IPrintDocument printDocument = _locator.Get<IPrintDocument>("document", _mapper.Map<PrintSaleDocumentModel>(SelectedSale));
                    PrintDialogViewModel dialog = _locator.Get<PrintDialogViewModel>("printDocument", printDocument);

                    _dialogService.ShowDialog(dialog, ResizeMode.NoResize);
                }, param => SelectedSale != null));
            }
        }

        /// <summary>
        /// Removes the document with its lines, payments and addresses; with stock control on, the
        /// stock its lines moved is moved back.
        /// </summary>
        public void DeleteSale(SaleDisplayModel sale)
        {
            // The lines are read into a list once, because they are used both for the stock
            // reversal and for the deletion.
            var details = _repository.SaleDetailRepository.Collection.Where(s => s.SaleId == sale.Id).ToList();
            // The sign of the stock movement for this type; 0 means the type does not move stock.
            // With direction -1, deleting a line of quantity 3 adds 3 to stock; with 1 it takes 3
            // away.
            var direction = SaleItemDisplayModel.GetStockDirection(sale.Type);

            if (_settings.Configuration.UseStockControl && direction != 0)
            {
                foreach (var item in details)
                {
                    var product = _productsCollection.Products.FirstOrDefault(s => s.Id == item.ProductId);
                    // Lines whose product is not in the loaded collection, is not of the Product
                    // type or has no stock control are skipped.
                    if (product != null && product.TypeId == (int)ProductType.Product && product.StockControl == true)
                    {
                        product.Stock -= item.Quantity * direction;
                        // The change is made on the wrapper, then the entity behind it is marked
                        // for update.
                        _repository.ProductRepository.Update(product.Product);
                    }
                }
                // Stock is saved before any document row is deleted, so it is already stored if a
                // later deletion throws.
                _repository.ProductRepository.SaveChanges();
            }

            details.ForEach(_repository.SaleDetailRepository.Delete);
            _repository.SalePaymentRepository.Collection.Where(s => s.SaleId == sale.Id).ToList().ForEach(_repository.SalePaymentRepository.Delete);
            // Only billing and delivery addresses tied to this document's Id are removed;
            // addresses of other types stay.
            _repository.AddressRepository.Collection
                .Where(s => s.DocumentId == sale.Id && (s.TypeId == (int)AddressType.Billing || s.TypeId == (int)AddressType.Delivery))
                .ToList().ForEach(_repository.AddressRepository.Delete);
            // Single throws if the document is not found, after the other rows have already been
            // marked for deletion.
            _repository.SaleRepository.Delete(_repository.SaleRepository.Collection.Single(s => s.Id == sale.Id));

            // Each repository is saved on its own, lines first and the document last.
            _repository.SaleDetailRepository.SaveChanges();
            _repository.SalePaymentRepository.SaveChanges();
            _repository.AddressRepository.SaveChanges();
            _repository.SaleRepository.SaveChanges();

            // The row is removed from the list and the totals are recomputed without reloading
            // from the repository.
            Sales.Remove(sale);
            CalculateSummary();
        }

        /// <summary>
        /// After the question, the new document is made from the selected one and opened.
        /// </summary>
        private void ConvertSale(DocumentType documentType, string question)
        {
            // The question is the given text, then the document name and the formatted number,
            // separated by spaces.
            if (_messageService.ShowQuestionMessage(string.Format("{0} {1} {2}", question, SelectedSale.DocumentName, SelectedSale.NumberFormatted)))
            {
                var saleViewModel = _locator.Get<SaleViewModel>();
                // CreateSimilar receives the stored entity and the target type, which is the same
                // type for a copy or a new one for a conversion.
                saleViewModel.CreateSimilar(_repository.SaleRepository.Collection.Single(s => s.Id == SelectedSale.Id), documentType);
                ShowSale(saleViewModel);
            }
        }

        /// <summary>
        /// A saved document reloads the list; a cancelled one undoes the stock its lines changed.
        /// </summary>
        private void ShowSale(SaleViewModel saleViewModel)
        {
            // The window size comes from the application's saved user settings.
            var result = _dialogService.ShowDialog(saleViewModel, Properties.Settings.Default.DocumentDetailWindow_Height,
                Properties.Settings.Default.DocumentDetailWindow_Width, ResizeMode.CanResizeWithGrip);

            // ShowDialog gives a nullable bool, so false and null both take the else branch. With
            // stock control off, a cancel does nothing here and the list is not reloaded.
            if (result == true)
            {
                LoadData();
            }
            else if (_settings.Configuration.UseStockControl)
            {
                _productsCollection.UpdateStock();
            }
        }

        /// <summary>
        /// With login on, a user who is not an administrator needs the permission to issue the
        /// type. A refusal shows the stop message.
        /// </summary>
        private bool CheckPermissions(DocumentType type)
        {
            // With login off, or for an administrator, every type passes. A type outside the five
            // listed also passes for other users.
            if (_settings.GlobalSettings.UseLogin && !_session.CurrentUser.IsAdministrator)
            {
                if ((type == DocumentType.Invoice && !_session.CurrentUser.CanIssueInvoice) ||
                    (type == DocumentType.Proforma && !_session.CurrentUser.CanIssueProforma) ||
                    (type == DocumentType.Quotation && !_session.CurrentUser.CanIssueQuotation) ||
                    (type == DocumentType.CreditInvoice && !_session.CurrentUser.CanIssueCreditInvoice) ||
                    (type == DocumentType.Receipt && !_session.CurrentUser.CanIssueReceipt))
                {
                    _messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Filters on a worker thread, newest document first; overlapping loads are not cancelled,
        /// so the last to finish sets the list.
        /// </summary>
        private async void LoadData(int delay = 0)
        {
            // When LoadData is called from the UI thread, the await resumes there, so Sales and
            // the totals are set on that thread.
            Sales = await Task.Factory.StartNew(() =>
            {
                // The delay blocks the worker thread rather than the UI; with 0 it returns at
                // once.
                Task.Delay(delay).Wait();
                // The whole collection is mapped and filtered in memory. Filter reads the view
                // model's switches from the worker thread, so it uses their values at the moment
                // it runs.
                return _mapper.Map<List<SaleDisplayModel>>(_repository.SaleRepository.Collection)
                    .Where(Filter)
                    .OrderByDescending(s => s.SaleDate)
                    .ToObservableCollection();
            });

            // The totals come from the list just set, so they match what is shown.
            CalculateSummary();
        }

        /// <summary>
        /// Invoices and credit invoices always count; proformas and quotations only when their
        /// summary row is turned on.
        /// </summary>
        private void CalculateSummary()
        {
            // Receipts never count. For example, an invoice with a total of 100 and a balance of
            // 40, plus a quotation of 50 with its summary row off, gives TotalAmount 100 and
            // TotalDue 40.
            var items = Sales.Where(s => s.Type == DocumentType.Invoice || s.Type == DocumentType.CreditInvoice ||
                (s.Type == DocumentType.Proforma && _settings.Configuration.EnableSummaryRowForProforma) ||
                (s.Type == DocumentType.Quotation && _settings.Configuration.EnableSummaryRowForQuotation)).ToList();

            TotalAmount = items.Sum(s => s.Total);
            TotalDue = items.Sum(s => s.Balance);
        }

        /// <summary>
        /// A row shows when the search text is found in one of its visible columns, its date is in
        /// the range (both bounds inclusive), its type is shown and its paid state is shown;
        /// ticking neither paid nor unpaid shows both.
        /// </summary>
        private bool Filter(SaleDisplayModel item)
        {
            // A null or empty search text skips text matching entirely.
            if (!string.IsNullOrEmpty(SearchText))
            {
                // Documents[1] is the number, [2] the customer, [3] the post code, [9] the purchase
                // order and [11] to [13] the custom text fields.
                var columns = _columnsSettings.Documents;
                // A hidden column yields null and is skipped, so text in a hidden column never
                // matches. With column 3 visible, "ab" matches a post code "AB1" because the
                // comparison ignores case.
                var found = new[]
                {
                    columns[1].Visible ? item.NumberFormatted : null,
                    columns[2].Visible ? item.CustomerName : null,
                    columns[3].Visible ? item.PostCode : null,
                    columns[9].Visible ? item.PurchaseOrder : null,
                    columns[11].Visible ? item.CustomField1 : null,
                    columns[12].Visible ? item.CustomField2 : null,
                    columns[13].Visible ? item.CustomField3 : null
                }.Any(s => s != null && s.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0);

                if (!found)
                {
                    return false;
                }
            }

            // When neither bound is set, the date is not limited.
            if ((DateFilter.DateFrom.HasValue && item.SaleDate < DateFilter.DateFrom.Value) || (DateFilter.DateTo.HasValue && item.SaleDate > DateFilter.DateTo.Value))
            {
                return false;
            }

            // && binds tighter than ||, so each line is a pair of a type switch and its type.
            if (DisplayInvoice && item.Type == DocumentType.Invoice ||
                DisplayProforma && item.Type == DocumentType.Proforma ||
                DisplayQuote && item.Type == DocumentType.Quotation ||
                DisplayCreditInvoice && item.Type == DocumentType.CreditInvoice ||
                DisplayReceipt && item.Type == DocumentType.Receipt)
            {
                // For example, with only Unpaid ticked, paid documents are dropped; with both
                // ticked, or neither, all are kept.
                return (DisplayUnpaid && !item.Paid) || (DisplayPaid && item.Paid) || (!DisplayPaid && !DisplayUnpaid);
            }

            // A document whose type switch is off, or whose type is none of the five, is hidden.
            return false;
        }
    }
}
