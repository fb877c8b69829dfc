/*
 * Holds the wizard's page list and the current region settings object, which the pages read and
 * replace.
 */
using System.Collections.ObjectModel;
using DrabeNia.Abstract;
using DrabeNia.Wizard.Abstract;
using DrabeNia.Wizard.ViewModel;

namespace DrabeNia.Wizard
{
    public class Wizard : IWizard
    {
        private IViewModelLocator locator;
        private ObservableCollection<IWizardPage> tabPages;

        public Wizard(IViewModelLocator locator)
        {
            this.locator = locator;
        }

        public ObservableCollection<IWizardPage> TabPages
        {
            get
            {
                // Pages are resolved from the locator on first access and then reused, so later
                // type lookups from the pages find these same instances. The list runs in this
                // order: region, EU place of business, taxed items, currency and tax, stock
                // control.
                if (tabPages == null)
                {
                    tabPages = new ObservableCollection<IWizardPage>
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
        /// Starts as null, and the region page replaces the whole object when a region is picked.
        /// </summary>
        public WizardBase Settings
        {
            get { return wizard; }
            set { wizard = value; }
        }
    }
}
