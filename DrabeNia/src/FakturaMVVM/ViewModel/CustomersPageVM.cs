/*
 * Drives a contractor list tab, showing a collection of contractors through its default collection
 * view, narrowed by a search text and by three type checkboxes whose states are loaded from and
 * saved to the settings. Every filter input setter re-installs the predicate, which makes the view
 * re-evaluate all rows. The edit and new commands open a modal ContractorView bound to a
 * ContractorDetailViewModel and persist through the model only when that view model reports
 * DialogResult true. Delete and print act on the row passed as the command parameter.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using FakturaMVVM.Core;
using FakturaMVVM.Properties;
using System.Windows.Input;
using FakturaMVVM.Model;
using System.Collections.Generic;
using FakturaMVVM.Model.Util;
using System.Windows.Xps.Packaging;
using System.Windows.Markup;
using System.Windows.Xps.Serialization;
using FakturaMVVM.Print;
using System.Windows.Controls;
using FakturaMVVM.Views;

namespace FakturaMVVM.ViewModel
{
    public class CustomersPageVM : BaseViewModel
    {
        #region Members

        private FlowDocument currentDocument;
        private string contractorNameFilter;
        /// <summary>
        /// Initial checkbox states come from the stored settings; each Show setter writes its new
        /// value back so the choice carries over to pages created later.
        /// </summary>
        private bool showCustomers = Configuration.Settings.ShowCustomers;
        private bool showSuppliers = Configuration.Settings.ShowSuppliers;
        private bool showOthera = Configuration.Settings.ShowOthers;

        private int stateColumnWidth;

        #endregion

        #region Css

        /// <summary>
        /// Default header text from resources; this auto-property raises no change notification.
        /// </summary>
        public string Name { get; set; } = Resources.Customers;
        public ObservableCollection<Contractor> Contractors { get; set; }

        public FlowDocument CurrentDocument
        {
            get { return currentDocument; }
            set
            {
                currentDocument = value;
                OnPropertyChanged("CurrentDocument");
            }
        }

        public string ContractorNameFilter
        {
            get { return contractorNameFilter; }
            set
            {
                contractorNameFilter = value;
                OnPropertyChanged("ContractorNameFilter");
                // Re-installs the filter so the view re-evaluates every row against the new text.
                Filter();

            }
        }

        public bool ShowCustomers
        {
            get { return showCustomers; }
            set
            {
                showCustomers = value;
                Configuration.Settings.ShowCustomers = value;
                OnPropertyChanged("ShowCustomers");
                Filter();
            }
        }
        public bool ShowSuppliers
        {
            get { return showSuppliers; }
            set
            {
                showSuppliers = value;
                Configuration.Settings.ShowSuppliers = value;
                OnPropertyChanged("ShowSuppliers");
                Filter();
            }
        }

        public bool ShowOthers
        {
            get { return showOthera; }
            set
            {
                showOthera = value;
                Configuration.Settings.ShowOthers = value;
                OnPropertyChanged("ShowOthers");
                Filter();
            }
        }

        public int StateColumnWidth
        {
            get { return stateColumnWidth; }
            set
            {
                stateColumnWidth = value;
                OnPropertyChanged("StateColumnWidth");
            }
        }
        #endregion
        #region Initialization

        public CustomersPageVM()
        {
            if (!IsInDesignMode)
            {
                Contractors = GetCustomersCollection();
                // The state column gets a width of 80 only when at least one contractor has a
                // non-empty State; otherwise it keeps the default 0.
                if (Contractors.Where(s => !string.IsNullOrEmpty(s.State)).Any()) StateColumnWidth = 80;
                // Runs once here so the stored checkbox settings apply before any input changes.
                Filter();
            }
        }

        /// <summary>
        /// Shares one collection between list pages by walking the main window's tab items and
        /// stopping at the first CustomersPageVM. If that page is another instance, its collection
        /// is reused, so inserts and removals appear in both pages. If it is this page, or none is
        /// found, a new collection is built from the model's contractors.
        /// </summary>
        private ObservableCollection<Contractor> GetCustomersCollection()
        {
            MainViewModel vm = (MainViewModel)Application.Current.MainWindow.DataContext;

            ObservableCollection<Contractor> exist = null;
            foreach (var i in vm.TabItems)
            {
                var p = i as CustomersPageVM;
                if (p != null)
                {
                    if (p == this)
                        break;
                    exist = p.Contractors;

                    break;
                }
            }
            if(exist == null)
            {
                exist = FakturaModel.Contractors.Collection.ToObservableCollection();
            }
            return exist;
        }

        #endregion
        #region Commands

        private ICommand editButtonCommand;
        public ICommand EditButtonCommand
        {
            get
            {
                if (editButtonCommand == null)
                {
                    editButtonCommand = new RelayCommand((param) =>
                    {
                        var detailVM = new ContractorDetailViewModel((Contractor)param);
                        var view = new ContractorView { DataContext = detailVM, Owner = Application.Current.MainWindow };
                        view.ShowDialog();
                        // The detail dialog edits the passed contractor object itself; on save the
                        // model is updated and the view refreshed so changed fields and filter
                        // matches are re-evaluated.
                        if (detailVM.DialogResult)
                        {
                            FakturaModel.Contractors.Update(detailVM.Contractor, true);
                            CollectionViewSource.GetDefaultView(Contractors).Refresh();
                        }
                    }, (param) =>
                    {
                        // Disabled while no row is selected, i.e. a null parameter.
                        return param != null;
                    });
                }
                return editButtonCommand;
            }
            set
            {
                editButtonCommand = value;
            }
        }


        private ICommand newButtonCommand;
        public ICommand NewButtonClickCommand
        {
            get
            {
                if (newButtonCommand == null)
                {
                    newButtonCommand = new RelayCommand((arg) =>
                    {
                        var detailVM = new ContractorDetailViewModel();
                        var view = new ContractorView { DataContext = detailVM, Owner = Application.Current.MainWindow };
                        view.ShowDialog();
                        if (detailVM.DialogResult)
                        {
                            // The new contractor is added to the model and inserted at index 0 so
                            // it appears first; an ObservableCollection insert reaches the view
                            // without a manual refresh.
                            FakturaModel.Contractors.Add(detailVM.Contractor, true);
                            Contractors.Insert(0, detailVM.Contractor);
                        }
                    });
                }
                return newButtonCommand;
            }
        }

        private ICommand deleteCommand;        
        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand((param) =>
                    {
                        var item = param as Contractor;
                        // A contractor referenced by any document's ContractorID cannot be
                        // deleted; the stop message is shown and the command ends before asking
                        // for confirmation.
                        if ((from s in FakturaModel.Documents.Collection where (s.ContractorID == item.ID) select s).Any())
                        {
                            Messages.ShowStopMessage(MessageResources.This_Customer_is_in_use_by_one_or_more_Invoices_and_so_cannot_be_deleted);
                            return;
                        }
                        if (Messages.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_delete_this_Customer))
                        {
                            // Only after confirmation is the contractor removed, from the model
                            // first and then from the shared collection.
                            FakturaModel.Contractors.Remove(item, true);
                            Contractors.Remove(item);
                            CollectionViewSource.GetDefaultView(this.Contractors).Refresh();
                        }
                    }, (param) => { return param != null; });
                }

                return deleteCommand;
            }
        }

        private ICommand printCommand;
        public ICommand PrintCommand
        {
            get
            {
                if (printCommand == null)
                {
                    printCommand = new RelayCommand((param) =>
                    {
                        var view = new StatementOptionsView();
                        view.Owner = Application.Current.MainWindow;
                        view.ShowDialog();
                        // DialogResult is a nullable bool, so comparing with true treats a dialog
                        // closed without an answer as cancel. The options view model comes from
                        // the view's DataContext and receives the selected contractor before a
                        // PrintDocument is built from it and shown in the print dialog.
                        if (view.DialogResult == true)
                        {
                            UiServices.WaitCursor();

                            var vm = (StatementOptionsVM)view.DataContext;
                            var customer = (Contractor)param;
                            vm.Customer = customer;

                            var doc = new PrintDocument(vm);
                            var pritviewDialog = new PrintDialogView();
                            var pvm = new PrintDialogViewModel(doc);
                            pritviewDialog.DataContext = pvm;
                            pritviewDialog.ShowDialog();
                        }
                        return;
                    }, (param) =>
                    {
                        return param != null;
                    });
                }

                return printCommand;
            }
        }
        #endregion

        #region Filter

        private void Filter()
        {
            // Assigning a new predicate to the default view's Filter makes it re-run over all
            // rows; the predicate reads the current filter properties each time it is evaluated.
            CollectionViewSource.GetDefaultView(this.Contractors).Filter = (e) =>
            {
                bool flag = true;
                var contractor = e as Contractor;

                // With search text, a row matches on Name, then PostCode, then Number, each as a
                // case-insensitive substring; e.g. "00" matches a contractor with PostCode
                // "00-950" even when the name lacks "00". Empty text leaves flag true.
                if (!string.IsNullOrEmpty(ContractorNameFilter))
                {
                    flag = contractor.Name.IndexOf(ContractorNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
                    if (!flag && contractor.PostCode != null)
                    {
                        flag = contractor.PostCode.IndexOf(ContractorNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
                    }
                    if (!flag && contractor.Number != null)
                    {
                        flag = contractor.Number.LastIndexOf(ContractorNameFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
                    }
                }

                if (flag)
                {
                    // A text match still needs a ticked type: suppliers and customers show when
                    // their box is on, a contractor with neither flag shows only under ShowOthers,
                    // and one flagged as both appears if either box is on.
                    return (ShowSuppliers && contractor.IsSupplier) || (ShowCustomers && contractor.IsCustomer) || (ShowOthers && !contractor.IsCustomer && !contractor.IsSupplier);
                }
                else
                    return flag;
            };
        }
        #endregion

    }
}
