/*
 * View model for the reports page, which keeps the filter values a report reads, runs the selected
 * report and shows or prints the result. It passes itself to GenerateReport as the IReportsFilter,
 * so a report reads its dates, contractor and product and stock options straight from these
 * properties. Choosing a report changes which filters are shown: the inventory report switches the
 * contractor list to suppliers, and other reports switch it back to customers. DisplayReport hooks
 * ProgressStep and ReportLoaded onto the report before generating. ReportLoaded then fills
 * CurrentDocument, which enables printing. On construction, document items with no cost get their
 * product's cost price once, guarded by a settings flag.
 */
using FakturaMVVM.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Documents;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Reports;
using FakturaMVVM.Model;
using System.Windows;
using FakturaMVVM.Print;
using static Configuration;

namespace FakturaMVVM.ViewModel
{
    public class ReportsPageVM : BaseViewModel, IReportsFilter
    {
        #region Fields
        private ICommand addContractorCommand;
        private ICommand clearCustomer;
        private ICommand c_clearDateFromFilter;
        private ICommand c_clearDateToFilter;
        private ICommand displayReport;
        private ICommand printCommand;
        #endregion

        #region Public Properties
        /// <summary>
        /// Built on first read and then reused, so the same report instances, and any handlers
        /// attached to them, persist across selections.
        /// </summary>
        public List<ReportBase> Reports
        {
            get 
            {
                if (reports == null)
                    reports = new List<ReportBase>
                    {
                        new DailyReport(),
                        new MonthlyReport(),
                        new SalesReport(),
                        new SalesByInvoiceNumberReport(),
                        new SalesByInvoiceItemsReport(),
                        new SalesByCustomersReport(),
                        new SalesProfitReport(),
                        new InventoryReport(),
                        new OverdueReport(),
                        new PaymentsReport()
                    };

                return reports;
            }
        }

        public ReportBase SelectedReport 
        {
            get { return selectedReport; }
            set
            {
                selectedReport = value;

                // The inventory report filters by supplier, so the label and the list switch to
                // suppliers. The else branch switches back only when leaving that supplier mode.
                // Any other list, such as the full list loaded by AddContractorCommand, is left as
                // it is.
                if (selectedReport is InventoryReport)
                {
                    ContractorName = Properties.Resources.Supplier;
                    Customers = FakturaModel.Contractors.Collection.Where(s => s.IsSupplier).ToObservableCollection();
                }
                else if (ContractorName == Properties.Resources.Supplier)
                {
                    ContractorName = Properties.Resources.Customer;
                    Customers = FakturaModel.Contractors.Collection.Where(s => s.IsCustomer).ToObservableCollection();
                }

                // The `is` checks also match any type derived from these reports. For example,
                // choosing SalesReport turns ProductFilter on, while choosing DailyReport turns it
                // off.
                ProductFilter = selectedReport is SalesReport || selectedReport is SalesByInvoiceItemsReport;
                ShowStockLowLevelVisible = selectedReport is InventoryReport;

                OnPropertyChanged("SelectedReport");
            }
        }

        /// <summary>
        /// Filled lazily with customer contractors on first read; SelectedReport and
        /// AddContractorCommand later replace it.
        /// </summary>
        public ObservableCollection<Contractor> Customers 
        {
            get 
            {
                if (customers == null)
                    customers = FakturaModel.Contractors.Collection.Where(s => s.IsCustomer).ToObservableCollection();

                return customers;
            }

            set
            {
                customers = value;
                OnPropertyChanged("Customers");
            }
        }

        public Contractor Contractor 
        {
            get { return contractor; }
            set
            {
                contractor = value;
                OnPropertyChanged("Contractor");
            }
        }

        public FlowDocument CurrentDocument 
        {
            get { return currentDocument; }
            set
            {
                currentDocument = value;
                OnPropertyChanged("CurrentDocument");
            }
        }

        public DateTime? DateFrom 
        { 
            get { return dateFromFilter; }
            set 
            {
                dateFromFilter = value;
                OnPropertyChanged("DateFrom");
            }
        }

        public DateTime? DateTo
        {
            get { return dateToFilter; }
            set 
            {
                dateToFilter = value;
                OnPropertyChanged("DateTo");
            }
        }

        public int Progress 
        {
            get { return progress; }
            set 
            {
                progress = value;
                OnPropertyChanged("Progress");
            }
        }
        
        public string Name { get; set; } = Properties.Resources.Reports;

        public string ContractorName 
        {
            get { return contractorName; }
            set 
            {
                contractorName = value;
                OnPropertyChanged("ContractorName");
            }
        }

        public bool ProductFilter 
        {
            get { return productFilter; }
            set 
            {
                productFilter = value;
                OnPropertyChanged("ProductFilter");
            }
        }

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

        public bool DisplayProducts 
        {
            get { return displayProducts; }
            set 
            {
                displayProducts = value;
                OnPropertyChanged("DisplayProducts");
            }
        }

        public bool DisplayServices 
        {
            get { return displayServices; }
            set
            {
                displayServices = value;
                OnPropertyChanged("DisplayServices");
            }
        }

        public ICommand AddContractorCommand 
        {
            get 
            {
                return addContractorCommand ??
                    (addContractorCommand = new RelayCommand(param =>
                    {
                        // The command parameter must be the owning Window, or the cast throws.
                        Views.CustomersListView listView = new Views.CustomersListView();
                        listView.Owner = (Window)param;
                        listView.ShowDialog();

                        if (listView.DialogResult.Value)
                        {
                            // The list is reloaded with every contractor, not only customers, so a
                            // contractor added inside the dialog is found. Single then requires
                            // exactly one entry with the chosen ID.
                            Customers = FakturaModel.Contractors.Collection.ToObservableCollection();
                            var customer = listView._listView.SelectedItem as Contractor;
                            Contractor = customers.Single(s => s.ID == customer.ID);
                        }
                    }));
            }
        }

        public ICommand ClearCustomer 
        {
            get { return clearCustomer ?? (clearCustomer = new RelayCommand(param => Contractor = null)); }
        }

        public ICommand ClearDateFromFilter 
        {
            get
            {
                if (c_clearDateFromFilter == null)
                    c_clearDateFromFilter = new RelayCommand(param => DateFrom = null);

                return c_clearDateFromFilter;
            }
        }

        public ICommand ClearDateToFilter
        {
            get
            {
                if (c_clearDateToFilter == null)
                    c_clearDateToFilter = new RelayCommand(param => DateTo = null);

                return c_clearDateToFilter;
            }
        }

        public ICommand DisplayReport 
        {
            get
            {
                // The lambda's parameter is the command parameter; the CanExecute check reads the
                // SelectedReport property, so the command stays disabled until a report is chosen.
                return displayReport ?? (displayReport = new RelayCommand(
                    param =>
                    {
                        selectReport();
                    },
                    selectedReport => 
                    {
                        return SelectedReport != null;
                    }));
            }
        }

        public ICommand PrintCommand 
        {
            get 
            {
                if (printCommand == null)
                    printCommand = new RelayCommand(
                        param =>
                        {
                            Views.PrintDialogView printView = new Views.PrintDialogView();
                            // Printing uses the selected report object, not CurrentDocument, and
                            // shows the dialog modally.
                            PrintDialogViewModel printViewModel = new PrintDialogViewModel(new PrintReport(selectedReport));
                            printView.DataContext = printViewModel;

                            printView.ShowDialog();
                        },
                        param =>
                        {
                            // Enabled only after a report is selected and a document has been
                            // loaded for display.
                            return SelectedReport != null && CurrentDocument != null;
                        });

                return printCommand;
            }
        }
        #endregion

        /// <summary>
        /// Runs the cost backfill only while Settings.CostPriceUpdated is false.
        /// </summary>
        public ReportsPageVM()
        {
            if (!Settings.CostPriceUpdated)
                UpdateCostPrice();
        }

        #region Private Methods
        /// <summary>
        /// For each item whose Cost is null, copies the matching product's CostPrice. Items with no
        /// matching product, or whose product has no cost price, keep a null Cost.
        /// </summary>
        private void UpdateCostPrice()
        {
            foreach (DocumentItem item in FakturaModel.DocumentItems.Collection.Where(s => s.Cost == null))
            {
                Product product = FakturaModel.Products.Collection.FirstOrDefault(s => s.ID == item.ProductID);

                if (product != null)
                    if (product.CostPrice != null)
                    {
                        item.Cost = product.CostPrice;
                        FakturaModel.DocumentItems.Update(item);
                    }
            }

            // All changes are saved once after the loop. The flag is then set and persisted, so
            // the backfill does not run again even for items that stayed null.
            FakturaModel.DocumentItems.SaveChanges();
            Settings.CostPriceUpdated = true;
            SaveSettings();
        }

        /// <summary>
        /// The handlers are detached before being attached again, so repeated display clicks leave
        /// exactly one subscription each. Otherwise every run would add another call to
        /// ProgressStep and ReportLoaded.
        /// </summary>
        private void selectReport()
        {
            if (selectedReport.Progress != null)
                selectedReport.Progress -= ProgressStep;

            if (selectedReport.ReportLoaded != null)
                selectedReport.ReportLoaded -= ReportLoaded;

            selectedReport.Progress += ProgressStep;
            selectedReport.ReportLoaded += ReportLoaded;

            // The view model passes itself as the filter, so the report reads the current
            // DateFrom, DateTo, Contractor, DisplayProducts, DisplayServices and ShowStockLowLevel
            // values.
            selectedReport.GenerateReport(this);
        }

        public void ProgressStep(int step)
        {
            // Dispatcher.Invoke runs the setter on the UI thread and waits for it, whichever
            // thread reports the step.
            Application.Current.Dispatcher.Invoke(() => Progress = step);
        }

        /// <summary>
        /// Publishes the finished document, which enables PrintCommand, and resets Progress to 0 to
        /// clear the progress display.
        /// </summary>
        public void ReportLoaded(FlowDocument document)
        {
            CurrentDocument = document;
            Progress = 0;
        }
        #endregion

        #region Private Fields
        private List<ReportBase> reports;
        private ReportBase selectedReport;
        private ObservableCollection<Contractor> customers;
        private Contractor contractor;
        private FlowDocument currentDocument;
        private DateTime? dateFromFilter;
        private DateTime? dateToFilter;
        private int progress = 0;
        /// <summary>
        /// Starts as the customer label to match the initial customers list; SelectedReport
        /// compares against the supplier label to decide when to switch back.
        /// </summary>
        private string contractorName = Properties.Resources.Customer;
        private bool productFilter;
        /// <summary>
        /// The low-stock option stays hidden until the inventory report is selected.
        /// </summary>
        private bool showStockLowLevelVisible = false;
        private bool showStockLowLevel;
        private bool displayProducts;
        private bool displayServices;
        #endregion
    }
}
