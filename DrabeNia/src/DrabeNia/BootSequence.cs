/*
 * Decides at startup whether the application may continue and which company the session opens.
 * RunSequence chains the steps: trial check, optional login dialog, company choice (restart
 * company, company picker or default company), then the setup wizard when the document settings
 * file is missing from the company path. Each step returns false on refusal or cancel, which ends
 * the sequence with false. The company helpers fall back to ShowCompanyWindow, and every path that
 * returns true from them sets session.CurrentCompany.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.AccessControl.ViewModel;
using DrabeNia.Modules.Wizard.ViewModel;
using DrabeNia.Properties;
using DrabeNia.Services;
using DrabeNia.Shared;
using DrabeNia.ViewModel;
using System.Linq;
using System.Windows;

namespace DrabeNia
{
    public class BootSequence
    {
        private readonly IBusinessRepository<BusinessModel> _businessRepository;
        private readonly IPaths paths;
        private readonly IMessageService messageService;
        private readonly IRegisterService registerService;
        private readonly ITrialService trialService;
        private readonly IDialogService dialogService;
        private readonly IViewModelLocator locator;
        private readonly ISession session;
        private readonly IGlobalSettings globalSettings;
        /// <summary>
        /// Injected settings used by RunSequence; ApplicationRestartCompany reads and writes
        /// Settings.Default directly instead.
        /// </summary>
        private readonly IAppSettings settings;

        public BootSequence(IViewModelLocator locator, IRepository repository, IPaths paths, IMessageService messageService,
            IRegisterService registerService, ITrialService trialService, IDialogService dialogService, ISession session, IGlobalSettings globalSettings,IAppSettings settings)
        {
            this.locator = locator;
            // Only the business repository is kept from the repository passed in.
            _businessRepository = repository.BusinessRepository;
            this.paths = paths;
            this.messageService = messageService;
            this.registerService = registerService;
            this.trialService = trialService;
            this.dialogService = dialogService;
            this.session = session;
            this.globalSettings = globalSettings;
            this.settings = settings;
        }

        public bool RunSequence()
        {
            // A failed trial check skips everything and falls through to return false.
            if (trialService.CheckTrialVersion())
            {
                // The login dialog runs only when UseLogin is set; with it off the condition is
                // true at once, and a rejected or cancelled login ends the boot with false.
                if (!globalSettings.UseLogin || (globalSettings.UseLogin && ShowLogin()))
                {
                    // A restart reopens the business stored in StartCompanyID instead of using the
                    // picker or the default company.
                    if (settings.ApplicationRestart)
                    {
                        if (!ApplicationRestartCompany())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // The picker is forced when ShowCompanyWindow is set or when
                        // ProgramLoadSuccessfull is false; only otherwise is the default company
                        // opened.
                        if (settings.ShowCompanyWindow || !settings.ProgramLoadSuccessfull)
                        {
                            if (!ShowCompanyWindow())
                            {
                                return false;
                            }
                        }

                        else if (!RunDefaultCompany())
                        {
                            return false;
                        }
                    }

                    // Short-circuit: the wizard runs only when the document settings file is
                    // missing from the company path, and cancelling it aborts startup.
                    if (!paths.FileExistInCompanyPath(paths.DocumentSettingsPath) && !ShowWizard())
                    {
                        return false;
                    }

                    // Cleared and saved before returning true; while it stays false, the check
                    // above sends a later boot to the company picker.
                    settings.ProgramLoadSuccessfull = false;
                    settings.SaveSettings();
                    return true;
                }
            }

            return false;
        }

        public bool RunDefaultCompany()
        {
            //Only want to do this at the start (Will need to change if want to change default company within the live application)
            var searchBusiness = _businessRepository.Collection.Where(p => p.IsDefault).FirstOrDefault();

            // FirstOrDefault takes the first business flagged IsDefault, so with several defaults
            // only the first in collection order is used; with none, the picker's result decides
            // the outcome.
            if (searchBusiness == null)
            {
                //No default company exists, so let the user pick one
                settings.ShowCompanyWindow = true;
                return ShowCompanyWindow();
            }

            session.CurrentCompany = searchBusiness;
            return true;
        }

        public bool ShowCompanyWindow()
        {
            // An empty repository gets a welcome message before the picker opens.
            if (_businessRepository.Collection.Count() == 0)
            {
                messageService.ShowInformationMessage(MessageResources.Welcome);
            }

            var viewModel = locator.Get<CompaniesViewModel>();

            // Only a true dialog result selects a company; the chosen business is looked up again
            // by Id so the session holds the repository's instance, and First throws if that Id is
            // not in the collection.
            if (dialogService.ShowDialog(viewModel, ResizeMode.CanResize).Value)
            {
                session.CurrentCompany = _businessRepository.Collection.First(x => x.Id == viewModel.SelectedBusiness.Id);
                return true;
            }

            return false;
        }

        public bool ShowWizard()
        {
            // Loads the wizard module into the locator before the wizard view model is resolved
            // from it.
            locator.LoadModule(new Infrastructure.IoC.Modules.WizardModule());
            bool? dr = false;
            var viewModel = locator.Get<WizardViewModel>();
            // The initial false in dr is always overwritten by this dialog result.
            dr = dialogService.ShowDialog(viewModel, null, ResizeMode.NoResize);
            return dr.Value;
        }

        public bool ApplicationRestartCompany()
        {
            // The restart flag is cleared first, whichever branch follows; this method does not
            // save Settings.Default.
            Settings.Default.ApplicationRestart = false;

            var searchBusiness = _businessRepository.Collection.Where(
                                                p => p.Id == Settings.Default.StartCompanyID)
                                                .FirstOrDefault();

            // If StartCompanyID matches no business, the picker is flagged and shown instead, as
            // in RunDefaultCompany.
            if (searchBusiness == null)
            {
                Settings.Default.ShowCompanyWindow = true;
                return ShowCompanyWindow();
            }

            session.CurrentCompany = searchBusiness;
            return true;
        }

        public bool ShowLogin()
        {
            var viewModel = locator.Get<LoginViewModel>();

            // Returns the dialog outcome, so only a confirmed login lets RunSequence continue.
            return dialogService.ShowDialog(viewModel, null, ResizeMode.NoResize).Value;
        }
    }
}
