/*
 * Lets the user choose on the last wizard page whether stock control is on, using two option
 * flags. Each setter stores its own flag and marks the page complete, which lets the wizard's
 * Finish command run.
 */
using FakturaMVVM.Core;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class Page4ViewModel : BaseViewModel, IWizardPage
    {
        private IWizard _wizard;
        public Page4ViewModel(IWizard wizard)
        {
            _wizard = wizard;
        }

        public bool NextPage { get; set; }

        private bool _enableStockControl;

        public bool EnableStockControl
        {
            get { return _enableStockControl; }
            set
            {
                // Only a true value writes to the settings. When the other option is chosen and
                // this flag is cleared, the other setter's value stays in place.
                if (value == true)
                {
                    _wizard.Wizard.EnableStockControl = true;
                }
                _enableStockControl = value;
                OnPropertyChanged(nameof(EnableStockControl));
                // NextPage is never reset to false. Finish is enabled once any choice has been
                // made.
                NextPage = true;
            }
        }

        private bool _disableStockControl;

        public bool DisableStockControl
        {
            get { return _disableStockControl; }
            set
            {
                if (value == true)
                {
                    _wizard.Wizard.EnableStockControl = false;
                }
                _disableStockControl = value;
                OnPropertyChanged(nameof(DisableStockControl));
                NextPage = true;
            }
        }
    }
}
