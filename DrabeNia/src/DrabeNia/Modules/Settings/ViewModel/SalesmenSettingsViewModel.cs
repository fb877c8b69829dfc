/*
 * Manages the salespeople list in settings. It loads them from the repository into
 * SalesmanViewModel wrappers and lets the user add, rename, mark as default or remove one. Adding
 * and removing write to the repository and save at once. Renames and active-flag changes are only
 * marked with IsModelChanged and are persisted when Save runs. The default salesperson is matched
 * by Id against the configured DefaultSalesmanID on load, and Save writes that Id back, or 0 when
 * there is none.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Services;
using DrabeNia.Properties;
using System.Windows.Input;
using System.Windows;
using DrabeNia.Abstract;

namespace DrabeNia.Modules.Settings.ViewModel
{

    public class SalesmenSettingsViewModel : BaseViewModel, ISettingsSave
    {

        public ObservableCollection<SalesmanViewModel> Salesmen { get; set; } = new ObservableCollection<SalesmanViewModel>();

        IRepository _repository;
        IDialogService dialogService;
        IMessageService messageService;
        IViewModelLocator locator;
        private readonly ISettings settings;

        /// <summary>
        /// The list is loaded here with every salesperson, active or not, because showOnlyActive
        /// starts false.
        /// </summary>
        public SalesmenSettingsViewModel(IViewModelLocator locator, IRepository repository, IDialogService dialogService, IMessageService messageService, ISettings settings)
        {
            this.locator = locator;
            _repository = repository;
            this.dialogService = dialogService;
            this.messageService = messageService;
            this.settings = settings;
            LoadSalesmen();
        }

        SalesmanViewModel salesman;
        public SalesmanViewModel SelectedSalesman
        {
            get { return salesman; }
            set { salesman = value; }
        }

        SalesmanViewModel defaultSalesman;
        public SalesmanViewModel DefaultSalesman
        {
            get { return defaultSalesman; }
            set { 
                defaultSalesman = value;
                OnPropertyChanged("DefaultSalesman");
            }
        }

        bool showOnlyActive;

        public bool ShowOnlyActive
        {
            get { return showOnlyActive; }
            set { 
                showOnlyActive = value;
                // Changing the filter rebuilds the whole list from the repository. For example,
                // setting this to true drops inactive salespeople from Salesmen.
                LoadSalesmen(value);
            }
        }


        #region Commands
        ICommand addCommand;
        public ICommand AddCommand
        {
            get
            {
                return addCommand ?? (addCommand = new RelayCommand(
                    param => {
                        var editModel = locator.Get<SalesmanEditViewModel>();
                        // The new salesperson is stored only when the dialog returns true. It is
                        // saved to the repository immediately rather than waiting for Save.
                        if (dialogService.ShowDialog(editModel, param, ResizeMode.NoResize).Value)
                        {
                            var Salesman = new SalesmanModel
                            {
                                Name = editModel.Name,
                                IsActive = true
                            };
                            _repository.SalesmanRepository.Add(Salesman);
                            _repository.SalesmanRepository.SaveChanges();
                            var salesmanViewModel = new SalesmanViewModel(Salesman);
                            Salesmen.Add(salesmanViewModel);
                            // The default choice is only held in memory here. It reaches the
                            // configuration when Save runs.
                            if (editModel.IsDefault)
                                DefaultSalesman = salesmanViewModel;
                        }
                    }));
            }
        }

        ICommand editCommand;
        public ICommand EditCommand
        {
            get
            {
                return editCommand ?? (editCommand = new RelayCommand(
                    param => {
                        var editModel = locator.Get<SalesmanEditViewModel>();
                        editModel.Name = SelectedSalesman.Name;
                        // Reference equality against DefaultSalesman pre-checks the default box
                        // only for the wrapper currently held as default.
                        editModel.IsDefault = SelectedSalesman == DefaultSalesman;
                        if (dialogService.ShowDialog(editModel, param, ResizeMode.NoResize).Value)
                        {
                            SelectedSalesman.Name = editModel.Name;
                            // The Name setter does not raise this flag, so it is set here to make
                            // Save pick up the rename.
                            SelectedSalesman.IsModelChanged = true;
                            // If the user clears the default box on the salesperson who was
                            // default, no default remains. Clearing it on any other salesperson
                            // leaves the default unchanged.
                            if (editModel.IsDefault)
                                DefaultSalesman = SelectedSalesman;
                            else if (DefaultSalesman == SelectedSalesman)
                                DefaultSalesman = null;
                        }
                    }, select => { return SelectedSalesman != null; }));
            }
        }

        ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new RelayCommand(
                        param => {
                            // Removal is refused when any sale references this salesperson's Id.
                            // In that case only a stop message is shown and nothing is deleted.
                            if (_repository.SaleRepository.Collection.Where(s => s.SalesmanId == SelectedSalesman.Salesman.Id).Any())
                            {
                                messageService.ShowStopMessage(MessageResources.This_salesperson_exist_on_invoices_and_so_can_not_be_removed);
                                return;
                            }
                            _repository.SalesmanRepository.Delete(SelectedSalesman.Salesman);
                            _repository.SalesmanRepository.SaveChanges();
                            Salesmen.Remove(SelectedSalesman);
                        }, select => { return SelectedSalesman != null; }));
            }
        }

        #endregion

        /// <summary>
        /// Each flagged wrapper is sent as a new SalesmanModel carrying its Id, Name and IsActive.
        /// SaveChanges runs only when at least one wrapper was flagged.
        /// </summary>
        public void Save()
        {
            foreach (var Salesman in Salesmen.Where(s => s.IsModelChanged))
            {
                _repository.SalesmanRepository.Update(new SalesmanModel
                {
                    Id = Salesman.Salesman.Id,
                    Name = Salesman.Name,
                    IsActive = Salesman.IsActive,
                });
            }

            if (Salesmen.Where(s => s.IsModelChanged).Any())
                _repository.SalesmanRepository.SaveChanges();

            // A value of 0 is stored to mean that no default salesperson is set.
            settings.Configuration.DefaultSalesmanID = DefaultSalesman != null ? DefaultSalesman.Salesman.Id : 0;
        }

        /// <summary>
        /// With active false the filter passes every row. With true it keeps only rows whose
        /// IsActive is set. Rows are ordered by Name.
        /// </summary>
        void LoadSalesmen(bool active = false)
        {
            Salesmen.Clear();

            foreach (var Salesman in _repository.SalesmanRepository.Collection.Where(s => !active || s.IsActive).OrderBy(x => x.Name))
            {
                var salesmanViewModel = new SalesmanViewModel(Salesman);
                Salesmen.Add(salesmanViewModel);
                // The wrapper whose Id equals the configured DefaultSalesmanID becomes
                // DefaultSalesman, which raises a property-changed notification.
                if (salesmanViewModel.Id == settings.Configuration.DefaultSalesmanID)
                    DefaultSalesman = salesmanViewModel;
            }
        }

        /// <summary>
        /// Wraps one SalesmanModel for display and editing. It copies Id, Name and IsActive from
        /// the model at construction and keeps the model for later repository calls.
        /// </summary>
        public class SalesmanViewModel : BaseViewModel
        {

            int id;

            public SalesmanModel Salesman { get; set; }

            /// <summary>
            /// It's true if the Salesman instance has been changed, and so it must be updated in the database
            /// </summary>
            public bool IsModelChanged { get; set; }

            public int Id
            {
                get { return id; }
                set { id = value; }
            }

            bool isActive;
            public bool IsActive
            {
                get { return isActive; }
                set
                {
                    // Toggling the active state marks the wrapper for the next Save, unlike a name
                    // change.
                    isActive = value;
                    IsModelChanged = true;
                    OnPropertyChanged("IsActive");
                }
            }

            string name;
            public string Name
            {
                get { return name; }
                set
                {
                    name = value;
                    // The new name is written through to the wrapped model as well as the backing
                    // field.
                    Salesman.Name = value;
                    OnPropertyChanged("Name");
                }
            }

            public override string  ToString()
            {
                return Name;
            }

            public SalesmanViewModel(SalesmanModel salesman)
            {
                // Backing fields are assigned directly so that loading does not set IsModelChanged
                // or raise notifications.
                id = salesman.Id;
                name = salesman.Name;
                isActive = salesman.IsActive;
                Salesman = salesman;
            }
        }
    }
}
