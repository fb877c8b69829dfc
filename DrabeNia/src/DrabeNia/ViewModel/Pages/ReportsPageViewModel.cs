/*
 * Holds the filter state and commands for a page that builds and prints reports. The report list
 * is resolved lazily from the locator. Choosing a report reshapes the filters: it switches between
 * customers and suppliers, shows or hides the salesperson, paid and stock options, and reloads the
 * sort choices. DisplayReport subscribes this view model to the chosen report's progress and
 * completion callbacks, then passes itself as the filter to GenerateReport. ReportLoaded receives
 * the finished FlowDocument, and PrintCommand becomes available once both a report and a document
 * exist.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Properties;
using DrabeNia.Reports;
using DrabeNia.Domain.Entities;
using DrabeNia.Print;
using DrabeNia.Print.ViewModel;

#endregion

namespace DrabeNia.ViewModel.Pages
{
    /// <summary>
    /// Acts as the IReportsFilter handed to each report, so every public filter property here is
    /// what a report can read while generating.
    /// </summary>
    public class ReportsPageViewModel : BaseViewModel, IReportsFilter
    {
        #region Fields

        private readonly IRepository repository;

        /// <summary>
        /// Label for the contractor picker; it starts in customer mode and changes to the supplier
        /// label only while an InventoryReport is selected.
        /// </summary>
        private string contractorName = Resources.Customer;

        /// <summary>
        /// Starts as true, so the detail ordering list is the default until the user switches to
        /// the simple layout.
        /// </summary>
        private bool detailReport = true;

        private readonly IViewModelLocator locator;
        private readonly IDialogService dialogService;

        /// <summary>
        /// Built on first read of Reports and then reused, so each report instance (and its
        /// attached callbacks) lives as long as this view model.
        /// </summary>
        private List<ReportBase> reports;
        private ReportBase selectedReport;

        /// <summary>
        /// The contractor choices, filtered to customers or suppliers depending on the selected
        /// report.
        /// </summary>
        private ObservableCollection<Customer> customers;
        private List<OrderByItem> orderByItems;


        private Customer contractor;

        private List<Salesman> salesmen;
        private Salesman salesperson;

        private bool salesPersonVisibility;
        private bool displayPaidVisibility;

        /// <summary>
        /// The last document delivered through ReportLoaded; PrintCommand stays disabled while it
        /// is null.
        /// </summary>
        private FlowDocument currentDocument;

        /// <summary>
        /// Null means no lower or upper date bound; the clear commands reset these to null.
        /// </summary>
        private DateTime? dateFromFilter;
        private DateTime? dateToFilter;

        /// <summary>
        /// Current progress value pushed by the running report through ProgressStep.
        /// </summary>
        private int progress;

        private bool productFilter;
        private bool showStockLowLevelVisible;
        private bool showStockLowLevel;
        private bool displayProducts;
        private bool simpleReport;
        private bool displayServices;
        private bool displayUnpaid;
        private bool displayPaid;

        private OrderByItem orderByItem;
        private bool groupBy;

        /// <summary>
        /// Command fields are created on first access by their properties and then reused.
        /// </summary>
        private ICommand addContractorCommand;
        private ICommand clearCustomer;
        private ICommand clearSalesman;
        private ICommand clearDateFromFilter;
        private ICommand clearDateToFilter;
        private bool progressVisibility;
        private ICommand displayReport;
        private ICommand printCommand;

        #endregion Fields

        #region Ctor

        /// <summary>
        /// Dependencies are only stored here; repository and locator are first queried when a bound
        /// property or command is read.
        /// </summary>
        public ReportsPageViewModel(IRepository repository,IViewModelLocator locator, IDialogService dialogService)
        {
            this.repository = repository;
            this.locator = locator;
            this.dialogService = dialogService;
        }

        #endregion Ctor

        #region Properties

        #region Reports

        public string Name { get; set; } = Resources.Reports;

        /// <summary>
        /// Resolves twelve report types from the locator once, in the order listed, and returns the
        /// same list afterward.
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
                                  locator.Get<SalesByCustomersReport>(),
                                  locator.Get<SalesBySalesmanReport>(),
                                  locator.Get<SalesBySalesmanItemsReport>(),
                                  locator.Get<SalesProfitReport>(),
                                  locator.Get<InventoryReport>(),
                                  locator.Get<OverdueReport>(),
                                  locator.Get<PaymentsReport>()
                              };
                }

                return reports;
            }
        }

        /// <summary>
        /// Changing the report resets dependent filters; the value must be non-null because
        /// GetOrderByItems is called on it unconditionally.
        /// </summary>
        public ReportBase SelectedReport
        {
            get { return selectedReport; }
            set
            {
                selectedReport = value;

                // Clears the salesperson on every report change, so a salesman chosen for one
                // report never carries over to the next.
                Salesperson = null;

                // InventoryReport switches the picker to suppliers. Any other report restores
                // customers only if supplier mode is active. For example, Inventory then Sales
                // rebuilds the customer list, but Daily then Monthly leaves it untouched.
                // Contractor itself is not cleared either way.
                if (selectedReport is InventoryReport)
                {
                    ContractorName = Resources.Supplier;
                    Customers = new ObservableCollection<Customer>(repository.Customers.Collection.Where(s => s.IsSupplier));
                }
                else if (ContractorName == Resources.Supplier)
                {
                    ContractorName = Resources.Customer;
                    Customers = new ObservableCollection<Customer>(repository.Customers.Collection.Where(s => s.IsCustomer));
                }

                // The product filter applies to only two report types: SalesReport and
                // SalesByInvoiceItemsReport.
                ProductFilter = selectedReport is SalesReport || selectedReport is SalesByInvoiceItemsReport;

                // The low-stock option is shown only for the inventory report; ShowStockLowLevel
                // keeps its value when hidden.
                ShowStockLowLevelVisible = selectedReport is InventoryReport;

                // Salesperson and paid/unpaid options appear together, and only for the two
                // salesman-based reports.
                if (selectedReport is SalesBySalesmanReport || selectedReport is SalesBySalesmanItemsReport)
                {
                    SalesPersonVisibility = true;
                    DisplayPaidVisibility = true;
                }
                else
                {
                    SalesPersonVisibility = false;
                    DisplayPaidVisibility = false;
                }

                // Loads the report's detail sort choices; DetailReport swaps these for the simple
                // set when toggled.
                OrderByItems = selectedReport.GetOrderByItems();

                OnPropertyChanged("SelectedReport");
            }
        }

        #endregion Reports

        #region Customer

        /// <summary>
        /// Defaults to customers on first read if no report has replaced the collection yet.
        /// </summary>
        public ObservableCollection<Customer> Customers
        {
            get
            {
                if (customers == null)
                {
                    customers = new ObservableCollection<Customer>(repository.Customers.Collection.Where(s => s.IsCustomer));
                }

                return customers;
            }
            set
            {
                customers = value;
                OnPropertyChanged("Customers");
            }
        }

        #endregion Customer

        #region OrderBy

        public List<OrderByItem> OrderByItems
        {
            get { return orderByItems; }
            set
            {
                orderByItems = value;
                OnPropertyChanged("OrderByItems");
            }
        }

        #endregion OrderBy

        #region Contractor

        public Customer Contractor
        {
            get { return contractor; }
            set
            {
                contractor = value;
                OnPropertyChanged("Contractor");
            }
        }

        #endregion Contractor

        #region Salesmen

        /// <summary>
        /// Snapshot taken on first read with ToList; salesmen added to the repository later will
        /// not appear in this list.
        /// </summary>
        public List<Salesman> Salesmen
        {
            get { return salesmen ?? (salesmen = repository.Salesmen.Collection.ToList()); }
        }

        /// <summary>
        /// Null means no salesperson filter; both ClearSalesman and a report change set it back to
        /// null.
        /// </summary>
        public Salesman Salesperson
        {
            get { return salesperson; }
            set { salesperson = value; OnPropertyChanged("Salesperson"); }
        }

        #endregion Salesmen

        #region Visibility filters

        public bool SalesPersonVisibility
        {
            get { return salesPersonVisibility; }
            set
            {
                salesPersonVisibility = value;
                OnPropertyChanged("SalesPersonVisibility");
            }
        }

        public bool DisplayPaidVisibility
        {
            get { return displayPaidVisibility; }
            set { displayPaidVisibility = value; OnPropertyChanged("DisplayPaidVisibility"); }
        }

        #endregion Visibility filters

        #region FlowDocument

        public FlowDocument CurrentDocument
        {
            get { return currentDocument; }
            set { currentDocument = value; OnPropertyChanged("CurrentDocument"); }
        }

        #endregion FlowDocument

        #region DateFrom

        /// <summary>
        /// Lower date bound handed to reports through the filter interface.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return dateFromFilter; }
            set { dateFromFilter = value; OnPropertyChanged("DateFrom"); }
        }

        #endregion DateFrom

        #region DateTo

        /// <summary>
        /// Upper date bound, reset to null by ClearDateToFilter.
        /// </summary>
        public DateTime? DateTo
        {
            get { return dateToFilter; }
            set { dateToFilter = value; OnPropertyChanged("DateTo"); }
        }

        #endregion DateTo

        #region Progress

        /// <summary>
        /// Written on the UI thread through ProgressStep and reset to 0 when a report finishes
        /// loading.
        /// </summary>
        public int Progress
        {
            get { return progress; }
            set { progress = value; OnPropertyChanged("Progress"); }
        }

        #endregion Progress

        #region ContractorName

        /// <summary>
        /// Bound label that SelectedReport flips between the customer and supplier resource
        /// strings; it also decides whether the customer list needs rebuilding.
        /// </summary>
        public string ContractorName
        {
            get { return contractorName; }
            set { contractorName = value; OnPropertyChanged("ContractorName"); }
        }

        #endregion ContractorName

        #region ProductFilter

        public bool ProductFilter
        {
            get { return productFilter; }
            set
            {
                productFilter = value;
                OnPropertyChanged("ProductFilter");
            }
        }

        #endregion ProductFilter

        #region ShowStockLowLevel

        public bool ShowStockLowLevelVisible
        {
            get { return showStockLowLevelVisible; }
            set
            {
                showStockLowLevelVisible = value;
                OnPropertyChanged("ShowStockLowLevelVisible");
            }
        }

        public bool ShowStockLowLevel
        {
            get { return showStockLowLevel; }
            set
            {
                showStockLowLevel = value;
                OnPropertyChanged("ShowStockLowLevel");
            }
        }

        #endregion ShowStockLowLevel

        #region DisplayProducts

        public bool DisplayProducts
        {
            get { return displayProducts; }
            set
            {
                displayProducts = value;
                OnPropertyChanged("DisplayProducts");
            }
        }

        #endregion DisplayProducts

        #region Report

        /// <summary>
        /// Plain store with no change notification.
        /// </summary>
        public bool SimpleReport
        {
            get { return simpleReport; }
            set
            {
                simpleReport = value;
            }
        }

        /// <summary>
        /// Switching between detail and simple layout replaces the sort choices with the matching
        /// set from the selected report.
        /// </summary>
        public bool DetailReport
        {
            get { return detailReport; }
            set
            {
                detailReport = value;

                // Before any report is chosen, only the flag is stored; the next report selection
                // loads the detail set.
                if (selectedReport == null)
                {
                    return;
                }

                // Example: with SalesReport selected, unchecking DetailReport calls
                // GetOrderByItemsSimpleReport and replaces OrderByItems with its result.
                if (value)
                {
                    OrderByItems = selectedReport.GetOrderByItems();
                }
                else
                {
                    OrderByItems = selectedReport.GetOrderByItemsSimpleReport();
                }
            }
        }

        #endregion Report

        #region DisplayServices

        public bool DisplayServices
        {
            get { return displayServices; }
            set
            {
                displayServices = value;
                OnPropertyChanged("DisplayServices");
            }
        }

        #endregion DisplayServices

        #region DisplayUnpaid

        /// <summary>
        /// Plain store with no change notification, as with DisplayPaid and GroupByMonths.
        /// </summary>
        public bool DisplayUnpaid
        {
            get { return displayUnpaid; }
            set
            {
                displayUnpaid = value;
            }
        }

        #endregion DisplayUnpaid

        #region DisplayPaid

        public bool DisplayPaid
        {
            get { return displayPaid; }
            set
            {
                displayPaid = value;
            }
        }

        #endregion DisplayPaid

        #region OrderBy

        /// <summary>
        /// The chosen sort entry from OrderByItems.
        /// </summary>
        public OrderByItem OrderByItem
        {
            get { return orderByItem; }
            set { orderByItem = value;OnPropertyChanged("OrderByItem"); }
        }

        #endregion OrderBy

        #region GroupByMonths

        /// <summary>
        /// Backed by the field groupBy; setting it raises no change notification.
        /// </summary>
        public bool GroupByMonths
        {
            get { return groupBy; }
            set
            {
                groupBy = value;
            }
        }

        #endregion GroupByMonths

        #region ProgressVisibility

        /// <summary>
        /// True from the moment DisplayReport starts until ReportLoaded runs.
        /// </summary>
        public bool ProgressVisibility
        {
            get { return progressVisibility; }
            set { progressVisibility = value; OnPropertyChanged("ProgressVisibility"); }
        }

        #endregion ProgressVisibility

        #endregion Properties

        #region Commands

        #region AddContractor

        /// <summary>
        /// Opens the customer list as a modal dialog and copies the selection into Contractor.
        /// </summary>
        public ICommand AddContractorCommand
        {
            get
            {
                if (addContractorCommand == null)
                {
                    addContractorCommand = new RelayCommand(param =>
                        {
                            var cvm = locator.Get<CustomersListViewModel>();

                            // A new CustomersListViewModel is requested from the locator each time
                            // the command runs.
                            var result = dialogService.ShowDialog(cvm, ResizeMode.NoResize);

                            // Contractor changes only when the dialog result is true; any other
                            // outcome keeps the previous choice.
                            if (result.Value)
                            {
                                Contractor = cvm.SelectedCustomer.Customer;
                            }
                        });
                }

                return addContractorCommand;
            }
        }

        #endregion AddContractor

        #region ClearCustomer

        /// <summary>
        /// Removes the contractor filter by setting Contractor to null.
        /// </summary>
        public ICommand ClearCustomer
        {
            get
            {
                if (clearCustomer == null)
                {
                    clearCustomer = new RelayCommand(param => { Contractor = null; });
                }

                return clearCustomer;
            }
        }

        #endregion ClearCustomer

        #region ClearSalesman

        public ICommand ClearSalesman
        {
            get
            {
                if (clearSalesman == null)
                {
                    clearSalesman = new RelayCommand(param => { Salesperson = null; });
                }

                return clearSalesman;
            }
        }

        #endregion ClearSalesman

        #region ClearDateFromFilter

        /// <summary>
        /// Created once through the null-coalescing assignment, then reused.
        /// </summary>
        public ICommand ClearDateFromFilter
        {
            get
            {
                return clearDateFromFilter ?? (clearDateFromFilter = new RelayCommand(param =>
                        {
                            DateFrom = null;
                        }));
            }
        }

        #endregion ClearDateFromFilter

        #region ClearDateToFilter

        public ICommand ClearDateToFilter
        {
            get
            {
                return clearDateToFilter ?? (clearDateToFilter = new RelayCommand(param =>
                    {
                        DateTo = null;
                    }));
            }
        }

        #endregion ClearDateToFilter

        #region DisplayReport

        /// <summary>
        /// Enabled only when a report is selected, which guarantees selectedReport is non-null
        /// inside the handler.
        /// </summary>
        public ICommand DisplayReport
        {
            get
            {
                return displayReport ?? (displayReport = new RelayCommand(param =>
                        {
                            // Detaches the handlers from a previous run before reattaching them.
                            // Without this, each click would add another copy, and a single
                            // progress step or load would call these methods several times.
                            if (selectedReport.Progress != null)
                            {
                                selectedReport.Progress -= ProgressStep;
                            }

                            if (selectedReport.ReportLoaded != null)
                            {
                                selectedReport.ReportLoaded -= ReportLoaded;
                            }

                            // Shows the progress indicator before generation starts, so it is
                            // visible even if the report reports progress immediately.
                            ProgressVisibility = true;

                            // Handlers are attached before GenerateReport so no progress step or
                            // completion callback is missed.
                            selectedReport.Progress += ProgressStep;
                            selectedReport.ReportLoaded += ReportLoaded;
                            // Passes this view model as the IReportsFilter, so the report reads
                            // the current filter property values.
                            selectedReport.GenerateReport(this);
                        }, param => SelectedReport != null));
            }
        }

        #endregion DisplayReport

        #region Print

        /// <summary>
        /// Enabled only when a report is selected and a document has already been loaded.
        /// </summary>
        public ICommand PrintCommand
        {
            get
            {
                if (printCommand == null)
                {
                    printCommand = new RelayCommand(param =>
                        {
                            // Switches to the wait cursor before building the print wrapper and
                            // dialog.
                            UiServices.WaitCursor();

                            // The print wrapper is built from the selected report object;
                            // CurrentDocument only gates whether the command can run.
                            IPrintDocument document = new PrintReport(selectedReport);
                            // The wrapper is passed to the print dialog view model under the named
                            // argument "printDocument".
                            var pvm = locator.Get<PrintDialogViewModel>("printDocument", document);

                            dialogService.ShowDialog(pvm, ResizeMode.NoResize);
                        },param => SelectedReport != null && CurrentDocument != null);
                }

                return printCommand;
            }
        }

        #endregion Print

        #endregion Commands

        #region Methods

        /// <summary>
        /// Callback attached to the report's Progress delegate in DisplayReport.
        /// </summary>
        public void ProgressStep(int step)
        {
            // Dispatcher.Invoke runs the assignment on the application's UI thread and waits for
            // it, so the bound Progress property changes on the dispatcher thread even when this
            // is called from another thread.
            Application.Current.Dispatcher.Invoke(() =>
                {
                    Progress = step;
                });
        }

        /// <summary>
        /// Completion callback: publishes the document, which also enables PrintCommand, then hides
        /// the progress indicator.
        /// </summary>
        public void ReportLoaded(FlowDocument document)
        {
            CurrentDocument = document;
            ProgressVisibility = false;
            // Resets the progress value so the next run starts from zero.
            Progress = 0;
        }

        #endregion Methods
    }
}
