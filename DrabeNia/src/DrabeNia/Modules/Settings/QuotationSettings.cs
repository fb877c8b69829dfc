/*
 * Holds the display and numbering options for quotations and saves them through
 * Serialization.Serialize to the quotation settings path. It reports DocumentType.Quotation so
 * that code working through the shared interfaces can tell it apart. All state is in
 * auto-properties with initializer defaults, and nothing is written until Save.
 */
using DrabeNia.Data;
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// Has the same flags and numbering fields as the invoice and proforma settings. It differs
    /// only in the Prefix default, the document type and the save path.
    /// </summary>
    public class QuotationSettings : ICustomizeSaleDocument, INumerationSettings
    {
        public bool ShowCompanyDetails { get; set; } = true;
        public bool ShowShipingAddress { get; set; }
        public bool ShowBillingAddressOnTheRight { get; set; }
        public bool ShowCustomerTaxNumber { get; set; }
        public bool ShowCustomerMobile { get; set; }

        public bool ShowRowNumberColumn { get; set; } = true;
        public bool ShowQuantityColumn { get; set; } = true;
        public bool ShowCodeColumn { get; set; }
        public bool ShowUnitsColumn { get; set; }
        public bool ShowDiscountColumn { get; set; } = true;
        public bool ShowUnitPriceColumn { get; set; } = true;
        public bool ShowSubtotalColumn { get; set; } = true;
        public bool ShowTaxAmountColumn { get; set; }
        public bool ShowTaxRateColumn { get; set; }
        public bool ShowTaxRate2Column { get; set; }
        public bool ShowTax2AmountColumn { get; set; }
        public bool ShowTaxRate3Column { get; set; }
        public bool ShowTax3AmountColumn { get; set; }
        public bool ShowTotalColumn { get; set; } = true;

        /// <summary>
        /// Due date, payment terms and payment method start enabled. Salesman and purchase order
        /// start disabled.
        /// </summary>
        public bool ShowDueDate { get; set; } = true;
        public bool ShowPaymentTerms { get; set; } = true;
        public bool ShowSalesman { get; set; }
        public bool ShowPaymentMethod { get; set; } = true;
        public bool ShowPurchaseOrder { get; set; }

        public bool ShowCurrencySymbolInSummary { get; set; } = true;
        public bool ShowCurrencyName { get; set; }
        public bool ShowTotal { get; set; } = true;
        public bool ShowSubtotal { get; set; } = true;
        public bool ShowTaxTotal { get; set; }
        public bool ShowPaid { get; set; } = true;
        /// <summary>
        /// Previous balance and bank account start hidden, while paid, balance due and total due
        /// start shown.
        /// </summary>
        public bool ShowPreviousBalance { get; set; }
        public bool ShowBalanceDue { get; set; } = true;
        public bool ShowTotalDue { get; set; } = true;
        public bool ShowBankAccountOnInvoice { get; set; }

        public bool ShowTopMessage { get; set; }
        public bool ShowBottomMessage { get; set; } = true;
        public bool ShowProductDesription { get; set; }
        public bool ShowTaxNumberUnderBusinessName { get; set; }

        public bool ReverseDate { get; set; }
        public string DateSeparator { get; set; }
        public int NumerationType { get; set; }
        /// <summary>
        /// Starts as "Q", with "-" as the default NumberSeparator. Suffix starts as null and
        /// NumberAtTheEnd starts as false.
        /// </summary>
        public string Prefix { get; set; } = "Q";
        public string NumberSeparator { get; set; } = "-";
        public string Suffix { get; set; }
        public bool NumberAtTheEnd { get; set; }

        /// <summary>
        /// Constant value, with no setter.
        /// </summary>
        public DocumentType DocumentType
        {
            get { return DocumentType.Quotation; }
        }

        /// <summary>
        /// Resolves the quotation path through Paths.Instance on each call.
        /// </summary>
        public void Save()
        {
            Serialization.Serialize(Paths.Instance.QuotationSettingsPath, this);
        }
    }
}
