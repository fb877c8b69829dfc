/*
 * Second wizard page, asking whether items are taxed, with the question text taken from the
 * current settings object.
 */
using System.Linq;
using DrabeNia.Core;
using DrabeNia.Modules.Wizard.Abstract;
using DrabeNia.Modules.Wizard.Settings;

namespace DrabeNia.Modules.Wizard.ViewModel
{
    public class Page2ViewModel : BaseViewModel, IWizardPage
    {
        readonly IWizard wizard;

        bool nonTaxedItems;

        public Page2ViewModel(IWizard wizard)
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


        public string Text
        {
            get
            {
                // Reads the override on whichever settings object an earlier page stored, e.g. the
                // two-line GST sentence for Australia.
                return wizard.Settings.MyProductsServicesAreTaxed;
            }
        }

        public bool TaxedItems
        {
            get
            {
                // The getter also sets the route: SettingsOther goes to Page3 for manual currency
                // and tax entry, and every other settings type skips to Page4. NextPage is thus
                // set only once the view reads this property.
                if (wizard.Settings is SettingsOther)
                {
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page3ViewModel)).First();
                }
                else
                {
                    NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page4ViewModel)).First();
                }
                return wizard.Settings.ItemsAreTaxed;
            }
            set
            {
                wizard.Settings.ItemsAreTaxed = value;
            }
        }

        public bool NonTaxedItems
        {
            get
            {
                return nonTaxedItems;
            }
            set
            {
                // Only stores the field; the settings flag changes solely through the TaxedItems
                // setter.
                nonTaxedItems = value;
            }
        }
    }
}
