/*
 * Backs the reports screen. It builds the list of reports the user may run and holds the filter
 * choices: dates, contractor, product, category, salesperson, threshold, grouping and display
 * flags. Picking a report hands this object to the report's LoadReport, clears the salesperson,
 * switches the contractor list between customers and suppliers, and sets which filter controls
 * show. DisplayReport hooks the report's Progress and ReportLoaded callbacks to this object and
 * starts generation. ReportLoaded stores the finished FlowDocument, which PrintCommand needs
 * before it can run. Grouping and the accounting method are read from and written to the shared
 * settings object.
 */
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Print;
using DrabeNia.Print.ViewModel;
using DrabeNia.Properties;
using DrabeNia.Reports;
using DrabeNia.Services;
using DrabeNia.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace DrabeNia.Modules.Reports.ViewModel
{
    /// <summary>
    /// Implements IReportsFilter, so the same instance the view binds to is the one each report
    /// receives in LoadReport.
    /// </summary>
    public class ReportModuleViewModel : BaseViewModel, IReportsFilter
    {
        private readonly IDialogService dialogService;
        private readonly IRepository repository;
        private readonly IViewModelLocator locator;
        /// <summary>
        /// Not readonly and kept for writes: SelectedGroupBy, ClearGrouping and
        /// CashAccountingMethod store their values in its ReportSettings rather than in fields
        /// here.
        /// </summary>
        private ISettings _settings;
        private readonly ISession session;
        private readonly ICrackedService crackedService;

        public string Name { get; set; } = Resources.Reports;

        public ReportModuleViewModel(IRepository repository, 
            IViewModelLocator locator, 
            IDialogService dialogService, 
            ISettings settings, 
            ICrackedService crackedService, 
            ISession session,
            InputKeysViewModel inputKeysViewModel)
        {
            this.repository = repository;
            this.locator = locator;
            this.dialogService = dialogService;
            _settings = settings;
            this.crackedService = crackedService;
            this.session = session;
            Keys = inputKeysViewModel;

            // A stored 0 means no grouping, and the selection stays null, so GroupBy returns
            // NoGropuing. Any other value is matched by casting each item's GroupBy to int. A
            // number that matches neither item leaves FirstOrDefault returning null. Setting the
            // property writes the same number back to settings.
            if (settings.ReportSettings.GroupByReport != 0)
            {
                SelectedGroupBy = GroupByItems.Where(s => (int)s.GroupBy == settings.ReportSettings.GroupByReport).FirstOrDefault();
            }
            // DateFrom and DateTo below only pass through to this object, so it must exist before
            // the view reads them.
            DateFilter = new DateFilter(settings);
        }

        public DateFilter DateFilter { get; set; }
        public InputKeysViewModel Keys { get; set; }

        private List<ReportBase> reports;
        /// <summary>
        /// Built once on first read and then cached, so the purchase reports depend on the login
        /// state at that moment. Later changes to the session have no effect on this instance.
        /// Reports appear in the order they are added.
        /// </summary>
        public List<ReportBase> Reports
        {
            get
            {
                if (reports == null)
                {
                    reports = new List<ReportBase>
                    {
                        locator.Get<DailyReport>(),
                        locator.Get<MonthlyReport>(),
                        locator.Get<SalesReport>(),
                        locator.Get<SalesByInvoiceNumberReport>(),
                        locator.Get<SalesByInvoiceItemsReport>(),
                        locator.Get<SalesByCategoryReport>(),
                        locator.Get<SalesByCustomersReport>(),
                        locator.Get<SalesBySalesmanReport>(),
                        locator.Get<SalesBySalesmanItemsReport>(),
                        locator.Get<SalesProfitReport>(),
                        locator.Get<SalesReturnReport>(),
                        locator.Get<SalesPaymentsReport>(),
                        locator.Get<OverdueReport>(),
                        locator.Get<InventoryReport>()
                    };

                    // The check stops early, so CurrentUser is never read when login is off.
                    // Example: with UseLogin false the list has 20 reports. With UseLogin true and
                    // a user who is neither administrator nor allowed purchases, only the first 14
                    // appear.
                    if (!this._settings.GlobalSettings.UseLogin ||
                       session.CurrentUser.IsAdministrator ||
                       session.CurrentUser.HasAccessToPurchases)
                    {
                        reports.Add(locator.Get<PurchaseReport>());
                        reports.Add(locator.Get<PurchaseDailyReport>());
                        reports.Add(locator.Get<PurchaseMonthlyReport>());
                        reports.Add(locator.Get<PurchasePaymentsReport>());
                        reports.Add(locator.Get<PurchaseOverdueReport>());
                        reports.Add(locator.Get<ProfitLossReprot>());
                    }
                }

                return reports;
            }
        }

        private ReportBase selectedReport;
        public ReportBase SelectedReport
        {
            get => selectedReport;
            set
            {
                selectedReport = value;

                // Each selection passes this view model to the report as its filter, before the
                // salesperson and contractor state below are reset.
                selectedReport.LoadReport(this);

                // Cleared on every selection, even when the same kind of report is picked again.
                Salesperson = null;

                // These six reports use suppliers as contractors; InventoryReport is counted among
                // them.
                if (selectedReport is InventoryReport ||
                   selectedReport is PurchaseDailyReport ||
                   selectedReport is PurchaseMonthlyReport ||
                   selectedReport is PurchaseReport ||
                   selectedReport is PurchasePaymentsReport ||
                   selectedReport is PurchaseOverdueReport)
                {
                    // The chosen Contractor is cleared when the list switches from customers to
                    // suppliers, and kept when moving between two supplier reports.
                    if (ContractorName != Resources.Supplier)
                    {
                        this.contractor = null;
                        OnPropertyChanged(nameof(Contractor));
                    }
                    ContractorName = Resources.Supplier;
                    // Rebuilt from the repository on every supplier-report selection, even when
                    // suppliers are already listed. Customers then holds suppliers despite its
                    // name.
                    this.Customers = this.repository.CustomerRepository.Collection.Where(s => s.IsSupplier).ToObservableCollection();
                }
                else if (ContractorName == Resources.Supplier)
                {
                    ContractorName = Resources.Customer;
                    this.contractor = null;
                    OnPropertyChanged(nameof(Contractor));
                    this.Customers = this.repository.CustomerRepository.Collection.Where(s => s.IsCustomer).ToObservableCollection();
                }

                // The salesperson and paid controls always show or hide together, for the same
                // five reports.
                if (selectedReport is SalesBySalesmanReport ||
                    selectedReport is SalesBySalesmanItemsReport ||
                    selectedReport is SalesByCategoryReport ||
                    selectedReport is SalesReturnReport ||
                    selectedReport is SalesByInvoiceItemsReport)
                {
                    SalesPersonVisibility = true;
                    DisplayPaidVisibility = true;
                }
                else
                {
                    SalesPersonVisibility = false;
                    DisplayPaidVisibility = false;
                }

                //Show products comboBox
                if (selectedReport is SalesByInvoiceItemsReport ||
                    selectedReport is SalesProfitReport ||
                    selectedReport is SalesReport ||
                    selectedReport is SalesReturnReport ||
                    selectedReport is PurchaseReport
                    )
                {
                    ProductsVisibility = true;
                } 
                else
                {
                    ProductsVisibility = false;
                }

                if (selectedReport is SalesByCategoryReport)
                {
                    CategoriesVisibility = true;
                }
                else
                {
                    CategoriesVisibility = false;
                }

                // These values are computed from selectedReport and have no setters, so they must
                // be raised here for the view to read them again.
                OnPropertyChanged(nameof(DetailReportVisible));
                OnPropertyChanged(nameof(ShowStockLowLevelVisibility));
                OnPropertyChanged(nameof(ShowThresholds));
                OnPropertyChanged(nameof(SelectedReport));
            }
        }

        /// <summary>
        /// Starts with customers only, matching the initial ContractorName of Customer.
        /// SelectedReport replaces it when switching to or from supplier reports.
        /// </summary>
        private ObservableCollection<CustomerModel> customers;
        public ObservableCollection<CustomerModel> Customers
        {
            get
            {
                if (customers == null)
                {
                    customers = 
                        repository.CustomerRepository.Collection.Where(s => s.IsCustomer)
                        .ToObservableCollection();
                }
                return customers;
            }
            set
            {
                customers = value;
                OnPropertyChanged(nameof(Customers));
            }
        }

        /// <summary>
        /// Written directly by SelectedReport and ClearCustomer so they can set null past the
        /// property's guard. Those callers raise the change notification themselves.
        /// </summary>
        private CustomerModel contractor;
        public CustomerModel Contractor
        {
            get => contractor;
            // Null is ignored, so a combo box clearing its selection cannot wipe the filter; only
            // ClearCustomer or a switch of the contractor list clears it.
            set
            {
                if (value != null)
                {
                    this.contractor = value;
                }
            }
        }

        private List<ProductModel> products;
        public List<ProductModel> Products
        {
            get
            {
                if (products == null)
                {
                    // Only products and services are offered, sorted by name; other product types are
                    // left out of this filter.
                    products = this.repository.ProductRepository.Collection.Where(x => x.Type == ProductType.Product || x.Type == ProductType.Service).OrderBy(x => x.Name).ToList();
                }
                return products;
            }
        }

        /// <summary>
        /// Same guard as Contractor: null from the view is ignored, and only ClearProduct resets
        /// it. Changing the report keeps the chosen product.
        /// </summary>
        private ProductModel product;
        public ProductModel Product
        {
            get => this.product;
            set
            {
                if (value != null)
                {
                    this.product = value;
                }
            }
        }

        private bool productsVisibility;
        public bool ProductsVisibility
        {
            get => productsVisibility;
            set
            {
                productsVisibility = value;
                OnPropertyChanged(nameof(ProductsVisibility));
            }
        }
        /// <summary>
        /// Ignores null like Product. Only ClearCategory clears it, and a report change keeps it.
        /// </summary>
        private CategoryModel category;
        public CategoryModel Category
        {
            get => category;
            set
            {
                if (value != null)
                {
                    this.category = value;
                }
            }
        }

        /// <summary>
        /// Cached on first read: all categories, sorted by name, with no filtering.
        /// </summary>
        private List<CategoryModel> categories;
        public List<CategoryModel> Categories
        {
            get
            {
                if (categories == null)
                {
                    categories = this.repository.CategoryRepository.Collection.OrderBy(s => s.Name).ToList();
                }

                return categories;
            }
        }

        private bool categoriesVisibility;
        public bool CategoriesVisibility
        {
            get => categoriesVisibility;
            set
            {
                categoriesVisibility = value;
                OnPropertyChanged(nameof(CategoriesVisibility));
            }
        }

        private List<SalesmanModel> salesmen;
        public List<SalesmanModel> Salesmen
        {
            get
            {
                if (salesmen == null)
                {
                    // Only active salesmen, sorted by name. The list is cached, so it reflects the
                    // repository as it was on first read.
                    salesmen = this.repository.SalesmanRepository.Collection.Where(s => s.IsActive).OrderBy(s => s.Name).ToList();
                }
                return salesmen;
            }
        }

        /// <summary>
        /// Unlike Contractor, Product and Category, this setter accepts null, so SelectedReport and
        /// ClearSalesman clear it through the property.
        /// </summary>
        private SalesmanModel salesperson;
        public SalesmanModel Salesperson
        {
            get => salesperson;
            set
            {
                salesperson = value;
                OnPropertyChanged(nameof(Salesperson));
            }
        }
        private Threshold selectedThreshold;

        public Threshold SelectedThreshold
        {
            get { return selectedThreshold; }
            set { selectedThreshold = value; OnPropertyChanged(nameof(SelectedThreshold)); }
        }

        private List<Threshold> thresholds;

        public List<Threshold> Thresholds
        {
            get
            {
                // Four fixed choices. Each number is held in Name.
                if (thresholds == null)
                    thresholds = new List<Threshold> { new Threshold { Name = 30 }, new Threshold { Name = 45 }, new Threshold { Name = 60 }, new Threshold { Name = 90 } };
                return thresholds;
            }
        }




        private bool salesPersonVisibility;
        public bool SalesPersonVisibility
        {
            get => salesPersonVisibility;
            set
            {
                salesPersonVisibility = value;
                OnPropertyChanged(nameof(SalesPersonVisibility));
            }
        }

        private bool displayPaidVisibility;
        public bool DisplayPaidVisibility
        {
            get => displayPaidVisibility;
            set
            {
                displayPaidVisibility = value;
                OnPropertyChanged(nameof(DisplayPaidVisibility));
            }
        }

        private FlowDocument currentDocument;
        public FlowDocument CurrentDocument
        {
            get => currentDocument;
            set
            {
                currentDocument = value;
                OnPropertyChanged(nameof(CurrentDocument));
            }
        }

        /// <summary>
        /// Pass-throughs to DateFilter with no change notification of their own.
        /// </summary>
        public DateTime? DateFrom
        {
            get => DateFilter.DateFrom;
            set => DateFilter.DateFrom = value;
        }

        public DateTime? DateTo
        {
            get => DateFilter.DateTo;
            set => DateFilter.DateTo = value;
        }

        private int progress;
        public int Progress
        {
            get => progress;
            set
            {
                progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        /// <summary>
        /// SelectedReport compares this string against Resources.Supplier to decide whether the
        /// contractor list must switch, so it acts as state as well as a label.
        /// </summary>
        private string contractorName = Resources.Customer;
        public string ContractorName
        {
            get => contractorName;
            set
            {
                contractorName = value;
                OnPropertyChanged(nameof(ContractorName));
            }
        }

        private bool showStockLowLevel;
        /// <summary>
        /// True only for InventoryReport. SelectedReport raises it on each selection.
        /// </summary>
        public bool ShowStockLowLevelVisibility => selectedReport is InventoryReport;
        public bool ShowStockLowLevel
        {
            get => showStockLowLevel;
            set => showStockLowLevel = value;
        }

        private bool doNotShowZeroQuantity;
        public bool DoNotShowZeroQuantity
        {
            get => doNotShowZeroQuantity;
            set => doNotShowZeroQuantity = value;
        }

        private bool displayProducts;
        public bool DisplayProducts
        {
            get => displayProducts;
            set
            {
                displayProducts = value;
                OnPropertyChanged(nameof(DisplayProducts));
            }
        }

        /// <summary>
        /// Both the report's DisplayProductOrService and the user's flag must be true. Example:
        /// report flag true and DisplayProducts false gives false. Both read selectedReport, so
        /// they need a report to be chosen.
        /// </summary>
        public bool ShowProducts => selectedReport.DisplayProductOrService && DisplayProducts;
        public bool ShowServices => selectedReport.DisplayProductOrService && DisplayServices;

        private bool detailReport;
        public bool DetailReportVisible
        {
            get
            {
                // With no report chosen the detail option is hidden.
                if (selectedReport == null || !selectedReport.DetailReportVisible)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Setting true calls DetailReport on the current report and false calls SimpleReport, so a
        /// report must be selected. The stored flag is not reset when the report changes.
        /// </summary>
        public bool DetailReport
        {
            get => detailReport;
            set
            {
                detailReport = value;
                if (value)
                {
                    selectedReport.DetailReport();
                }
                else
                {
                    selectedReport.SimpleReport();
                }
            }
        }

        private bool displayServices;
        public bool DisplayServices
        {
            get => displayServices;
            set
            {
                displayServices = value;
                OnPropertyChanged(nameof(DisplayServices));
            }
        }

        /// <summary>
        /// A null selection maps to NoGropuing, which matches the 0 that ClearGrouping writes to
        /// settings.
        /// </summary>
        public GroupByReport GroupBy
        {
            get
            {
                if (SelectedGroupBy == null)
                    return GroupByReport.NoGropuing;
                return SelectedGroupBy.GroupBy;
            }
        }

        private List<GroupByItem> groupByItems;
        public List<GroupByItem> GroupByItems
        {
            get
            {
                if (groupByItems == null)
                {
                    // Only Month and Quarter are offered. The constructor finds the saved choice
                    // by comparing the int values of these entries.
                    groupByItems = new List<GroupByItem>
                    {
                        new GroupByItem
                        {
                            GroupBy = GroupByReport.Month, Name = Resources.Month,
                        },
                         new GroupByItem
                        {
                            GroupBy = GroupByReport.Quarter,
                            Name = Resources.Quarter
                        }
                    };
                }
                return groupByItems;
            }
        }

        private GroupByItem selectedGroupBy;
        public GroupByItem SelectedGroupBy
        {
            get => selectedGroupBy;
            // A null value clears the field but leaves settings alone; only ClearGrouping writes
            // 0. Example: choosing Quarter stores (int)GroupByReport.Quarter in
            // ReportSettings.GroupByReport. No change notification is raised here.
            set
            {
                selectedGroupBy = value;
                if (value != null)
                {
                    selectedGroupBy = value;
                    _settings.ReportSettings.GroupByReport = (int)value.GroupBy;
                }
            }
        }

        private bool progressVisibility;
        public bool ProgressVisibility
        {
            get => progressVisibility;
            set
            {
                progressVisibility = value;
                OnPropertyChanged(nameof(ProgressVisibility));
            }
        }

        /// <summary>
        /// Kept only in settings, so the value outlives this view model whenever the settings
        /// object does.
        /// </summary>
        public bool CashAccountingMethod
        {
            get => _settings.ReportSettings.CashAccountingMethod;
            set => _settings.ReportSettings.CashAccountingMethod = value;
        }

        /// <summary>
        /// True only when the option is on and the selected report supports an accounting method.
        /// </summary>
        public bool ShowCashAccountingMethod => CashAccountingMethod && selectedReport.DisplayAccountingMethod;
        public bool ShowThresholds
        {
            get
            {
                // Hidden when no report is chosen or the report does not use thresholds.
                if (selectedReport == null || !selectedReport.DisplayThresholds)
                {
                    return false;
                }
                return true;
            }
        }

        private bool showInactiveProducts;
        public bool ShowInactiveProducts
        {
            get => showInactiveProducts;
            set => showInactiveProducts = value;

        }

        #region Commands
        ICommand clearCategory;
        public ICommand ClearCategory
        {
            get
            {
                // Each command is created on first read and cached. This one writes the field
                // directly, because the Category setter would ignore null.
                return clearCategory ?? (clearCategory = new RelayCommand(param =>
                 {
                     this.category = null;
                     OnPropertyChanged(nameof(Category));
                 }));
            }
        }

        ICommand clearCustomer;
        public ICommand ClearCustomer
        {
            get
            {
                // Writes the field past the Contractor setter's null guard and then raises the
                // change itself.
                return clearCustomer ?? (clearCustomer = new RelayCommand(param =>
                {
                    this.contractor = null;
                    OnPropertyChanged(nameof(Contractor));
                }));
            }
        }

        ICommand clearProduct;
        public ICommand ClearProduct
        {
            get
            {
                // Same pattern as ClearCategory, because the Product setter ignores null.
                return clearProduct ?? (clearProduct = new RelayCommand(param =>
                {
                    this.product = null;
                    OnPropertyChanged(nameof(Product));
                }));
            }
        }

        ICommand clearGrouping;
        public ICommand ClearGrouping
        {
            get
            {
                return clearGrouping ?? (clearGrouping = new RelayCommand(param =>
                {
                    // Bypasses the setter, which would leave settings unchanged for null, and
                    // stores 0. The constructor reads that 0 as no saved grouping.
                    this.selectedGroupBy = null;
                    this._settings.ReportSettings.GroupByReport = 0;
                    OnPropertyChanged(nameof(SelectedGroupBy));
                }));
            }
        }

        ICommand clearSalesman;
        public ICommand ClearSalesman
        {
            get
            {
                return clearSalesman ?? (clearSalesman = new RelayCommand(param =>
                {
                    // The property setter accepts null and raises the change, so no direct field
                    // write is needed.
                    this.Salesperson = null;
                }));
            }
        }

        ICommand clearThreshold;
        public ICommand ClearThreshold
        {
            get
            {
                return clearThreshold ?? (clearThreshold = new RelayCommand(param =>
                {
                    // Cleared through the property, which accepts null and notifies the view.
                    this.SelectedThreshold = null;
                }));
            }
        }

        ICommand cancelRepor;
        public ICommand CancelReport
        {
            get { return cancelRepor ?? (cancelRepor = new RelayCommand(param => { }, null)); }
        }

        ICommand displayReport;
        public ICommand DisplayReport
        {
            get
            {
                return displayReport ?? (displayReport = new RelayCommand(param =>
                {
                    crackedService.IsCracked();

                    // Removing the handlers before adding them keeps a single subscription on this
                    // report. Without it, each run of the same report would attach ProgressStep
                    // and ReportLoaded once more and call them repeatedly.
                    if (selectedReport.Progress != null)
                        selectedReport.Progress -= ProgressStep;
                    if (selectedReport.ReportLoaded != null)
                        selectedReport.ReportLoaded -= ReportLoaded;

                    // The progress bar shows before generation starts and is hidden again in
                    // ReportLoaded. The command is enabled only while a report is selected.
                    ProgressVisibility = true;
                    selectedReport.Progress += ProgressStep;
                    selectedReport.ReportLoaded += ReportLoaded;
                    selectedReport.GenerateReport();
                }, param => SelectedReport != null));
            }
        }

        public void ProgressStep(int step)
        {
            // Invoke runs the update on the UI thread and blocks the caller until it completes, so
            // the report may send progress from a background thread.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Progress = step;
            }));
        }

        /// <summary>
        /// Storing the document makes PrintCommand runnable, because it needs CurrentDocument to be
        /// set. The progress bar is reset so the next run starts from 0.
        /// </summary>
        public void ReportLoaded(FlowDocument document)
        {
            CurrentDocument = document;
            ProgressVisibility = false;
            Progress = 0;
        }

        ICommand printCommand;
        public ICommand PrintCommand
        {
            get
            {
                if (printCommand == null)
                {
                    printCommand = new RelayCommand(param =>
                    {
                        // The print document wraps the selected report and the settings. The
                        // locator builds the dialog's view model with that document passed under
                        // the name "printDocument". The command is enabled only once a report is
                        // selected and a document has been generated.
                        UiServices.WaitCursor();

                        IPrintDocument document = new PrintReport(selectedReport, this._settings);
                        PrintDialogViewModel viewModel = locator.Get<PrintDialogViewModel>("printDocument", document);
                        dialogService.ShowDialog(viewModel, ResizeMode.NoResize);
                    }, param => SelectedReport != null && CurrentDocument != null);
                }
                return printCommand;
            }
        }

        /// <summary>
        /// ToString returns Name, so a list without a display template shows the localized label.
        /// </summary>
        public class GroupByItem
        {
            public GroupByReport GroupBy { get; set; }
            public string Name { get; set; }

            public override string ToString()
            {
                return this.Name;
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds one threshold choice; the number itself is kept in Name.
    /// </summary>
    public class Threshold
    {
        public int Name { get; set; }
    }
}
