/*
 * Asks whether the user's items are taxed, then picks the next page from the region settings
 * chosen earlier. TaxedItems reads and writes ItemsAreTaxed on the shared wizard.Settings, while
 * NonTaxedItems keeps only a local flag. Text shows the settings object's taxed-items prompt.
 * Every member dereferences wizard.Settings, so a region must already have been picked.
 */
using DrabeNia.Core;
using DrabeNia.Wizard.Abstract;
using DrabeNia.Wizard.Settings;
using System.Linq;

namespace DrabeNia.Wizard.ViewModel
{
    public class Page2ViewModel : BaseViewModel, IWizardPage
    {
	private IWizard wizard;

	public IWizardPage NextPage { get; set; }

	public IWizardPage PreviousPage { get; set; }

	public string Text { get { return wizard.Settings.MyProductsServicesAreTaxed; } }
        public bool TaxedItems { get { return wizard.Settings.ItemsAreTaxed; } set { wizard.Settings.ItemsAreTaxed = value;
                OnPropertyChanged("TaxedItems");
                // Routing runs on every assignment, true or false. A SettingsOther region goes on
                // to the currency and tax page, and every other region skips to Page4ViewModel.
                if (wizard.Settings is SettingsOther)
                { NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page3ViewModel)).First(); }
                else { NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page4ViewModel)).First(); }
            } }
        private bool nonTaxedItems;
        public bool NonTaxedItems { get { return nonTaxedItems; } set { nonTaxedItems = value;
                OnPropertyChanged("NonTaxedItems");
                if (wizard.Settings is SettingsOther)
                { NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page3ViewModel)).First(); }
                else { NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page4ViewModel)).First(); }
            } }

        public Page2ViewModel(IWizard wizard)
        {
            this.wizard = wizard;
        }
    }
}
