/*
 * Holds the ordered set of setup-wizard pages and the settings object those pages fill in.
 * TabPages resolves the five page view models from the locator on first access and returns the
 * same collection afterwards, so the order of the initializer is the order of the pages.
 */
using DrabeNia.Abstract;
using DrabeNia.Modules.Wizard.Abstract;
using DrabeNia.Modules.Wizard.ViewModel;
using System.Collections.ObjectModel;

namespace DrabeNia.Modules.Wizard
{
    public class Wizard : IWizard
    {
        private IViewModelLocator locator;

        public Wizard(IViewModelLocator locator)
        {
            this.locator = locator;
        }

        private ObservableCollection<IWizardPage> tabPages;
        public ObservableCollection<IWizardPage> TabPages
        {
            get
            {
                // The locator is consulted only once, which keeps page state across reads of
                // TabPages.
                if (tabPages == null)
                {
                    tabPages = new ObservableCollection<IWizardPage>()
                    {
                        locator.Get<Page1ViewModel>(),
                        locator.Get<PlaceOfBusinesEUViewModel>(),
                        locator.Get<Page2ViewModel>(),
                        locator.Get<Page3ViewModel>(),
                        locator.Get<Page4ViewModel>()
                    };
                }

                return tabPages;
            }
        }

        private WizardBase wizard;
        /// <summary>
        /// A plain pass-through that stays null until someone assigns it.
        /// </summary>
        public WizardBase Settings
        {
            get
            {
                return wizard;
            }
            set
            {
                wizard = value;
            }
        }
    }
}
