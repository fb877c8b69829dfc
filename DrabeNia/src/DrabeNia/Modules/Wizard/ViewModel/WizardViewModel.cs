/*
 * Hosts the wizard dialog and moves between pages. The pages decide the route by setting their own
 * NextPage; this view model follows it, records each page's PreviousPage on the way, and on finish
 * applies the chosen settings, saves document settings and closes the window. For Australia the
 * route is Page1, Page2, Page4; for the other region it is Page1, Page2, Page3, Page4.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Wizard.Abstract;

namespace DrabeNia.Modules.Wizard.ViewModel
{
    public class WizardViewModel : BaseDialogViewModel
    {
        readonly IDocumentSettings documentSettings;
        readonly IViewModelLocator locator;
        readonly IWizard wizard;

        ObservableCollection<IWizardPage> tabPages;
        IWizardPage selectedPage;

        ICommand nextCommand;
        ICommand backCommand;
        ICommand finishCommand;

        public WizardViewModel(IDocumentSettings documentSettings, IViewModelLocator locator, IWizard wizard)
        {
            this.documentSettings = documentSettings;
            this.locator = locator;
            this.wizard = wizard;
        }

        public override string DialogTitle { get; set; } = "Wizard";


        #region Properties

        public ObservableCollection<IWizardPage> TabPages
        {
            get
            {
                if (tabPages == null)
                {
                    tabPages = wizard.TabPages;
                }
                return tabPages;
            }
        }

        public IWizardPage SelectedPage
        {
            get 
            {
                if (selectedPage == null)
                {
                    // Defaults to the first page, or stays null if the wizard has none.
                    selectedPage = wizard.TabPages.FirstOrDefault();
                }
                return selectedPage; 
            }
            set
            {
                selectedPage = value;
                OnPropertyChanged("SelectedPage");
            }
        }

        #endregion

        #region Commands

        public ICommand NextCommand
        {
            get
            {
                return nextCommand ?? (nextCommand = new RelayCommand(param =>
                {
                    var page = SelectedPage;
                    SelectedPage = SelectedPage.NextPage;
                    // The field now holds the new page, so the back link is set on it; a page
                    // reached from different places remembers only the latest one.
                    selectedPage.PreviousPage = page;
                }, param => SelectedPage.NextPage != null));
            }
        }

        public ICommand BackCommand
        {
            get
            {
                return backCommand ?? (backCommand = new RelayCommand(param =>
                {
                    // Back does not clear NextPage, so Next retraces the same step afterwards.
                    SelectedPage = selectedPage.PreviousPage;
                }, param => SelectedPage.PreviousPage != null));
            }
        }

        public ICommand FinishCommand
        {
            get
            {
                // Finish is allowed only while the current page is a Page4ViewModel.
                return finishCommand ?? (finishCommand = new RelayCommand(param =>
                {
                    // Settings are applied before Save, so whatever SetSettings writes is in place
                    // when saving.
                    wizard.Settings.SetSettings();
                    documentSettings.Save();
                    CurrentWindowService.CloseWindow();
                }, param => selectedPage is Page4ViewModel));
            }
        }

        #endregion
    }
}
