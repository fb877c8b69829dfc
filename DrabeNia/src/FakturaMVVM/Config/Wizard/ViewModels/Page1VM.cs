/*
 * Turns the country chosen on the first wizard page into a settings object. When a country flag is
 * set to true, it creates a fresh settings instance of the matching type and stores it in Wizard.
 * Wizard's setter then passes that object on through the SetWizard callback.
 */
using FakturaMVVM.Core;

namespace FakturaMVVM.Config.Wizard.ViewModels
{
    public class Page1VM : BaseViewModel
    {
        /// <summary>
        /// Must be subscribed before a country is chosen, or the new settings object is not passed
        /// on; it is raised with the object just stored.
        /// </summary>
        public System.Action<WizardBase> SetWizard;
        private WizardBase wizard;
        public WizardBase Wizard
        {
            get => wizard;
            set { 
                wizard = value; 
                SetWizard?.Invoke(this.Wizard);
            }
        }

        #region Bools
        private bool uk;
        public bool UK { get => uk; 
            set { 
                uk = value;
                // Setting a flag to false leaves Wizard unchanged, and picking the same country
                // again replaces it with a new instance.
                if (value) Wizard = new SettingsUK();
                OnPropertyChanged(nameof(UK));
            } }

        private bool usa;
        public bool USA { get => usa; 
            set { 
                usa = value; 
                if (value) Wizard = new SettingsUSA();
                OnPropertyChanged(nameof(USA));
            } }

        private bool australia;
        public bool Australia { get => australia; 
            set { 
                australia = value; 
                if (value) Wizard = new SettingsAustralia();
                OnPropertyChanged(nameof(Australia));
            } }

        private bool germany;
        public bool Germany { get => germany; 
            set { 
                germany = value; 
                if (value) Wizard = new SettingsGermany();
                OnPropertyChanged(nameof(Germany));
            } }

        private bool spain;
        public bool Spain { get => spain; 
            set { 
                spain = value; 
                if (value) Wizard = new SettingsSpain();
                OnPropertyChanged(nameof(Spain));
            } }

        private bool other;
        public bool Other
        { get => other; 
            set { 
                other = value; 
                if (value) Wizard = new SettingsOther(); 
                OnPropertyChanged(nameof(Other));
            } }
        #endregion
    }
}
