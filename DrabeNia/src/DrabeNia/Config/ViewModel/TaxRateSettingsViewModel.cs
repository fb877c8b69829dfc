/*
 * Manages tax rates on a settings page. It loads every stored rate into a row view model and lets
 * the user add, edit and remove rates through a TaxRateEditViewModel dialog; it also holds the
 * inclusive-tax setting. Rows share ChangeDefault, so making one rate default first clears the
 * flag on the others. Add, edit, remove and default changes go to the tax rate repository as they
 * happen with true as the second argument. Save stores InclusiveTax and calls SaveChanges on the
 * tax rates. The rate with ID 1 cannot be edited or removed.
 */
using DrabeNia.Abstract;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DrabeNia.Config.ViewModel
{
    public class TaxRateSettingsViewModel : BaseDialogViewModel, ISettingsSave
    {
        public ObservableCollection<TaxRateViewModel> TaxRates { get; set; }

        private IConfigurationSettings settings;
        private IRepository repository;
        private IDialogService dialogService;
        private IMessageService messageService;
        private IViewModelLocator locator;

        public TaxRateSettingsViewModel(
            IViewModelLocator locator,
            IConfigurationSettings settings,
            IRepository repository,
            IDialogService dialogService,
            IMessageService messageService
            )
        {
            this.locator = locator;
            this.repository = repository;
            this.settings = settings;
            this.dialogService = dialogService;
            this.messageService = messageService;

            TaxRates = new ObservableCollection<TaxRateViewModel>();

            foreach (var t in repository.TaxRates.Collection)
            {
                // Each row gets the page's ChangeDefault so it can clear the other rows' default
                // flags.
                TaxRates.Add(new TaxRateViewModel(repository.TaxRates, t, ChangeDefault));
            }
        }

        public override string DialogTitle
        {
            get { return ""; }
            set { }
        }

        public TaxRateViewModel SelectedItem { get; set; }

        /// <summary>
        /// Null until first read, then holds this page's copy of the inclusive-tax setting.
        /// </summary>
        private bool? inclusvieTax;
        public bool InclusiveTax
        {
            get
            {
                if (inclusvieTax == null)
                    inclusvieTax = settings.InclusiveTax;
                return inclusvieTax.Value;
            }
            set
            {
                inclusvieTax = value;
                OnPropertyChanged(nameof(InclusiveTax));
            }
        }

        #region ADD

        private ICommand addCommand;
        public ICommand AddCommand
        {
            get
            {
                return addCommand ?? (addCommand = new RelayCommand(
                    (param) =>
                    {
                        var locator = this.locator.Get<TaxRateEditViewModel>();
                        var result = dialogService.ShowDialog(locator, param, ResizeMode.NoResize);

                        if (result.Value)
                        {
                            // The rate text is parsed with GetTaxRate, so input that does not
                            // parse becomes 0.
                            var taxRate = new TaxRate { Name = locator.Name, Rate = GetTaxRate(locator.Rate), IsDefault = locator.IsDefault };
                            // Defaults are cleared before the new row joins the list, so the new
                            // rate keeps its own flag.
                            if (locator.IsDefault) ChangeDefault();
                            TaxRates.Add(new TaxRateViewModel(repository.TaxRates, taxRate, ChangeDefault));
                            repository.TaxRates.Add(taxRate, true);
                        }
                    }));
            }
        }

        #endregion

        #region EDIT

        private ICommand editCommand;
        public ICommand EditCommand
        {
            get
            {
                return editCommand ?? (editCommand = new RelayCommand(
                    (param) =>
                    {
                        var locator = this.locator.Get<TaxRateEditViewModel>();
                        locator.Name = SelectedItem.Name;
                        locator.Rate = SelectedItem.Rate;
                        locator.IsDefault = SelectedItem.IsDefault;
                        var result = dialogService.ShowDialog(locator, param, ResizeMode.NoResize);

                        if (result.Value)
                        {
                            SelectedItem.Name = locator.Name;
                            // The row's Rate setter changes only the display text, so the entity's
                            // numeric Rate is set separately from the parsed text. Example: "7.5"
                            // becomes 7.5 under a culture that uses a dot as its decimal
                            // separator.
                            SelectedItem.Rate = locator.Rate;
                            SelectedItem.TaxRate.Rate = GetTaxRate(locator.Rate);
                            SelectedItem.IsDefault = locator.IsDefault;
                            repository.TaxRates.Update(SelectedItem.TaxRate, true);
                        }
                    },
                    canExecute => SelectedItem != null && !(SelectedItem.TaxRate.ID == 1)));
            }
        }

        #endregion

        #region REMOVE

        private ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new RelayCommand(
                    (param) =>
                    {
                        // A rate used by any document item or product is never removed. Any other
                        // rate is removed only after the user confirms.
                        if (repository.DocumentItems.Collection.Where(s=> s.TaxRateID == SelectedItem.TaxRate.ID).Any()
                            || repository.Products.Collection.Where(s=> s.TaxRateID == SelectedItem.TaxRate.ID).Any())
                        {
                            messageService.ShowStopMessage(MessageResources.This_Tax_Rate_is_in_use_by_one_or_more_items_and_so_cannot_be_deleted);
                            return;
                        }
                        if(messageService.ShowQuestionMessage(
                            MessageResources.Are_you_sure_you_want_to_remove_this_tax_rate))
                        {
                            repository.TaxRates.Remove(SelectedItem.TaxRate, true);
                            TaxRates.Remove(SelectedItem);
                        }                         
                    },
                    canExecute => SelectedItem != null && !(SelectedItem.TaxRate.ID == 1)));
            }
        }

        /// <summary>
        /// decimal.TryParse uses the current culture and leaves 0 on failure, so "abc" or null
        /// gives 0 instead of an error.
        /// </summary>
        public decimal GetTaxRate(string rate)
        {
            decimal dec = 0.0m;
            decimal.TryParse(rate, out dec);
            return dec;
        }
        #endregion

        private void ChangeDefault()
        {   
            foreach (var s in TaxRates.Where(s => s.IsDefault == true)) s.IsDefault = false;
        }

        /// <summary>
        /// Row view model: Name and IsDefault write through to the TaxRate entity, while Rate
        /// stores only the display text.
        /// </summary>
        public class TaxRateViewModel : BaseViewModel
		{
			private ITaxRateRepository taxRateRepository;
			private Action ChangeDefault;

			public TaxRate TaxRate { get; set; }

			public TaxRateViewModel(ITaxRateRepository taxRateRepository, TaxRate taxRate, Action changeDefault)
			{
				this.TaxRate = taxRate;
				this.name = TaxRate.Name;
				this.rate = TaxRate.Rate.ToString();
				this.ChangeDefault = changeDefault;
				this.isDefault = taxRate.IsDefault;
				this.taxRateRepository = taxRateRepository;
			}

            private string name;
			public string Name
			{
				get { return name; }
				set
				{
					name = value;
					TaxRate.Name = value;
					OnPropertyChanged(nameof(Name));
				}
			}

            private string rate;
			public string Rate
			{
				get { return rate; }
				set
				{
					rate = value;
					OnPropertyChanged(nameof(Rate));
				}
			}

			private bool isDefault;
			public bool IsDefault
			{
				get { return isDefault; }
				set
				{
					// Other rows' defaults are cleared before this row's flag is set and its
					// entity is updated.
					if (value) ChangeDefault.Invoke();
					isDefault = value;
					TaxRate.IsDefault = value;
					taxRateRepository.Update(TaxRate, true);
					OnPropertyChanged(nameof(IsDefault));
				}
			}
		}

        #region BaseSettingsSave

        public void Save()
        {
            // Reading InclusiveTax fills the cached field, so inclusvieTax.Value is not null when
            // the next line runs.
            if (InclusiveTax != settings.InclusiveTax)
            {
                settings.InclusiveTax = inclusvieTax.Value;
            }
            repository.TaxRates.SaveChanges();
        }
        #endregion
    }

}
