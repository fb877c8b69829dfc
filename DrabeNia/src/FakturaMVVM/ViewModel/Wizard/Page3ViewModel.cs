/*
 * Lets the user pick a currency and a tax name on a wizard page. Both values are written straight
 * into the shared wizard settings reached through IWizard, so the settings follow each pick as it
 * is made. TaxVisibility is computed on every read from the ItemsAreTaxed setting, which an
 * earlier page stores.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FakturaMVVM.Config;
using FakturaMVVM.Core;
using FakturaMVVM.Properties;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class Page3ViewModel : BaseViewModel, IWizardPage
    {
        public Page3ViewModel(IWizard wizard)
        {
            _wizard = wizard;
        }

        public bool NextPage { get; set; } = true;

        private IWizard _wizard;

        private Currency _selectedCurrency;

        public Currency SelectedCurrency
        {
            get
            {
                // On first read this falls back to the currency already held in the settings, so
                // the page opens on the stored choice. If that value is null, it is read again on
                // each access.
                if (_selectedCurrency == null)
                {
                    _selectedCurrency = _wizard.Wizard.CurrencyType;
                }
                return _selectedCurrency;
            }
            set
            {
                _selectedCurrency = value;
                _wizard.Wizard.CurrencyType = value;
                OnPropertyChanged(nameof(SelectedCurrency));
            }
        }

        public List<Currency> Currencies => Currency.Currencies;

        private string _taxName;

        public string TaxName
        {
            get
            {
                // A null or empty name becomes the first list entry, "TAX". Only the field changes
                // here, and the settings are not touched until the setter runs.
                if (string.IsNullOrEmpty(_taxName))
                {
                    _taxName = TaxNames.First();
                }
                return _taxName;
            }
            set
            {
                _taxName = value;
                // Picking the Other entry leaves the previous tax column names in the settings.
                // Picking "VAT", for example, sets the rate column to "VAT %" and sets both the
                // amount column and the tax name to "VAT".
                if (value != Resources.Other)
                {
                    var name = value;
                    _wizard.Wizard.TaxRateColumn = $"{name} %";
                    _wizard.Wizard.TaxAmountColumn = name;
                    _wizard.Wizard.TaxName = name;
                }
                OnPropertyChanged(nameof(TaxName));
            }
        }

        private List<string> _taxNames;

        public List<string> TaxNames
        {
            get
            {
                // The list is built once and then reused, and Other is always its last entry.
                if (_taxNames == null)
                {
                    _taxNames = new List<string>()
                    {
                        "TAX", "VAT", "GST", "IVA", "MwST", Resources.Other
                    };
                }
                return _taxNames;
            }
        }

        public Visibility TaxVisibility
        {
            get
            {
                // The tax controls are hidden unless the settings say items are taxed.
                if (_wizard.Wizard.ItemsAreTaxed) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
    }
}
