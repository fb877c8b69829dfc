/*
 * Records on this wizard page whether the user's products and services are taxed, using two option
 * flags. Only the TaxedItems choice is written into the shared wizard settings, which are reached
 * through the IWizard passed in.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Properties;

namespace FakturaMVVM.ViewModel.Wizard
{
    public class Page2ViewModel : BaseViewModel, IWizardPage
    {
        private IWizard _wizard;

        public Page2ViewModel(IWizard wizard)
        {
            _wizard = wizard;
        }

        public bool NextPage { get; set; }

        public string Text => _wizard.Wizard.MyProductsServicesAreTaxed;

        private bool _taxedItems;

        public bool TaxedItems
        {
            get { return _taxedItems; }
            set
            {
                // This writes through to the shared settings. Page3ViewModel reads ItemsAreTaxed
                // from there to decide whether its tax controls are shown.
                _wizard.Wizard.ItemsAreTaxed = value;
                _taxedItems = value;
                OnPropertyChanged(nameof(TaxedItems));
                // Once either flag is set, NextPage stays true, because nothing here resets it.
                // The wizard's Next command checks this flag.
                NextPage = true;
            }
        }

        private bool _nonTaxedItems;

        public bool NonTaxedItems
        {
            get { return _nonTaxedItems; }
            set
            {
                _nonTaxedItems = value;
                OnPropertyChanged(nameof(NonTaxedItems));
                NextPage = true;
            }
        }
    }
}
