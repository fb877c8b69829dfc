/*
 * Wizard page for choosing an EU or other place of business. Each country property is a bound flag
 * whose setter, when given true, replaces the shared wizard.Settings with that country's settings
 * object from the locator. It also points NextPage at the Page2ViewModel already held in
 * wizard.TabPages. The chosen settings are only stored here; SetSettings runs later, when the
 * wizard finishes. Setting a flag to false changes neither the settings nor NextPage, so the last
 * country set to true decides both.
 */
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Wizard.Abstract;
using DrabeNia.Wizard.Settings;

namespace DrabeNia.Wizard.ViewModel
{
    public class PlaceOfBusinesEUViewModel : BaseViewModel, IWizardPage
    {
        ////////////////////////////////////////
        // PRIVATE FIELDS
        ////////////////////////////////////////
        private readonly IWizard wizard;
        /// <summary>
        /// Supplies the per-country settings objects assigned to wizard.Settings.
        /// </summary>
        private readonly IViewModelLocator locator;

        private bool uk;
        private bool germany;
        private bool spain;
        private bool italy;
        private bool ireand;
        private bool belgium;
        private bool other;

        /// <summary>
        /// Stays null until a country is chosen; WizardViewModel's NextCommand can run only when
        /// this is not null.
        /// </summary>
        public IWizardPage NextPage { get; set; }
        /// <summary>
        /// Not set here; WizardViewModel's NextCommand fills it in when it navigates to a page.
        /// </summary>
        public IWizardPage PreviousPage { get; set; }

        public PlaceOfBusinesEUViewModel(IWizard wizard, IViewModelLocator locator)
        {
            this.wizard = wizard;
            this.locator = locator;
        }

        public bool UK
        {
            get { return uk; }
            set
            {
                uk = value;

                // Only a true value acts. For example, moving from UK to Germany leaves Settings
                // as SettingsGermany, whatever order the two setters run in.
                if (value)
                {
                    // The settings object replaces any earlier country's object in the shared
                    // wizard.
                    wizard.Settings = locator.Get<SettingsUK>();
                    // Page2ViewModel
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }

                // The notification is raised for false as well as true, so the view updates both
                // the cleared option and the selected one.
                OnPropertyChanged("UK");
            }
        }

        public bool Germany
        {
            get { return germany; }
            set
            {
                germany = value;

                if (value)
                {
                    wizard.Settings = locator.Get<SettingsGermany>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }

                OnPropertyChanged("Germany");
            }
        }

        public bool Spain
        {
            get { return spain; }
            set
            {
                spain = value;

                if (value)
                {
                    wizard.Settings = locator.Get<SettingsSpain>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }

                OnPropertyChanged("Spain");
            }
        }

        public bool Italy
        {
            get { return italy; }
            set
            {
                italy = value;

                if (value)
                {
                    wizard.Settings = locator.Get<SettingsItaly>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }

                OnPropertyChanged("Italy");
            }
        }

        public bool Ireland
        {
            get { return ireand; }
            set
            {
                ireand = value;

                if (value)
                {
                    wizard.Settings = locator.Get<SettingsIreland>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }

                OnPropertyChanged("Ireland");
            }
        }

        public bool Belgium
        {
            get { return belgium; }
            set
            {
                belgium = value;

                if (value)
                {
                    wizard.Settings = locator.Get<SettingsBelgium>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }

                OnPropertyChanged("Belgium");
            }
        }

        public bool Other
        {
            get { return other; }
            set
            {
                other = value;

                if (value)
                {
                    // Other follows the same pattern as the named countries and uses SettingsOther
                    // for any country without its own settings class.
                    wizard.Settings = locator.Get<SettingsOther>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }

                OnPropertyChanged("Other");
            }
        }
    }
}
