/*
 * View model for sale-document display options: bank details, payment terms, previous balance,
 * purchase order, and customer phone, mobile and tax number. Each flag is cached in a nullable
 * field that is filled from the options object on first read, and its setter changes only that
 * cached value. Save writes all seven flags back through their getters and then runs the inherited
 * save.
 */
using DrabeNia.Abstract;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class SaleDocumentOptionsViewModel : DocumentOptionsViewModel
    {
        private ISalesDocumentOptions _saleDocumentOptions;

        public SaleDocumentOptionsViewModel(ISalesDocumentOptions saleDocumentsOptions)
        {
            // The base field and the typed field hold the same object, so inherited members and
            // these flags act on one options instance.
            documentOptions = saleDocumentsOptions;
            _saleDocumentOptions = saleDocumentsOptions;
        }

        private bool? displayBankDetails;
        public bool DisplayBankDetails
        {
            get
            {
                // Null means not loaded yet. The first read copies the stored value, and later
                // reads return the cached copy, so any change made to the options object after
                // that is not seen.
                if (!displayBankDetails.HasValue)
                {
                    displayBankDetails = _saleDocumentOptions.ShowBankOnInvoice;
                }
                return displayBankDetails.Value;
            }
            set
            {
                displayBankDetails = value;
                OnPropertyChanged("DisplayBankDetails");
            }
        }

        public bool? showPaymentTerm;
        public bool ShowPaymentTerm
        {
            get
            {
                if (!showPaymentTerm.HasValue)
                {
                    showPaymentTerm = _saleDocumentOptions.ShowPaymentTerms;
                }
                return showPaymentTerm.Value;
            }
            set
            {
                showPaymentTerm = value;
                OnPropertyChanged("ShowPaymentTerm");
            }
        }

        private bool? showPreviousBalance;
        public bool ShowPreviousBalance
        {
            get
            {
                if (!showPreviousBalance.HasValue)
                {
                    showPreviousBalance = _saleDocumentOptions.ShowPreviousBalance;
                }
                return showPreviousBalance.Value;
            }
            set
            {
                showPreviousBalance = value;
                OnPropertyChanged("ShowPreviousBalance");
            }
        }

        private bool? showPurchaseOrder;
        public bool ShowPurchaseOrder
        {
            get
            {
                if (!showPurchaseOrder.HasValue)
                {
                    showPurchaseOrder = _saleDocumentOptions.ShowPurchaseOrder;
                }
                return showPurchaseOrder.Value;
            }
            set
            {
                showPurchaseOrder = value;
                OnPropertyChanged("ShowPurchaseOrder");
            }
        }

        private bool? showCustomerPhone;
        public bool ShowCustomerPhone
        {
            get
            {
                if (!showCustomerPhone.HasValue)
                {
                    showCustomerPhone = _saleDocumentOptions.ShowCustomerPhoneNumber;
                }
                return showCustomerPhone.Value;
            }
            set
            {
                // The three customer flags raise no PropertyChanged, unlike the others, so bound
                // controls are not refreshed when these values are set in code.
                showCustomerPhone = value;
            }
        }

        private bool? showCustomerMobile;
        public bool ShowCustomerMobile
        {
            get
            {
                if (!showCustomerMobile.HasValue)
                {
                    showCustomerMobile = _saleDocumentOptions.ShowCustomerMobile;
                }
                return showCustomerMobile.Value;
            }
            set
            {
                showCustomerMobile = value;
            }
        }

        private bool? showCustomerTaxNumber;
        public bool ShowCustomerTaxNumber
        {
            get
            {
                if (!showCustomerTaxNumber.HasValue)
                {
                    showCustomerTaxNumber = _saleDocumentOptions.ShowCustomerTaxNumber;
                }
                return showCustomerTaxNumber.Value;
            }
            set
            {
                showCustomerTaxNumber = value;
            }
        }

        public override void Save()
        {
            // Values are written through the getters, so a flag that was never shown writes back
            // its stored value and not a default false.
            _saleDocumentOptions.ShowPaymentTerms = ShowPaymentTerm;
            _saleDocumentOptions.ShowPurchaseOrder = ShowPurchaseOrder;
            _saleDocumentOptions.ShowBankOnInvoice = DisplayBankDetails;
            _saleDocumentOptions.ShowCustomerPhoneNumber = ShowCustomerPhone;
            _saleDocumentOptions.ShowCustomerTaxNumber = ShowCustomerTaxNumber;
            _saleDocumentOptions.ShowCustomerMobile = ShowCustomerMobile;
            _saleDocumentOptions.ShowPreviousBalance = ShowPreviousBalance;

            // The inherited save runs last, after all seven flags are set on the options object.
            // In DocumentSettingsViewModel, this object is the DocumentSettings that class saves
            // once this call returns.
            base.Save();
        }
    }
}
