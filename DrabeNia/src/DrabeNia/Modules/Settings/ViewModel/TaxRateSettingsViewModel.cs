/*
 * Backs the tax rate settings page by wrapping every stored tax rate in a TaxRateViewModel. The
 * user picks a rate for each of three slots, sets the inclusive-tax flag, and adds, edits or
 * removes rates through an edit dialog. Slot choices and flags are read lazily from the
 * configuration on first access and cached in fields. Save writes those back along with rows whose
 * active flag changed. Add, edit and remove call SaveChanges at once, so they persist even if Save
 * is never called.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Properties;
using DrabeNia.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Res = DrabeNia.Properties.MessageResources;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class TaxRateSettingsViewModel : BaseDialogViewModel, ISettingsSave
    {
        private readonly IConfigurationSettings configuration;
        private readonly ISettings settings;
        private readonly IRepository _repository;
        private readonly IDialogService dialogService;
        private readonly IViewModelLocator locator;
        private readonly IMessageService messageService;
        private TaxRateViewModel taxRate1;
        private TaxRateViewModel taxRate2;
        private TaxRateViewModel taxRate3;
        /// <summary>
        /// A null value means the flag has not yet been read from the configuration; the getter
        /// fills it on first access.
        /// </summary>
        private bool? useTaxRate2;
        private bool? useTaxRate3;
        private bool? inclusvieTax;
        private ICommand addCommand;
        private ICommand editCommand;
        private ICommand removeCommand;

        public TaxRateSettingsViewModel(
            IViewModelLocator locator,
            ISettings settings,
            IRepository repository,
            IDialogService dialogService,
            IMessageService messageService
            )
        {
            this.locator = locator;
            _repository = repository;
            configuration = settings.Configuration;
            this.settings = settings;
            this.dialogService = dialogService;
            this.messageService = messageService;

            // The list is built once here, and afterwards only the add and remove commands keep it
            // matched with the repository.
            TaxRates = new ObservableCollection<TaxRateViewModel>();
            foreach (var taxRate in repository.TaxRateRepository.Collection)
                TaxRates.Add(new TaxRateViewModel(taxRate, settings));
        }

        public override string DialogTitle { get => ""; set { } }

        public ObservableCollection<TaxRateViewModel> TaxRates { get; set; }

        /// <summary>
        /// The view's binding sets this value. The edit and remove commands act on it and are
        /// disabled while it is null.
        /// </summary>
        public TaxRateViewModel SelectedItem { get; set; }

        public TaxRateViewModel TaxRate1
        {
            get
            {
                // The first read looks up the rate whose Id equals the configured slot ID. If none
                // matches, for example a configured ID of 7 with no rate 7 loaded, the first
                // loaded rate is used. First throws when no rates were loaded.
                if (taxRate1 == null)
                {
                    taxRate1 = TaxRates.Where(s => s.TaxRate.Id == configuration.TaxRate1ID).FirstOrDefault();
                }

                if (taxRate1 == null)
                {
                    taxRate1 = TaxRates.First();
                }
                return taxRate1;
            }
            set => taxRate1 = value;
        }

        public TaxRateViewModel TaxRate2
        {
            get
            {
                if (taxRate2 == null)
                {
                    // Same lookup and fallback as TaxRate1, for slot 2.
                    taxRate2 = TaxRates.Where(s => s.TaxRate.Id == configuration.TaxRate2ID).FirstOrDefault();
                }

                if (taxRate2 == null)
                {
                    taxRate2 = TaxRates.First();
                }
                return taxRate2;
            }
            set { taxRate2 = value; OnPropertyChanged(nameof(TaxRate2)); }
        }

        public TaxRateViewModel TaxRate3
        {
            get
            {
                if (taxRate3 == null)
                {
                    taxRate3 = TaxRates.Where(s => s.TaxRate.Id == configuration.TaxRate3ID).FirstOrDefault();
                }

                if (taxRate3 == null)
                {
                    taxRate3 = TaxRates.First();
                }
                return taxRate3;
            }
            set { taxRate3 = value; OnPropertyChanged(nameof(TaxRate3)); }
        }

        public bool UseTaxRate2
        {
            get
            {
                if (!useTaxRate2.HasValue)
                    useTaxRate2 = configuration.UseTaxRate2;

                return useTaxRate2.Value;
            }
            set
            {
                useTaxRate2 = value;
                // Turning slot 2 off resets its rate to the first loaded rate through the TaxRate2
                // setter, which raises its change notice; UseTaxRate2 itself raises none.
                if (!value)
                    TaxRate2 = TaxRates.First();
            }
        }

        public bool UseTaxRate3
        {
            get
            {
                if (!useTaxRate3.HasValue)
                    useTaxRate3 = configuration.UseTaxRate3;

                return useTaxRate3.Value;
            }
            set
            {
                useTaxRate3 = value;
                // Same reset as UseTaxRate2, for slot 3.
                if (!value)
                    TaxRate3 = TaxRates.First();
            }
        }

        public bool InclusiveTax
        {
            get
            {
                if (!inclusvieTax.HasValue)
                    inclusvieTax = configuration.InclusiveTax;
                return inclusvieTax.Value;
            }
            set { inclusvieTax = value; OnPropertyChanged(nameof(InclusiveTax)); }
        }

        /// <summary>
        /// Each add takes a fresh edit view model from the locator. When the dialog returns true,
        /// the new rate is created active, shown in the list and saved to the repository at once.
        /// </summary>
        public ICommand AddCommand => addCommand ?? (addCommand = new RelayCommand(param => { 
            var subViewModel = this.locator.Get<TaxRateEditViewModel>();

            if (dialogService.ShowDialog(subViewModel, param, ResizeMode.NoResize).Value)
            {
                var taxRate = new TaxRateModel()
                {
                    Name = subViewModel.Name,
                    Rate = subViewModel.Rate,
                    IsActive = true
                };
                TaxRates.Add(new TaxRateViewModel(taxRate, settings));
                _repository.TaxRateRepository.Add(taxRate);
                _repository.TaxRateRepository.SaveChanges();
            }
        }));

        /// <summary>
        /// Edit and remove are disabled when nothing is selected or when the selected rate has Id
        /// 1. The dialog opens with the selected row's values, which are copied back only on a true
        /// result and then updated and saved at once.
        /// </summary>
        public ICommand EditCommand => editCommand ?? (editCommand = new RelayCommand(param =>
        {
            var subViewModel = this.locator.Get<TaxRateEditViewModel>();
            subViewModel.Name = SelectedItem.Name;
            subViewModel.Rate = SelectedItem.Rate;
            if (dialogService.ShowDialog(subViewModel, param, ResizeMode.NoResize).Value)
            {
                SelectedItem.Name = subViewModel.Name;
                SelectedItem.Rate = subViewModel.Rate;
                // The row's Name setter already writes through to its model, but its Rate setter
                // does not, so the rate is copied to the model here before Update.
                SelectedItem.TaxRate.Rate = subViewModel.Rate;
                _repository.TaxRateRepository.Update(SelectedItem.TaxRate);
                _repository.TaxRateRepository.SaveChanges();
            }
        }, canExecute => SelectedItem != null && SelectedItem.TaxRate.Id != 1));

        public ICommand RemoveCommand => removeCommand ?? (removeCommand = new RelayCommand(param => {
            // Removal is refused while any sale detail or product refers to the selected rate in
            // any of its three tax rate columns, so a rate that is still referenced is never
            // deleted.
            if (_repository.SaleDetailRepository.Collection.Where(s => s.TaxRateId == SelectedItem.TaxRate.Id
                || s.TaxRate2Id == SelectedItem.TaxRate.Id
                || s.TaxRate3Id == SelectedItem.TaxRate.Id).Any() 
                || _repository.ProductRepository.Collection.Where(s => s.TaxRateId == SelectedItem.TaxRate.Id
                || s.TaxRate2Id == SelectedItem.TaxRate.Id
                || s.TaxRate3Id == SelectedItem.TaxRate.Id).Any())
            {
                messageService.ShowStopMessage(Res.This_Tax_Rate_is_in_use_by_one_or_more_items_and_so_cannot_be_deleted);
                return;
            }

            // After confirmation, the row is deleted and saved before it leaves the list.
            if (this.messageService.ShowQuestionMessage(Res.Are_you_sure_you_want_to_remove_this_tax_rate))
            {
                _repository.TaxRateRepository.Delete(SelectedItem.TaxRate);
                _repository.TaxRateRepository.SaveChanges();
                TaxRates.Remove(SelectedItem);
            }
        }, canExecute => SelectedItem != null && SelectedItem.TaxRate.Id != 1));

        /// <summary>
        /// Reads the backing fields directly, so TaxRate1 to 3 must have been read (as binding does)
        /// before Save, or they are null here; an unread InclusiveTax is left as stored.
        /// </summary>
        public void Save()
        {
            // The write is skipped when the field was never loaded.
            if (inclusvieTax.HasValue && configuration.InclusiveTax != inclusvieTax)
                    configuration.InclusiveTax = inclusvieTax.Value;

            // The slot IDs come from the cached rows. UseTaxRate2 and UseTaxRate3 are read through
            // their getters, so unread flags load from the configuration and are written back
            // unchanged.
            configuration.TaxRate1ID = taxRate1.TaxRate.Id;
            configuration.TaxRate2ID = taxRate2.TaxRate.Id;
            configuration.TaxRate3ID = taxRate3.TaxRate.Id;
            configuration.UseTaxRate2 = this.UseTaxRate2;
            configuration.UseTaxRate3 = this.UseTaxRate3;

            // Only the IsActive setter sets IsModelChanged. Each update sends a new model carrying
            // the row's Id, name, rate and active flag instead of the loaded TaxRate object.
            foreach (var taxRate in TaxRates.Where(s => s.IsModelChanged))
            {
                var updateTaxRate = new TaxRateModel() { Id = taxRate.TaxRate.Id, Name = taxRate.Name, Rate = taxRate.Rate, IsActive = taxRate.IsActive };
                _repository.TaxRateRepository.Update(updateTaxRate);
            }
            _repository.TaxRateRepository.SaveChanges();
        }

        /// <summary>
        /// Wraps one TaxRateModel for display and editing, with the constructor copying name, rate
        /// and active flag into fields. Name writes through to the model, while Rate and IsActive
        /// stay in the wrapper until the edit command or Save copies them.
        /// </summary>
        public class TaxRateViewModel : BaseViewModel
        {
            private ISettings settings;
            private bool isActive;
            private string name;
            private decimal rate;

            public bool IsModelChanged { get; set; }

            public TaxRateModel TaxRate { get; set; }

            public bool IsActive { get => isActive; set { isActive = value; IsModelChanged = true; OnPropertyChanged(nameof(IsActive)); } }

            public string Name { get => name; set { name = value; TaxRate.Name = value; OnPropertyChanged(nameof(Name)); OnPropertyChanged(nameof(FullName)); } }

            public decimal Rate { get => rate; set { rate = value; OnPropertyChanged(nameof(Rate)); OnPropertyChanged(nameof(FullName)); } }

            /// <summary>
            /// For example, name "VAT" and rate 20 give "VAT 20%", with the rate formatted by the
            /// settings' culture.
            /// </summary>
            public string FullName => name + " " + rate.ToString(settings.CultureInfo) + "%";

            public override string ToString() => FullName;

            public TaxRateViewModel(TaxRateModel taxRate, ISettings settings)
            {
                this.settings = settings;
                this.TaxRate = taxRate;
                name = TaxRate.Name;
                rate = TaxRate.Rate;
                isActive = taxRate.IsActive;
            }
        }
    }
}
