/*
 * Wizard page where the user picks a country of business. When a country flag is set to true, its
 * setter replaces the shared wizard's Wizard object with a new settings instance for that country.
 * It also points NextPage at the wizard's Page2ViewModel page. Setting a flag to false only stores
 * it. The IWizard passed to the constructor must be in place before any flag is set, because every
 * setter dereferences it.
 */
using System.Linq;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class PlaceOfBusinesEUViewModel: Core.BaseViewModel, IWizardPage
    {
        private IWizard wizard;
        
        private bool uk;
        private bool germany;
        private bool italy;
        private bool ireand;
        private bool belgium;
        private bool other;

        /// <summary>
        /// Stays unset until a country is chosen; the flag setters fill it in.
        /// </summary>
        public IWizardPage NextPage { get; set; }
        
        public IWizardPage PreviousPage { get; set; }        
        
        public bool UK
        {
            get
            {
                return this.uk;
            }
            set
            {
                this.uk = value;
                // Each true assignment builds a fresh settings object, so values set on the
                // previous one, such as ItemsAreTaxed, are not carried over.
                if (value)
                {
                    this.wizard.Wizard = new SettingsUK();
                    // Matches the exact runtime type, so a subclass of Page2ViewModel would not be
                    // found; First throws if TabPages has no such page.
                    this.NextPage = this.wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("UK");
            }
        }

        public bool Germany
        {
            get
            {
                return this.germany;
            }
            set
            {
                this.germany = value;
                if (value)
                {
                    this.wizard.Wizard = new SettingsGermany();
                    this.NextPage = this.wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Germany");
            }
        }

        public bool Italy
        {
            get
            {
                return this.italy;
            }
            set
            {
                this.italy = value;
                if (value)
                {
                    this.wizard.Wizard = new SettingsItaly();
                    this.NextPage = this.wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Italy");
            }
        }

        public bool Ireland
        {
            get
            {
                return this.ireand;
            }
            set
            {
                this.ireand = value;
                if (value)
                {
                    this.wizard.Wizard = new SettingsIreland();
                    this.NextPage = this.wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Ireland");
            }
        }

        public bool Belgium
        {
            get
            {
                return this.belgium;
            }
            set
            {
                this.belgium = value;
                if (value)
                {
                    this.wizard.Wizard = new SettingsBelgium();
                    this.NextPage = this.wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Belgium");
            }
        }

        public bool Other
        {
            get
            {
                return this.other;
            }
            set
            {
                this.other = value;
                if (value)
                {
                    // Other uses SettingsOther, whose currency comes from the current culture
                    // rather than a fixed code.
                    this.wizard.Wizard = new SettingsOther();
                    this.NextPage = this.wizard.TabPages.Where(s => s.GetType() == typeof(Page2ViewModel)).First();
                }
                OnPropertyChanged("Other");
            }
        }

        /// <summary>
        /// Stores the wizard whose Wizard and TabPages the flag setters write and read.
        /// </summary>
        public PlaceOfBusinesEUViewModel(IWizard wizard)
        {
            this.wizard = wizard;
        }
    }
}
