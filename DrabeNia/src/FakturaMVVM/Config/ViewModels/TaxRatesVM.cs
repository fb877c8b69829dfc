/*
 * Backs the tax-rate settings list in the same way as the payment methods. Each stored TaxRate is
 * wrapped in a TaxRateViewModel that saves changes through FakturaModel.TaxRates. The list's
 * ChangeDefault callback keeps at most one rate marked default. The rate with ID 1 cannot be
 * edited or removed, and rates used by document items or products cannot be removed. Save asks the
 * tax-rate set to save its changes.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using FakturaMVVM.ViewModel;
using FakturaMVVM.Views;
using FakturaMVVM.Views.UserControles;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace FakturaMVVM.Config.ViewModels
{
    public class TaxRatesVM : BaseViewModel, Interfaces.IConfigSave
    {
        public ObservableCollection<TaxRateViewModel> TaxRates { get; set; }
        public TaxRateViewModel SelectedItem { get; set; }

        private ICommand addCommand;
        public ICommand AddCommand
        {
            get
            {
                // The parameter must be a Window, used as the owner of the modal dialog. The new
                // rate's value comes from GetTaxRate on the dialog's view model.
                return addCommand ?? (addCommand = new RelayCommand(param =>
                {
                    EditTaxRateView add = new EditTaxRateView();
                    Window owner = (Window)param;
                    add.Owner = owner;
                    add.ShowDialog();

                    if (add.DialogResult == true)
                    {
                        EditTaxRateViewModel editTaxRateViewModel = (EditTaxRateViewModel)add.DataContext;
                        TaxRate taxRate = new TaxRate() 
                        { 
                            Name = editTaxRateViewModel.Name, 
                            Rate = editTaxRateViewModel.GetTaxRate(), 
                            IsDefault = editTaxRateViewModel.IsDefault 
                        };

                        // Defaults are cleared before the new wrapper is added, so the new rate
                        // remains the only default.
                        if (editTaxRateViewModel.IsDefault)
                        {
                            ChangeDefault();
                        }
                        
                        TaxRates.Add(new TaxRateViewModel(taxRate, ChangeDefault));
                        FakturaModel.TaxRates.Add(taxRate);
                    }
                }));
            }
        }

        private ICommand editCommand;
        public ICommand EditCommand
        {
            get
            {
                return editCommand ?? (editCommand = new RelayCommand(param =>
                {
                    EditTaxRateView edit = new EditTaxRateView();
                    Window owner = (Window)param;
                    edit.Owner = owner;
                    EditTaxRateViewModel editTaxRateViewModel = (EditTaxRateViewModel)edit.DataContext;
                    editTaxRateViewModel.Name = SelectedItem.TaxRate.Name;
                    // The rate goes into the dialog as text, and GetTaxRate turns the edited text
                    // back into a value when the dialog returns true.
                    editTaxRateViewModel.Rate = SelectedItem.TaxRate.Rate.ToString();
                    editTaxRateViewModel.IsDefault = SelectedItem.IsDefault;
                    edit.ShowDialog();
                    if (edit.DialogResult == true)
                    {
                        SelectedItem.TaxRate.Name = editTaxRateViewModel.Name;
                        SelectedItem.TaxRate.Rate = editTaxRateViewModel.GetTaxRate();
                        // The wrapper's setter clears other defaults if the value is true and
                        // saves the rate. The following Update saves the new name and value.
                        SelectedItem.IsDefault = editTaxRateViewModel.IsDefault;
                        FakturaModel.TaxRates.Update(SelectedItem.TaxRate);
                        CollectionViewSource.GetDefaultView(TaxRates).Refresh();
                    }
                }, canExecute => SelectedItem != null && SelectedItem.TaxRate.ID != 1));
            }
        }

        private ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new RelayCommand(param =>
                {
                    // A rate referenced by any document item or any product is never removed. Only
                    // an unused rate reaches the confirmation prompt.
                    if(FakturaModel.DocumentItems.Collection.Where(s => s.TaxRateID == SelectedItem.TaxRate.ID).Any()
                        || FakturaModel.Products.Collection.Where(s => s.TaxRateID == SelectedItem.TaxRate.ID).Any())
                    {
                        Messages.ShowStopMessage(MessageResources.This_Tax_Rate_is_in_use_by_one_or_more_items_and_so_cannot_be_deleted);
                        return;
                    }

                    if (Messages.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_remove_this_tax_rate))
                    {
                        // The rate is removed from the model first, then its wrapper from the
                        // visible list.
                        FakturaModel.TaxRates.Remove(SelectedItem.TaxRate);
                        TaxRates.Remove(SelectedItem);
                    }
                }, canExecute => SelectedItem != null && SelectedItem.TaxRate.ID != 1));
            }
        }

        /// <summary>
        /// This clears every default in the list. Setting false does not call back, so the loop
        /// does not recurse.
        /// </summary>
        private void ChangeDefault()
        {
            foreach (TaxRateViewModel item in TaxRates.Where(s => s.IsDefault))
            {
                item.IsDefault = false;
            }
        }

        public void Save()
        {
            FakturaModel.TaxRates.SaveChanges();
        }

        public TaxRatesVM() : base()
        {
            // In design mode TaxRates stays null, because the model is not read.
            if (!IsInDesignMode)
            {
                TaxRates = new ObservableCollection<TaxRateViewModel>();

                foreach (TaxRate item in FakturaModel.TaxRates.Collection)
                {
                    TaxRates.Add(new TaxRateViewModel(item, ChangeDefault));
                }
            }
        }

        public class TaxRateViewModel : BaseViewModel
        {
            public TaxRate TaxRate { get; set; }

            private Action ChangeDefault;

            private bool isDefault;

            public bool IsDefault
            {
                get { return isDefault; }
                // True first clears all defaults, including this rate if it was already default,
                // then marks this one, saves it and notifies. False only saves this rate.
                set 
                {
                    if (value)
                    {
                        ChangeDefault();
                    }
                    
                    isDefault = value;
                    TaxRate.IsDefault = value;
                    FakturaModel.TaxRates.Update(TaxRate);
                    OnPropertyChanged("IsDefault");
                }
            }

            public TaxRateViewModel(TaxRate taxRate, Action changeDefault)
            {
                this.TaxRate = taxRate;

                this.ChangeDefault = changeDefault;
                // The field is set directly, so building a wrapper neither saves nor clears other
                // defaults.
                this.isDefault = taxRate.IsDefault;
            }

        }
    }
}
