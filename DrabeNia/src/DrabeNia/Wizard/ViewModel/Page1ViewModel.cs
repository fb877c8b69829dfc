/*
 * Lets the user pick a region through four boolean properties. Setting USA, Australia or Other to
 * true replaces the shared wizard.Settings with that region's settings object from the locator,
 * and points NextPage at the Page2ViewModel instance. Europe leaves Settings alone and points
 * NextPage at PlaceOfBusinesEUViewModel instead. Setting any property to false only stores the
 * value and raises the change notice, so Settings and NextPage keep what the last true choice set.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Wizard.Abstract;
using System.Linq;

namespace DrabeNia.Wizard.ViewModel
{
    public class Page1ViewModel : BaseViewModel, IWizardPage
    {
        private IWizard wizard;
        private IViewModelLocator locator;

        public IWizardPage NextPage { get; set; }

        public IWizardPage PreviousPage { get; set; }

        private bool usa;
        private bool australia;
        private bool other;
	private bool europe;

        /// <summary>
        /// The next page is found in wizard.TabPages by exact runtime type, and First throws if
        /// that list holds no such page.
        /// </summary>
        public bool USA { get { return usa; } set { usa = value; if (value) { wizard.Settings = locator.Get<Settings.SettingsUSA>(); NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First(); } OnPropertyChanged("USA"); } }
        public bool Australia { get { return australia; } set { australia = value; if (value) { wizard.Settings = locator.Get<Settings.SettingsAustralia>(); NextPage = NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First(); } OnPropertyChanged("Australia"); } }
        public bool Other { get { return other; } set { other = value; if (value) { wizard.Settings = locator.Get<Settings.SettingsOther>(); NextPage = NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First(); } OnPropertyChanged("Other"); } }
	public bool Europe { get { return europe; } set { europe = value; if (value) { NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(PlaceOfBusinesEUViewModel)).First(); } OnPropertyChanged("Europe"); } }

        public Page1ViewModel(IWizard wizard, IViewModelLocator locator)
        {
            this.wizard = wizard;
            this.locator = locator;
        }
    }
}
