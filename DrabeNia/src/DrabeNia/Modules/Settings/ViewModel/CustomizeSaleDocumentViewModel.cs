/*
 * Edits the sale-document options, layered on the shared CustomizeDocumentViewModel. Each of the
 * six flags is backed by a nullable field that starts null. The first read copies the value from
 * the injected ICustomizeSaleDocument, and a set overrides it locally without touching the
 * document. Save pushes all six through their getters into the document and then runs the base
 * save, so nothing reaches the document until Save is called.
 */
using DrabeNia.Abstract;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class CustomizeSaleDocumentViewModel : CustomizeDocumentViewModel
    {
        private ICustomizeSaleDocument customizeSaleDocument;
        /// <summary>
        /// The property name differs from the document's: DisplayBankDetails maps to
        /// ShowBankAccountOnInvoice.
        /// </summary>
        private bool? displayBankDetails;
        public bool? showPaymentTerm;
        private bool? showPreviousBalance;
        private bool? showPurchaseOrder;
        private bool? showCustomerMobile;
        private bool? showCustomerTaxNumber;
        public CustomizeSaleDocumentViewModel(ICustomizeSaleDocument saleDocumentsOptions) : base(saleDocumentsOptions)
        {
            this.customizeSaleDocument = saleDocumentsOptions;
        }

        public bool DisplayBankDetails
        {
            get
            {
                // Lazy-load pattern shared by all six properties: null means the value has been
                // neither read nor changed yet.
                if (displayBankDetails == null)
                {
                    displayBankDetails = customizeSaleDocument.ShowBankAccountOnInvoice;
                }
                return displayBankDetails.Value;
            }
            set
            {
                displayBankDetails = value;
            }
        }

        public bool ShowPaymentTerm
        {
            get
            {
                if (showPaymentTerm == null)
                {
                    // Maps to the plural ShowPaymentTerms on the document.
                    showPaymentTerm = customizeSaleDocument.ShowPaymentTerms;
                }
                return showPaymentTerm.Value;
            }
            set
            {
                showPaymentTerm = value;
            }
        }

        public bool ShowPreviousBalance
        {
            get
            {
                if (showPreviousBalance == null)
                {
                    showPreviousBalance = customizeSaleDocument.ShowPreviousBalance;
                }
                return showPreviousBalance.Value;
            }
            set
            {
                showPreviousBalance = value;
            }
        }

        public bool ShowPurchaseOrder
        {
            get
            {
                if (showPurchaseOrder == null)
                {
                    showPurchaseOrder = customizeSaleDocument.ShowPurchaseOrder;
                }
                return showPurchaseOrder.Value;
            }
            set
            {
                showPurchaseOrder = value;
            }
        }

        public bool ShowCustomerMobile
        {
            get
            {
                if (showCustomerMobile == null)
                {
                    showCustomerMobile = customizeSaleDocument.ShowCustomerMobile;
                }
                return showCustomerMobile.Value;
            }
            set
            {
                showCustomerMobile = value;
            }
        }

        public bool ShowCustomerTaxNumber
        {
            get
            {
                if (showCustomerTaxNumber == null)
                {
                    showCustomerTaxNumber = customizeSaleDocument.ShowCustomerTaxNumber;
                }
                return showCustomerTaxNumber.Value;
            }
            set
            {
                showCustomerTaxNumber = value;
            }
        }

        /// <summary>
        /// Reading through the properties rather than the fields means an option the view never
        /// touched is first loaded from the document and then written back unchanged. For example,
        /// with showPreviousBalance still null and the document holding true, the getter loads true
        /// and the assignment writes true.
        /// </summary>
        public override void Save()
        {
            customizeSaleDocument.ShowPaymentTerms = ShowPaymentTerm;
            customizeSaleDocument.ShowPurchaseOrder = ShowPurchaseOrder;
            customizeSaleDocument.ShowBankAccountOnInvoice = DisplayBankDetails;
            customizeSaleDocument.ShowCustomerTaxNumber = ShowCustomerTaxNumber;
            customizeSaleDocument.ShowCustomerMobile = ShowCustomerMobile;
            customizeSaleDocument.ShowPreviousBalance = ShowPreviousBalance;
            // The base save runs after the six sale flags are written, the reverse of the order in
            // CustomizePurchaseDocumentViewModel.Save.
            base.Save();
        }
    }
}
