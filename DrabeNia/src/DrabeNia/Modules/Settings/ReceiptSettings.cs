/*
 * Holds the layout flags and numbering parts for receipts, with visibility defaults matching the
 * sales document settings but its own prefix and separator. DocumentType always reports Receipt,
 * and Save serializes the instance to Paths.Instance.ReceiptSettingsPath.
 */
using DrabeNia.Data;
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.Modules.Settings
{
    public class ReceiptSettings : ICustomizeSaleDocument, ICustomizeDocument, ISettingsSave, INumerationSettings
    {
        public bool ShowShipingAddress { get; set; }
        public bool ShowBillingAddressOnTheRight { get; set; }
        public bool ShowCompanyDetails { get; set; } = true;
        public bool ShowCustomerTaxNumber { get; set; }
        public bool ShowCustomerMobile { get; set; }
        public bool ShowRowNumberColumn { get; set; } = true;
        public bool ShowCodeColumn { get; set; }
        public bool ShowQuantityColumn { get; set; } = true;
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
        public bool ShowSalesman { get; set; }
        public bool ShowPurchaseOrder { get; set; }
        public bool ShowDueDate { get; set; } = true;
        public bool ShowPaymentTerms { get; set; } = true;
        public bool ShowPaymentMethod { get; set; } = true;
        public bool ShowCurrencyName { get; set; }
        public bool ShowProductDesription { get; set; }
        public bool ShowTaxTotal { get; set; }
        public bool ShowCurrencySymbolInSummary { get; set; } = true;
        public bool ShowTotal { get; set; } = true;
        public bool ShowSubtotal { get; set; } = true;
        public bool ShowPaid { get; set; } = true;
        public bool ShowBalanceDue { get; set; } = true;
        public bool ShowPreviousBalance { get; set; }
        public bool ShowTotalDue { get; set; } = true;
        /// <summary>
        /// Named ShowBankAccountOnInvoice here, unlike the bank flag in DocumentSettings, so code
        /// copying flags between the two must map this name by hand.
        /// </summary>
        public bool ShowBankAccountOnInvoice { get; set; }
        public bool ShowBottomMessage { get; set; } = true;
        public bool ShowTopMessage { get; set; }
        public bool ShowTaxNumberUnderBusinessName { get; set; }
        /// <summary>
        /// Prefix defaults to "R", NumberSeparator to "-" and NumerationType to 0, while
        /// DateSeparator and Suffix stay null until assigned; how the parts combine is left to the
        /// code that reads them.
        /// </summary>
        public bool ReverseDate { get; set; }
        public string DateSeparator { get; set; }
        public string Prefix { get; set; } = "R";
        public string NumberSeparator { get; set; } = "-";
        public int NumerationType { get; set; }
        public string Suffix { get; set; }
        public bool NumberAtTheEnd { get; set; }

        /// <summary>
        /// Getter only, with no backing value, so every instance reports Receipt whatever was
        /// stored.
        /// </summary>
        public DocumentType DocumentType
        {
            get { return DocumentType.Receipt; }
        }

        /// <summary>
        /// Writes to the receipt path, apart from the DocumentSettings file, so the two can be
        /// saved independently.
        /// </summary>
        public void Save()
        {
            Serialization.Serialize(Paths.Instance.ReceiptSettingsPath, this);
        }
    }
}
