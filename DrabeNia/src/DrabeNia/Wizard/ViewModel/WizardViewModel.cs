/*
 * Dialog that drives the wizard pages. It exposes the shared page list, tracks the current page
 * and offers three commands. Next follows the current page's NextPage and records the way back,
 * Back follows PreviousPage, and Finish applies and saves the settings the pages chose. The page
 * list and the settings object belong to the injected wizard.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;
using DrabeNia.Wizard.Abstract;

namespace DrabeNia.Wizard.ViewModel
{
    public class WizardViewModel : BaseDialogViewModel
    {
        private readonly IDocumentSettings documentSettings;
        private readonly IViewModelLocator locator;
        private readonly IWizard wizard;

        private ObservableCollection<IWizardPage> tabPages;

        public override string DialogTitle { get; set; } = Properties.Resources.Wizard;

        public WizardViewModel(IDocumentSettings documentSettings, IViewModelLocator locator, IWizard wizard)
        {
            this.documentSettings = documentSettings;
            this.locator = locator;
            this.wizard = wizard;
        }

        ////////////////////////////////////////
        //  PUBLIC PROPERTIES
        ////////////////////////////////////////

        public ObservableCollection<IWizardPage> TabPages
        {
            // The wizard's collection is read once and cached, so later changes to wizard.TabPages
            // are not picked up here.
            get { return tabPages ?? (tabPages = wizard.TabPages); }
        }

        private IWizardPage selectedPage;
        public IWizardPage SelectedPage
        {
            // On first read, the first page becomes the selection; if there are no pages it stays
            // null and is read again next time.
            get { return selectedPage ?? (selectedPage = wizard.TabPages.FirstOrDefault()); }
            set
            {
                selectedPage = value;
                OnPropertyChanged("SelectedPage");
            }
        }

        private ICommand nextCommand;
        public ICommand NextCommand
        {
            get
            {
                return nextCommand ?? (nextCommand = new RelayCommand(param =>
                {
                    // The page being left is kept so it can be recorded as the back target of the
                    // new page.
                    var previousIWizardPage = SelectedPage;
                    SelectedPage = SelectedPage.NextPage;
                    // PreviousPage is recorded at navigation time because NextPage can change when
                    // a country is chosen. Back therefore returns to the page the user actually
                    // came from.
                    selectedPage.PreviousPage = previousIWizardPage;
                }, param => selectedPage.NextPage != null));
            }
        }

        private ICommand backCommand;
        public ICommand BackCommand
        {
            get
            {
                return backCommand ?? (backCommand = new RelayCommand(param =>
                {
                    // Back leaves the earlier page's PreviousPage in place, so going Next again
                    // overwrites it with the same value.
                    SelectedPage = selectedPage.PreviousPage;
                }, param => selectedPage.PreviousPage != null));
            }
        }

        private ICommand finishCommand;
        public ICommand FinishCommand
        {
            get
            {
                return finishCommand ?? (finishCommand = new RelayCommand(param =>
                {
                    // The chosen country's settings are applied only here, then the document
                    // settings are saved and the window is closed, in that order.
                    wizard.Settings.SetSettings();
                    documentSettings.Save();
                    CurrentWindowService.CloseWindow();
                }, param => selectedPage is Page4ViewModel));
            }
        }
    }
}
