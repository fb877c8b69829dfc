/*
 * First wizard page, where the user picks a region through boolean properties bound in the view.
 * Setting a region to true resolves that region's settings object from the locator, stores it as
 * wizard.Settings, and points NextPage at the Page2ViewModel instance found in wizard.TabPages.
 * Europe differs: it sets no settings and routes to the EU country page, where the country is
 * chosen. Setting any property to false only stores the field and raises the change, leaving
 * wizard.Settings and NextPage as they were.
 */
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Modules.Wizard.Abstract;
using DrabeNia.Modules.Wizard.Settings;

namespace DrabeNia.Modules.Wizard.ViewModel
{
    public class Page1ViewModel : BaseViewModel, IWizardPage
    {
        readonly IWizard wizard;
        readonly IViewModelLocator locator;

        /// <summary>
        /// Backing fields for the region choices; no setter here resets the others.
        /// </summary>
        bool usa;
        bool australia;
        bool other;
        bool europe;
        bool iran;
        bool turkey;
        bool israel;

        public Page1ViewModel(IWizard wizard, IViewModelLocator locator)
        {
            this.wizard = wizard;
            this.locator = locator;
        }

        #region IWizardPage

        public IWizardPage NextPage
        {
            get;
            set;
        }

        public IWizardPage PreviousPage
        {
            get;
            set;
        }

        #endregion


        public bool USA
        {
            get { return usa; }
            set
            {
                usa = value;
                if (value)
                {
                    // The settings object is replaced as soon as the box is checked, so a later
                    // check of another region overwrites it; the last region set to true wins.
                    wizard.Settings = locator.Get<SettingsUSA>();
                    // First throws if TabPages holds no object whose exact runtime type is
                    // Page2ViewModel; subclasses do not match the GetType comparison.
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("USA");
            }
        }

        public bool Australia
        {
            get { return australia; }
            set
            {
                australia = value;
                if (value)
                {
                    wizard.Settings = locator.Get<SettingsAustralia>();
                    NextPage = NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Australia");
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
                    // SettingsOther later makes Page2 go on to Page3, where currency and tax name
                    // are entered by hand.
                    wizard.Settings = locator.Get<SettingsOther>();
                    NextPage = NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Other");
            }
        }

        public bool Europe
        {
            get { return europe; }
            set
            {
                europe = value;
                if (value)
                {
                    // No settings are chosen here; wizard.Settings keeps whatever an earlier
                    // choice left until a country is picked on the EU page.
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(PlaceOfBusinesEUViewModel)).First();
                }
                OnPropertyChanged("Europe");
            }
        }

        public bool Iran
        {
            get { return iran; }
            set
            {
                iran = value;
                if (value)
                {
                    wizard.Settings = locator.Get<SettingsIran>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Iran");
            }
        }

        public bool Turkey
        {
            get { return turkey; }
            set
            {
                turkey = value;
                if (value)
                {
                    wizard.Settings = locator.Get<SettingsTurkey>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Turkey");
            }
        }

        public bool Israel
        {
            get { return israel; }
            set
            {
                israel = value;
                if (value)
                {
                    wizard.Settings = locator.Get<SettingsIsrael>();
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Israel");
            }
        }
    }
}
