/*
 * Manual setup page reached for the other region: the user picks a currency and a tax name, and
 * each choice is written straight into wizard.Settings. Its NextPage is set to Page4 when the view
 * reads TaxVisibility, which also reports whether tax fields apply.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Wizard.Abstract;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Wizard.ViewModel
{
    public class Page3ViewModel : BaseViewModel, IWizardPage
    {
        readonly IWizard wizard;

        Currency selectedCurrency;
        string taxName;
        List<string> taxNames;

        public Page3ViewModel(IWizard wizard, IViewModelLocator locator)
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


        public Currency SelectedCurrency
        {
            get
            {
                // Null means nothing picked yet, so the settings' current currency is shown
                // instead.
                if (selectedCurrency == null)
                {
                    selectedCurrency = wizard.Settings.CurrencyType;
                }
                return selectedCurrency;
            }
            set
            {
                selectedCurrency = value;
                wizard.Settings.CurrencyType = value;
                OnPropertyChanged("SelectedCurrency");
            }
        }

        public List<Currency> Currencies
        {
            get
            {
                // Exposes the shared Currency.Currencies list itself, the same one the country
                // settings search.
                return Currency.Currencies;
            }
        }

        public string TaxName
        {
            get
            {
                // With nothing chosen the first entry, "TAX", is shown, but the settings are not
                // written until the setter runs.
                if (string.IsNullOrEmpty(taxName))
                {
                    taxName = TaxNames.First();
                }
                return taxName;
            }
            set
            {
                taxName = value;
                // Choosing Resources.Other stores the name locally but leaves the settings' tax
                // names unchanged. For "VAT" the columns become "VAT %" and "VAT".
                if (value != Resources.Other)
                {
                    var taxNameResult = value;
                    wizard.Settings.TaxRateColumn = string.Format("{0} %", taxNameResult);
                    wizard.Settings.TaxAmountColumn = taxNameResult;
                    wizard.Settings.TaxName = taxNameResult;
                }
                OnPropertyChanged("TaxName");
            }
        }

        public List<string> TaxNames
        {
            get
            {
                if (taxNames == null)
                {
                    // Built once; Resources.Other is last so it appears as the final option.
                    taxNames = new List<string>() { "TAX", "VAT", "GST", "IVA", "MwST", "BTW", Resources.Other };
                }
                return taxNames;
            }
        }

        public bool TaxVisibility
        {
            get
            {
                // Reading this property is what enables Next on this page.
                NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page4ViewModel)).First();
                if (wizard.Settings.ItemsAreTaxed)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
