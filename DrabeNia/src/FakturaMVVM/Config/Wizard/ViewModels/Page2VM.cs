/*
 * Backs the second wizard page, where the user says whether their products or services are taxed.
 * Both options write the answer into the shared settings object and raise TaxedChanged, so a
 * listener can tell that a choice has been made.
 */
using System;
using FakturaMVVM.Core;

namespace FakturaMVVM.Config.Wizard.ViewModels
{
    public class Page2VM : BaseViewModel
    {
        public System.Action TaxedChanged;

        public WizardBase Wizard { get; set; }

        private string text;
        public string Text
        {
            get
            {
                // UK and Australia settings get a second line naming VAT or GST; every other
                // settings type shows only the resource text.
                if (Wizard is SettingsUK) text = string.Format("{0} {1} (Business is registered for VAT)", FakturaMVVM.Properties.MessageResources.My_products_services_are_taxed, Environment.NewLine);
                else if (Wizard is SettingsAustralia) text = string.Format("{0} {1} (Business is registered for GST)", FakturaMVVM.Properties.MessageResources.My_products_services_are_taxed, Environment.NewLine);
                else text = FakturaMVVM.Properties.MessageResources.My_products_services_are_taxed;

                return text;
            }
            set { text = value; OnPropertyChanged(nameof(Text)); }
        }

        private bool taxedItems;
        /// <summary>
        /// My products/services are taxed
        /// </summary>
        public bool TaxedItems
        {
            get => taxedItems;
            set
            {
                // The assigned value is not read: any assignment marks items as taxed both here
                // and in Wizard, and clears the other option.
                taxedItems = Wizard.ItemsAreTaxed = true;
                nonTaxedItems = false;
                OnPropertyChanged(nameof(TaxedItems)); OnPropertyChanged(nameof(NonTaxedItems));
                TaxedChanged?.Invoke();
            }
        }


        private bool nonTaxedItems;
        /// <summary>
        /// My products/services are NOT taxed
        /// </summary>  
        public bool NonTaxedItems
        {
            get => nonTaxedItems;
            set
            {
                nonTaxedItems = true;
                // Likewise, any assignment marks items as untaxed in both places.
                taxedItems = Wizard.ItemsAreTaxed = false;
                OnPropertyChanged(nameof(NonTaxedItems));
                OnPropertyChanged(nameof(TaxedItems));
                TaxedChanged?.Invoke();
            }
        }

        public Page2VM(WizardBase wizard)
        {
            // Wizard must not be null, since both options write to it.
            Wizard = wizard;
        }
    }
}
