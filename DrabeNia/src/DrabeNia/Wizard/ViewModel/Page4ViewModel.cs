/*
 * Shows stock control as two separate flags, one to enable and one to disable, and both feed the
 * single EnableStockControl value on the shared wizard.Settings.
 */
using DrabeNia.Core;
using DrabeNia.Wizard.Abstract;

namespace DrabeNia.Wizard.ViewModel
{
    public class Page4ViewModel : BaseViewModel, IWizardPage
    {
        private IWizard wizard;

        public IWizardPage NextPage { get; set; }

        public IWizardPage PreviousPage { get; set; }

	private bool enableStockControl;
        /// <summary>
        /// Only a true value writes through to Settings, and clearing either flag leaves Settings
        /// unchanged. So the flag most recently set to true decides the setting, which starts as
        /// true in WizardBase.
        /// </summary>
        public bool EnableStockControl { get { return enableStockControl; } set { if (value) { wizard.Settings.EnableStockControl = true; } enableStockControl = value; OnPropertyChanged("EnableStockControl"); } }
        private bool disableStockControl;
        public bool DisableStockControl { get { return disableStockControl; } set { if (value) { wizard.Settings.EnableStockControl = false; } disableStockControl = value; OnPropertyChanged("DisableStockControl"); } }

        public Page4ViewModel(IWizard wizard)
        {
            this.wizard = wizard;
        }
    }
}
