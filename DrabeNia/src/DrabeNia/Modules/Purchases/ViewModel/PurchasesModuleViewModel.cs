/*
 * Keeps the purchase list shown in the purchases module and the commands that act on it. Every
 * change of search text, dates or period reruns LoadData, which maps all purchases from the
 * repository on a worker thread, filters them, replaces Purchases and then recomputes TotalAmount
 * and TotalDue. The add, edit and copy commands check the issue permission, prepare a
 * PurchaseViewModel and open it through ShowPurchase, which reloads the list on save. Delete
 * checks its own permission, asks for confirmation and removes the purchase with its dependent
 * rows. SelectedPurchase must be set before the edit, copy, delete and print commands can run.
 */
using AutoMapper;
using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Purchases.Model;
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

namespace DrabeNia.Modules.Purchases.ViewModel
{
    /// <summary>
    /// The purchase invoices list: filtered by text and purchase date, with totals, and the
    /// commands that add, edit, copy, delete and print purchases.
    /// </summary>
    public class PurchasesModuleViewModel : BaseDialogViewModel
    {
        private readonly IViewModelLocator _locator;
        private readonly IDialogService _dialogService;
        private readonly IMessageService _messageService;
        private readonly IRepository _repository;
        private readonly IMapper _mapper;
        private readonly ISettings _settings;
        private readonly IColumnsSettings _columnsSettings;
        private readonly IProductCollection _productsCollection;
        private readonly ISession _session;
        private ObservableCollection<PurchaseDisplayModel> purchases;
        private string searchText;
        private DateTime? dateFrom;
        private DateTime? dateTo;
        private int period;
        private decimal totalAmount;
        private decimal totalDue;
        private ICommand newPurchaseCommand;
        private ICommand editPurchaseCommand;
        private ICommand createSimilarCommand;
        private ICommand deletePurchaseCommand;
        private ICommand columnsVisibleCommand;
        private ICommand printCommand;

        public string Name { get; set; } = Resources.Purchases;

        public PurchasesModuleViewModel(IViewModelLocator locator, IDialogService dialogService, IMessageService messageService, IRepository repository,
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

            // LoadData returns at its first await, so Purchases is still null when the constructor
            // ends and is filled when the worker finishes.
            LoadData();
        }

        /// <summary>
        /// Ninject sets injected properties after the constructor has run, so Keys cannot be used
        /// inside it.
        /// </summary>
        [Inject]
        public InputKeysViewModel Keys { get; set; }

        public override string DialogTitle
        {
            get => Resources.Purchases;
            set { }
        }

        public ObservableCollection<PurchaseDisplayModel> Purchases
        {
            get { return purchases; }
            set
            {
                purchases = value;
                OnPropertyChanged(nameof(Purchases));
            }
        }

        /// <summary>
        /// Has no change notice; the commands that need it are checked again through command
        /// requery.
        /// </summary>
        public PurchaseDisplayModel SelectedPurchase { get; set; }

        /// <summary>
        /// Matches the number, the supplier's name or the reference number; typing waits 800 ms
        /// before the list is filtered.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged(nameof(SearchText));
                // Filter reads SearchText after the wait, so a load that started on an earlier
                // keystroke still filters with the latest text.
                LoadData(800);
            }
        }

        public DateTime? DateFrom
        {
            get { return dateFrom; }
            set
            {
                // Changing one bound reloads at once; only the search text waits.
                dateFrom = value;
                OnPropertyChanged(nameof(DateFrom));
                LoadData();
            }
        }

        public DateTime? DateTo
        {
            get { return dateTo; }
            set
            {
                dateTo = value;
                OnPropertyChanged(nameof(DateTo));
                LoadData();
            }
        }

        /// <summary>
        /// The index in this list is the Period value: 0 All, 1 this month, 2 last month, 3 this
        /// year, 4 last year.
        /// </summary>
        public List<string> Periods => new List<string> { Resources.All, Resources.ThisMonth, Resources.LastMonth, Resources.ThisYear, Resources.LastYear };

        /// <summary>
        /// Sets both dates to the chosen period of Periods; All clears them.
        /// </summary>
        public int Period
        {
            get { return period; }
            set
            {
                period = value;
                var today = DateTime.Today;
                var month = new DateTime(today.Year, today.Month, 1);
                var year = new DateTime(today.Year, 1, 1);
                // The fields are set directly so that the two date setters do not each start a
                // load; one LoadData below covers both.
                switch (period)
                {
                    // For a day in March, month is 1 March and AddMonths(1).AddDays(-1) gives 31
                    // March; case 2 gives 1 February to the last day of February.
                    case 1: dateFrom = month; dateTo = month.AddMonths(1).AddDays(-1); break;
                    case 2: dateFrom = month.AddMonths(-1); dateTo = month.AddDays(-1); break;
                    case 3: dateFrom = year; dateTo = year.AddYears(1).AddDays(-1); break;
                    case 4: dateFrom = year.AddYears(-1); dateTo = year.AddDays(-1); break;
                    // 0 and any value outside 1 to 4 remove both bounds.
                    default: dateFrom = null; dateTo = null; break;
                }
                OnPropertyChanged(nameof(DateFrom));
                OnPropertyChanged(nameof(DateTo));
                LoadData();
            }
        }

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

        public ICommand NewPurchaseCommand
        {
            get
            {
                return newPurchaseCommand ?? (newPurchaseCommand = new RelayCommand(param =>
                {
                    if (!CanIssuePurchase()) return;

                    var purchaseViewModel = _locator.Get<PurchaseViewModel>();
                    purchaseViewModel.CreateNewPurchase();
                    // param is the owner of the dialog window, handed on unchanged to ShowDialog.
                    ShowPurchase(purchaseViewModel, param);
                }));
            }
        }

        public ICommand EditPurchaseCommand
        {
            get
            {
                return editPurchaseCommand ?? (editPurchaseCommand = new RelayCommand(param =>
                {
                    if (!CanIssuePurchase()) return;

                    var purchaseViewModel = _locator.Get<PurchaseViewModel>();
                    // Single throws if no stored purchase has the selected Id.
                    purchaseViewModel.EditPurchase(_repository.PurchaseRepository.Collection.Single(s => s.Id == SelectedPurchase.Id));
                    ShowPurchase(purchaseViewModel, param);
                }, param => SelectedPurchase != null));
            }
        }

        public ICommand CreateSimilarCommand
        {
            get
            {
                return createSimilarCommand ?? (createSimilarCommand = new RelayCommand(param =>
                {
                    if (!CanIssuePurchase()) return;

                    var purchaseViewModel = _locator.Get<PurchaseViewModel>();
                    purchaseViewModel.CreateSimilar(_repository.PurchaseRepository.Collection.Single(s => s.Id == SelectedPurchase.Id));
                    ShowPurchase(purchaseViewModel, param);
                }, param => SelectedPurchase != null));
            }
        }

        public ICommand DeletePurchaseCommand
        {
            get
            {
                return deletePurchaseCommand ?? (deletePurchaseCommand = new RelayCommand(param =>
                {
                    // Deleting has its own permission, apart from the one CanIssuePurchase checks.
                    if (_settings.GlobalSettings.UseLogin && !_session.CurrentUser.IsAdministrator && !_session.CurrentUser.CanDeletePurchaseInvoice)
                    {
                        _messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                        return;
                    }

                    if (!_messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_delete_this_Invoice))
                    {
                        return;
                    }

                    // A purchase with payments needs a second confirmation.
                    if (_repository.PurchasePaymentRepository.Collection.Any(s => s.PurchaseId == SelectedPurchase.Id) &&
                        !_messageService.ShowQuestionMessage(MessageResources.This_Invoice_has_Payments_Delete_it_anyway_with_payments))
                    {
                        return;
                    }

                    DeletePurchase(SelectedPurchase);
                }, param => SelectedPurchase != null));
            }
        }

        public ICommand ColumnsVisibleCommand
        {
            get
            {
                return columnsVisibleCommand ?? (columnsVisibleCommand = new RelayCommand(param =>
                {
                    ColumnsSettingsViewModel dialog = _locator.Get<ColumnsSettingsViewModel>();
                    dialog.Columns = _columnsSettings.Purchases.ToList();
                    // Column settings are saved only when the dialog returns true.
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
                    UiServices.WaitCursor();

                    // The selected row is mapped to the print model and handed to the locator
                    // under the name "document"; the document it returns goes to the print dialog
                    // under "printDocument".
                    IPrintDocument printDocument = _locator.Get<IPrintDocument>("document", _mapper.Map<PrintPurchaseDocumentModel>(SelectedPurchase));
                    PrintDialogViewModel dialog = _locator.Get<PrintDialogViewModel>("printDocument", printDocument);

                    _dialogService.ShowDialog(dialog, ResizeMode.NoResize);
                }, param => SelectedPurchase != null));
            }
        }

        /// <summary>
        /// Removes the purchase with its lines, payments and addresses; with stock control on, the
        /// stock its lines added is taken back.
        /// </summary>
        public void DeletePurchase(PurchaseDisplayModel purchase)
        {
            // Taken once as a list, so the stock pass and the line deletes below work on the same
            // lines.
            var details = _repository.PurchaseDetailRepository.Collection.Where(s => s.PurchaseId == purchase.Id).ToList();

            if (_settings.Configuration.UseStockControl)
            {
                foreach (var item in details)
                {
                    var product = _productsCollection.Products.FirstOrDefault(s => s.Id == item.ProductId);
                    // Only stock-controlled products of the Product type change: a line of 5 on a
                    // stock of 12 leaves 7. Lines whose product is not in the collection are
                    // skipped.
                    if (product != null && product.TypeId == (int)ProductType.Product && product.StockControl == true)
                    {
                        product.Stock -= item.Quantity;
                        _repository.ProductRepository.Update(product.Product);
                    }
                }
                _repository.ProductRepository.SaveChanges();
            }

            // Lines, payments and addresses are marked before the purchase itself, and the saves
            // below keep that order, with the purchase saved last.
            details.ForEach(_repository.PurchaseDetailRepository.Delete);
            _repository.PurchasePaymentRepository.Collection.Where(s => s.PurchaseId == purchase.Id).ToList().ForEach(_repository.PurchasePaymentRepository.Delete);
            // Only own and delivery addresses linked to this purchase's Id are removed.
            _repository.AddressRepository.Collection
                .Where(s => s.DocumentId == purchase.Id && (s.TypeId == (int)AddressType.Own || s.TypeId == (int)AddressType.PurchaseDelivery))
                .ToList().ForEach(_repository.AddressRepository.Delete);
            _repository.PurchaseRepository.Delete(_repository.PurchaseRepository.Collection.Single(s => s.Id == purchase.Id));

            _repository.PurchaseDetailRepository.SaveChanges();
            _repository.PurchasePaymentRepository.SaveChanges();
            _repository.AddressRepository.SaveChanges();
            _repository.PurchaseRepository.SaveChanges();

            // The row is removed from the shown list instead of reloading, and the totals are
            // summed again from what remains.
            Purchases.Remove(purchase);
            CalculateSummary();
        }

        /// <summary>
        /// A saved purchase reloads the list; a cancelled one undoes the stock its lines changed.
        /// </summary>
        private void ShowPurchase(PurchaseViewModel purchaseViewModel, object owner)
        {
            // The window size comes from the saved user settings.
            var result = _dialogService.ShowDialog(purchaseViewModel, owner, Properties.Settings.Default.PurchaseDetailsWindow_Height,
                Properties.Settings.Default.PurchaseDetailsWindow_Width, ResizeMode.CanResizeWithGrip);

            // Only true counts as saved; false or null refreshes stock from the repository when
            // stock control is on.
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
        /// With login on, a user who is not an administrator needs the purchase invoice permission.
        /// </summary>
        private bool CanIssuePurchase()
        {
            if (_settings.GlobalSettings.UseLogin && !_session.CurrentUser.IsAdministrator && !_session.CurrentUser.CanIssuePurchaseInvoice)
            {
                _messageService.ShowStopMessage(MessageResources.You_dont_have_permissions_to_perform_this_action);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Filters on a worker thread, newest purchase first; overlapping loads are not cancelled,
        /// so the last to finish sets the list.
        /// </summary>
        private async void LoadData(int delay = 0)
        {
            Purchases = await Task.Factory.StartNew(() =>
            {
                // The wait blocks the worker thread rather than the interface; with the default 0
                // it ends at once.
                Task.Delay(delay).Wait();
                // Every stored purchase is mapped first; filtering and sorting then run in memory.
                return _mapper.Map<List<PurchaseDisplayModel>>(_repository.PurchaseRepository.Collection)
                    .Where(Filter)
                    .OrderByDescending(s => s.PurchaseDate)
                    .ToObservableCollection();
            });

            // Started from the interface thread, the await resumes there, so the list and totals
            // are set on that thread.
            CalculateSummary();
        }

        private void CalculateSummary()
        {
            // Both totals cover only the rows that passed the filter.
            TotalAmount = Purchases.Sum(s => s.Total);
            TotalDue = Purchases.Sum(s => s.Balance);
        }

        /// <summary>
        /// Both date bounds are inclusive.
        /// </summary>
        private bool Filter(PurchaseDisplayModel item)
        {
            // A case-insensitive substring test on three fields, where a null field never matches;
            // "ab" matches the number "AB-12".
            if (!string.IsNullOrEmpty(SearchText) &&
                !new[] { item.Number, item.SupplierName, item.ReferenceNumber }.Any(s => s != null && s.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                return false;
            }

            return (!DateFrom.HasValue || item.PurchaseDate >= DateFrom.Value) && (!DateTo.HasValue || item.PurchaseDate <= DateTo.Value);
        }
    }
}
