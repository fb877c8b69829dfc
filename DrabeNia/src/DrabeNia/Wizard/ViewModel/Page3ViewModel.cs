/*
 * Collects the currency and the tax name, writing each choice into the shared wizard.Settings.
 * SelectedCurrency starts from Settings.CurrencyType on the first read. Currencies offers the
 * fixed Currency.Currencies list, and TaxName starts as the first entry of TaxNames.
 */
using System.Collections.Generic;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Core;
using DrabeNia.Wizard.Abstract;
using da = DrabeNia.Properties.Resources;
using System.Linq;
using DrabeNia.Abstract;

namespace DrabeNia.Wizard.ViewModel
{
    public class Page3ViewModel : BaseViewModel, IWizardPage
    {
	private IWizard wizard;

        public IWizardPage NextPage { get; set; }

        public IWizardPage PreviousPage { get; set; }
	
	private Currency selectedCurrency;
        /// <summary>
        /// The backing field is filled from Settings only while it is null. After that, reads
        /// return the local value and each set writes through to Settings.
        /// </summary>
        public Currency SelectedCurrency { get { if (selectedCurrency == null) { selectedCurrency = wizard.Settings.CurrencyType; } return selectedCurrency; } set { selectedCurrency = value; wizard.Settings.CurrencyType = value; OnPropertyChanged("SelectedCurrency"); } }

        public List<Currency> Currencies { get { return Currency.Currencies; } }

	private string taxName;
        /// <summary>
        /// Any name other than the localized Other entry is copied into three settings. For
        /// example, VAT gives TaxRateColumn "VAT %", TaxAmountColumn "VAT" and TaxName "VAT".
        /// Picking Other changes only the local value, so the earlier settings stay as they were.
        /// </summary>
        public string TaxName { get { if (string.IsNullOrEmpty(taxName)) { taxName = TaxNames.First(); } return taxName; } set { taxName = value; if (value != da.Other) { string _defaultTaxName = value; wizard.Settings.TaxRateColumn = string.Format("{0} %", _defaultTaxName); wizard.Settings.TaxAmountColumn = _defaultTaxName; wizard.Settings.TaxName = _defaultTaxName; }  OnPropertyChanged("TaxName"); } }
        private List<string> taxNames;
        public List<string> TaxNames { get { if (taxNames == null) { taxNames = new List<string> { "TAX", "VAT", "GST", "IVA", "MwST", "BTW", da.Other}; } return taxNames; } }

        public Page3ViewModel(IWizard wizard, IViewModelLocator locator)
        {
            this.wizard = wizard;
	    
        }

        /// <summary>
        /// Reading this property also sets NextPage to Page4ViewModel, so the route is fixed once
        /// the view reads it. The result mirrors ItemsAreTaxed from the settings.
        /// </summary>
        public bool TaxVisibility { get { NextPage = wizard.TabPages.Where(s => s.GetType() == typeof(Page4ViewModel)).First(); if (wizard.Settings.ItemsAreTaxed) { return true; } return false; } }

    }
}
