/*
 * Country page for European users, reached when Europe is chosen on Page1. Each country property,
 * when set to true, resolves that country's settings object from the locator, stores it in
 * wizard.Settings and sets NextPage to the Page2ViewModel found in wizard.TabPages. Setting a
 * property to false only stores the field. Unlike the Page1 choices, these setters do not call
 * OnPropertyChanged, so the view is not told of changes made from code.
 */
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Modules.Wizard.Abstract;
using DrabeNia.Modules.Wizard.Settings;

namespace DrabeNia.Modules.Wizard.ViewModel
{
    public class PlaceOfBusinesEUViewModel : BaseViewModel, IWizardPage
    {
        readonly IWizard wizard;
        readonly IViewModelLocator locator;

        /// <summary>
        /// Backing fields for the nine country choices; no setter resets the others, so the latest
        /// country set to true decides wizard.Settings.
        /// </summary>
        bool uk;
        bool germany;
        bool spain;
        bool italy;
        bool ireand;
        bool belgium;
        bool france;
        bool denmark;
        bool other;

        public PlaceOfBusinesEUViewModel(IWizard wizard, IViewModelLocator locator)
        {
            this.wizard = wizard;
            this.locator = locator;
        }

        #region IWizardPage

        /// <summary>
        /// Stays null until a country is set to true, so Next is disabled on this page until then.
        /// </summary>
        public IWizardPage NextPage
        {
            get;
            set;
        }

        /// <summary>
        /// Filled in by the wizard's Next command with the page the user came from, normally Page1.
        /// </summary>
        public IWizardPage PreviousPage
        {
            get;
            set;
        }

        #endregion


        public bool UK
        {
            get { return uk; }
            set
            {
                uk = value;
                if (value)
                {
                    // Replaces any settings object chosen before, including one left from a region
                    // picked earlier on Page1.
                    wizard.Settings = locator.Get<SettingsUK>();
                    // First throws if no tab page has the exact runtime type Page2ViewModel.
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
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
                    // Only the settings type is picked here; its values are applied when Finish
                    // calls SetSettings.
                    wizard.Settings = locator.Get<SettingsGermany>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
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
            }
        }

        public bool Belgium
        {
            get
            {
                return belgium;
            }
            set
            {
                belgium = value;
                if (value)
                {
                    wizard.Settings = locator.Get<SettingsBelgium>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
            }
        }

        public bool France
        {
            get
            {
                return france;
            }
            set
            {
                france = value;
                if (value)
                {
                    wizard.Settings = locator.Get<SettingsFrance>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
            }
        }

        public bool Denmark
        {
            get
            {
                return denmark;
            }
            set
            {
                denmark = value;
                if (value)
                {
                    // SettingsDenmark later applies kroner, VAT at 25% and Danish text when Finish
                    // calls SetSettings.
                    wizard.Settings = locator.Get<SettingsDenmark>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
            }
        }

        public bool Other
        {
            get
            {
                return other;
            }
            set
            {
                other = value;
                if (value)
                {
                    // With SettingsOther, Page2 routes to Page3 rather than Page4, so currency and
                    // tax name are entered by hand.
                    wizard.Settings = locator.Get<SettingsOther>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
            }
        }
    }
}
