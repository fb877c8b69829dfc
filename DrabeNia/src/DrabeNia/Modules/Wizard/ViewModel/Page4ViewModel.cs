/*
 * Final wizard page, choosing stock control through two booleans. Only a true value writes the
 * settings flag, so the last option set to true decides it; false just updates the local field.
 * NextPage is never set, so it stays null and Next is disabled, while the wizard's Finish is
 * enabled on this page.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Modules.Wizard.Abstract;

namespace DrabeNia.Modules.Wizard.ViewModel
{
    public class Page4ViewModel : BaseViewModel, IWizardPage
    {
        readonly IWizard wizard;

        bool enableStockControl;
        bool disableStockControl;

        public Page4ViewModel(IWizard wizard)
        {
            this.wizard = wizard;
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


        public bool EnableStockControl
        {
            get
            {
                return enableStockControl;
            }
            set
            {
                // Unchecking leaves wizard.Settings.EnableStockControl as it was.
                if (value)
                {
                    wizard.Settings.EnableStockControl = true;
                }
                enableStockControl = value;
                OnPropertyChanged("EnableStockControl");
            }
        }

        public bool DisableStockControl
        {
            get
            {
                return disableStockControl;
            }
            set
            {
                if (value)
                {
                    // Writing false here is the only path in this page that turns stock control
                    // off.
                    wizard.Settings.EnableStockControl = false;
                }
                disableStockControl = value;
                OnPropertyChanged("DisableStockControl");
            }
        }
    }
}
