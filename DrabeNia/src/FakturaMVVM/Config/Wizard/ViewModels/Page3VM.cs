/*
 * Backs the third wizard page, where the currency and the tax name are picked. Both choices are
 * written straight into the shared settings object. The currency starts from the value already in
 * that object, and the tax name starts from the first entry in the list.
 */
using System.Collections.Generic;
using System.Linq;
using FakturaMVVM.Core;
using FakturaMVVM.Properties;
using System.Windows;

namespace FakturaMVVM.Config.Wizard.ViewModels
{
    public class Page3VM : BaseViewModel
    {
        public WizardBase Wizard { get; set; }
        private Currency selectedCurrency;
        public Currency SelectedCurrency
        {
            get
            {
                if (selectedCurrency == null)
                    selectedCurrency = Wizard.CurrencyType;
                return selectedCurrency;
            }
            set { selectedCurrency = value; Wizard.CurrencyType = value; OnPropertyChanged(nameof(SelectedCurrency)); }
        }
        public List<Currency> Currencies => Currency.Currencies;


        private string taxName;
        public string TaxName
        {
            get
            {
                // This default only fills the field; Wizard's tax fields change only through the
                // setter.
                if (string.IsNullOrEmpty(taxName))
                    taxName = TaxNames.First();
                return taxName;
            }
            set
            {
                taxName = value;
                if (value != Resources.Other)
                {
                    string taxValue = value;
                    // For example, choosing VAT gives the column headers "VAT %" and "VAT" and the
                    // tax name "VAT"; choosing Other leaves all three Wizard fields as they were.
                    Wizard.TaxRateColumn = $"{taxValue} %";
                    Wizard.TaxAmountColumn = taxValue;
                    Wizard.TaxName = taxValue;
                }
                OnPropertyChanged(nameof(TaxName));
            }
        }

        private List<string> taxNames;
        public List<string> TaxNames
        {
            get
            {
                if (taxNames == null)
                    taxNames =
                        new List<string>() { "TAX", "VAT", "GST", "IVA", "MwST", Resources.Other };
                return taxNames;
            }
        }

        public Visibility TaxVisibility
        {
            get
            {
                // Reads the answer given on the previous page, so the tax controls show only when
                // items were marked as taxed.
                if (Wizard.ItemsAreTaxed)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Page3VM(WizardBase wizard)
        {
            Wizard = wizard;
        }
    }
}
