/*
 * Lets the user pick the company to open, add or remove companies, and set the default. The
 * constructor maps every stored business to a display model and selects one of them. The commands
 * keep the repository and the Businesses list in step: each change is saved to the repository
 * first and then applied to the list. Each display model holds a ChangeDefault callback back into
 * this view model, so a change of default made on one row reaches the others and the store.
 * OpenCommand saves the app settings and closes the window; the caller reads SelectedBusiness
 * afterwards.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.MapperBootstrap.Profiles;
using DrabeNia.Model;
using DrabeNia.Properties;
using DrabeNia.Services;

namespace DrabeNia.ViewModel
{
    /// <summary>
    /// The companies dialog: lists the companies, adds and removes one, sets the default, and
    /// opens the selected one.
    /// </summary>
    public class CompaniesViewModel : BaseDialogViewModel
    {
        private readonly IBusinessRepository<BusinessModel> businessRepository;
        // The dialog opens at start, before the program's mapping is loaded, so it maps with its
        // own profile.
        private readonly IMapper mapper = new MapperConfiguration(cfg => cfg.AddProfile<BusinessModelProfile>()).CreateMapper();
        private readonly IMessageService messageService;
        private readonly ISession session;
        private readonly IAppSettings appSettings;
        private BusinessDisplayModel selectedBusiness;
        private string newBusinessName;

        public CompaniesViewModel(IRepository repository, IMessageService messageService, ISession session, IAppSettings appSettings)
        {
            businessRepository = repository.BusinessRepository;
            this.messageService = messageService;
            this.session = session;
            this.appSettings = appSettings;

            Businesses = new ObservableCollection<BusinessDisplayModel>(businessRepository.Collection.Select(ToDisplayModel));
            // Selects the company that is open now, else the default one, else null, as with an
            // empty list. With no company open, CurrentCompany?.Id is null, and no Id matches it.
            SelectedBusiness = Businesses.FirstOrDefault(b => b.Id == session.CurrentCompany?.Id) ?? Businesses.FirstOrDefault(b => b.IsDefault);
        }

        public override string DialogTitle { get; set; } = Resources.Companies;

        public ObservableCollection<BusinessDisplayModel> Businesses { get; }

        public BusinessDisplayModel SelectedBusiness
        {
            get { return selectedBusiness; }
            set { selectedBusiness = value; OnPropertyChanged(); }
        }

        public string NewBusinessName
        {
            get { return newBusinessName; }
            set { newBusinessName = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Goes straight through to the app settings; OpenCommand persists the value with
        /// SaveSettings.
        /// </summary>
        public bool ShowCompanyWindow
        {
            get { return appSettings.ShowCompanyWindow; }
            set { appSettings.ShowCompanyWindow = value; OnPropertyChanged(); }
        }

        private ICommand addCommand, removeCommand, openCommand;

        /// <summary>
        /// Adds a company named NewBusinessName; the first company becomes the default.
        /// </summary>
        public ICommand AddCommand => addCommand ?? (addCommand = new RelayCommand(param =>
        {
            // CanExecute has already rejected a null or blank name, so Trim is safe here. For
            // example, "  Shop " is stored as "Shop", and it is the default only if the list was
            // empty.
            var business = new BusinessModel { Name = NewBusinessName.Trim(), IsDefault = !Businesses.Any() };
            businessRepository.Add(business);
            // The entity is saved before it is mapped, so the new row shows what the repository
            // holds.
            businessRepository.SaveChanges();

            var displayModel = ToDisplayModel(business);
            Businesses.Add(displayModel);
            SelectedBusiness = displayModel;
            // Clearing the name makes AddCommand's CanExecute false until a new name is typed.
            NewBusinessName = string.Empty;
        }, param => !string.IsNullOrWhiteSpace(NewBusinessName)));

        /// <summary>
        /// Removes the selected company and its data folder after two confirmations; the company
        /// in use is not removed.
        /// </summary>
        public ICommand RemoveCommand => removeCommand ?? (removeCommand = new RelayCommand(param =>
        {
            // The open company is checked first, so it is never deleted, whatever the answers to
            // the questions would be.
            if (IsInUse(SelectedBusiness))
            {
                messageService.ShowStopMessage(MessageResources.Cant_remove_company_current_in_use);
            }
            else if (messageService.ShowQuestionMessage(MessageResources.Are_you_sure_you_want_to_remove_this_company)
                && messageService.ShowWarningMessage(MessageResources.All_data_this_company_will_be_lost_Remove_anyway))
            {
                Remove(SelectedBusiness);
            }
        }, param => SelectedBusiness != null));

        /// <summary>
        /// Closes the dialog with the selected company; the boot sequence then opens it.
        /// </summary>
        public ICommand OpenCommand => openCommand ?? (openCommand = new RelayCommand(param =>
        {
            appSettings.SaveSettings();
            CurrentWindowService.CloseWindow();
        }, param => SelectedBusiness != null));

        /// <summary>
        /// With no company open, CurrentCompany is null and every company counts as not in use.
        /// </summary>
        public bool IsInUse(BusinessDisplayModel business) => business.Id == session.CurrentCompany?.Id;

        public void Remove(BusinessDisplayModel business)
        {
            // Single throws unless exactly one stored business has this Id.
            businessRepository.Delete(businessRepository.Collection.Single(b => b.Id == business.Id));
            businessRepository.SaveChanges();
            Businesses.Remove(business);
            // Selection moves to the first remaining company, or to null when none is left. Null
            // disables RemoveCommand and OpenCommand through their CanExecute.
            SelectedBusiness = Businesses.FirstOrDefault();
        }

        private BusinessDisplayModel ToDisplayModel(BusinessModel business)
        {
            var displayModel = mapper.Map<BusinessDisplayModel>(business);
            // Hands each display model this method, so it can report its own Id when it is made
            // the default.
            displayModel.ChangeDefault = ChangeDefault;
            return displayModel;
        }

        /// <summary>
        /// Makes the company the default, which clears the others' default in the store.
        /// </summary>
        private void ChangeDefault(int id)
        {
            // Only the other rows that are still marked default are changed. The row with this id
            // keeps its own value.
            foreach (var other in Businesses.Where(b => b.Id != id && b.IsDefault))
            {
                // The callback is detached while IsDefault is cleared and then put back, so it is
                // not in place during that assignment.
                other.ChangeDefault = null;
                other.IsDefault = false;
                other.ChangeDefault = ChangeDefault;
            }

            // The store is updated for the new default only. The cleared rows above are changed in
            // the list alone.
            var business = businessRepository.Collection.Single(b => b.Id == id);
            business.IsDefault = true;
            businessRepository.Update(business);
            businessRepository.SaveChanges();
        }
    }
}
