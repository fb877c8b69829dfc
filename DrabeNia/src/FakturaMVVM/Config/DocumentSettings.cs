/*
 * Holds the options that shape a printed document: flags for which columns, summary rows, messages
 * and bank details appear, the label text for invoice, quote, proforma, statement and packing slip
 * fields, number prefixes and numbering formats, and a font family and size for each region of the
 * page. Almost every member is a plain auto-property with an initializer, so a new instance starts
 * from these values, and each label string without one starts as null. The only behavior is
 * GetPrefixByID, which turns a numeric document type into its prefix string.
 */
using FakturaMVVM.ViewModel;
using System.Windows;
using System.Xml.Serialization;

namespace FakturaMVVM.Config
{
    /// <summary>
    /// Nothing here is validated: any member can be set to any value, including null strings and
    /// zero or negative font sizes, so code reading these settings must cope with whatever is
    /// stored.
    /// </summary>
    public class DocumentSettings
    {
        // Collumns
        public bool ShowRowNumberColumn { get; set; } = true;
        public bool ShowDiscountColumn { get; set; } = true;
        public bool ShowUnitPriceColumn { get; set; } = true;
        public bool ShowAmountColumn { get; set; } = true;

        public bool ShowCompanyDetails { get; set; } = true;
        public bool ShowShipingAddress { get; set; }
        public bool ShowUnitsColumn { get; set; }
        public bool ShowTaxColumns { get; set; }
        public bool ShowSalesman { get; set; }
        public bool ShowPurchaseOrder { get; set; }
        public bool ShowDueDate { get; set; } = true;
        public bool ShowPaymentTerms { get; set; } = true;

        public bool ShowPaymentMethod { get; set; } = true;

        public bool ShowCurrencyName { get; set; }
        public bool ShowProductDesription { get; set; }
        public bool ShowCurrencySymbolInSummary { get; set; } = true;
        public bool ShowTaxTotal { get; set; }
        public bool ShowTotal { get; set; } = true;
        public bool ShowSubtotal { get; set; } = true;
        public bool ShowPaid { get; set; } = true;
        public bool ShowBalanceDue { get; set; } = true;
        public bool DiscountInSummary { get; set; } = true;

        public bool ShowBankOnInvoice { get; set; }
        public bool ShowTopMessage { get; set; }
        public bool ShowBottomMessage { get; set; } = true;
        public bool ShowTaxNumberUnderBusinessName { get; set; }
        /// <summary>
        /// A prefix and a numeration format exist only for invoices, proformas and quotes;
        /// GetPrefixByID picks among the three prefixes.
        /// </summary>
        public string InvoicePrefix { get; set; } = "V";
        public string ProformaPrefix { get; set; } = "P";
        public string QuotePrefix { get; set; } = "Q";
        public string InvoiceNumerationFormat { get; set; } = "1";
        public string ProformaNumerationFormat { get; set; } = "1";
        public string QuoteNumerationFormat { get; set; } = "1";
        /// <summary>
        /// DateFormat is a public field rather than a property, so WPF data binding, which only
        /// targets properties, cannot bind to it; as a custom date pattern it prints a two-digit
        /// day, the full month name and a four-digit year.
        /// </summary>
        public string DateFormat = "dd MMMM yyyy";
        /// <summary>
        /// The label strings from here down to the packing slip group have no initializer and are
        /// null until assigned, so readers must handle null.
        /// </summary>
        public string InvoiceTitleName { get; set; }

        public string InvoiceNumber { get; set; }

        public string InvoiceDate { get; set; }

        public string DueDateName { get; set; }

        public string BillingAddressName { get; set; }

        public string ShippingAddressName { get; set; }
        public string TotalInSummary { get; set; }
        public string SubtotalInSummary { get; set; }

        public string PaidFieldName { get; set; }

        public string BalanceDue { get; set; }

        public string PaymentMethod { get; set; }
        public string PaymentTerms { get; set; }
        public string PaymentDays { get; set; }

        public string Salesman { get; set; }
        public string PurchaseOrder { get; set; }

        public string RowNumberColumn { get; set; }
        public string ItemsColumn { get; set; }
        public string QuantityColumn { get; set; }
        public string UnitsOfMeasureColumn { get; set; }
        public string UnitPriceColumn { get; set; }
        public string SubtotalColumn { get; set; }
        public string TaxRateColumn { get; set; }
        public string TaxAmountColumn { get; set; }
        public string TotalAmountColumn { get; set; }
        public string DiscountColumn { get; set; }
        public string ShippingName { get; set; }
        public string DiscountName { get; set; }

        public string QuoteTitleName { get; set; }
        public string QuoteNumber { get; set; }
        public string QuoteDate { get; set; }
        public string QuotePurchaseOrder { get; set; }

        public string ProformaTitleName { get; set; }
        public string ProformaNumber { get; set; }
        public string ProformaDate { get; set; }
        public string ProformaPurchaseOrder { get; set; }

        public string StatementTitle { get; set; }
        public string StatementInvoiceDateColumn { get; set; }
        public string StatementInvoiceNumberColumn { get; set; }
        public string StatementAmountColumn { get; set; }
        public string StatementPaymentColumn { get; set; }
        public string StatementBalanceColumn { get; set; }
        public string StatementDateFrom { get; set; }
        public string StatementDateTo { get; set; }
        public string StatementTo { get; set; }
        public string StatementBalanceTotal { get; set; }
        public bool ShowBankOnStatement { get; set; }

        public string PackingSlipTitle { get; set; }
        public string PackingSlipDescriptionColumn { get; set; }
        public string PackingSlipTotal { get; set; }
        public string PackingSlipMessage { get; set; }

        //fonts
        public string PageSize { get; set; } = "A4";
        public double PageHeight { get; set; } = 1056;
        public string DocumentTitleFontFamily { get; set; } = "Segoe UI";
        public double DocumentTitleFontSize { get; set; } = 18;
        public string InvoiceDetailsFontFamily { get; set; } = "Segoe UI";
        public double InvoiceDetailsFontSize { get; set; } = 13;
        public string InvoiceAddressNameFontFamily { get; set; } = "Segoe UI";
        public double InvoiceAddressNameFontSize { get; set; } = 13;
        public string BillingAddressFontFamily { get; set; } = "Tahoma";
        public double BillingAddressFontSize { get; set; } = 14;
        public string TableItemFontFamily { get; set; } = "Segoe UI";
        public double TableItemFontSize { get; set; } = 13;
        public string SummaryFontFamily { get; set; } = "Segoe UI";
        public double SummaryFontSize { get; set; } = 13;
        public string TotalFontFamily { get; set; } = "Tahoma";
        public double TotalFontSize { get; set; } = 14;
        public string BankFontFamily { get; set; } = "Segoe UI";
        public double BankFontSize { get; set; } = 13;
        public string InvoiceMessageFontFamily { get; set; } = "Segoe UI";
        public double InvoiceMessageFontSize { get; set; } = 13;
        public string PageNumberingFontFamily { get; set; } = "Segoe UI";
        public double PageNumberingFontSize { get; set; } = 13;
        public bool ShowVerticalLines { get; set; } = true;
        public bool ShowEmptyRows { get; set; } = true;
        public bool ShowPageNumbering { get; set; } = true;

        /// <summary>
        /// MessageTop has default text, but ShowTopMessage defaults to false, so a new instance
        /// stores the message without the flag that enables it.
        /// </summary>
        public string MessageTop { get; set; } = "This is not VAT invoice.";
        public bool ShowTopMargin { get; set; } = true;

        public string BankText { get; set; }
        public string BankName { get; set; }
        public string AccountName { get; set; }
        public string SortCode { get; set; }
        public string AccountNumber { get; set; }

        /// <summary>
        /// Maps 1 to InvoicePrefix, 3 to ProformaPrefix and 4 to QuotePrefix; 2 and every other id
        /// fall through to an empty string instead of throwing. With defaults, GetPrefixByID(3)
        /// returns P and GetPrefixByID(2) returns an empty string, so joining that prefix to a
        /// number adds nothing.
        /// </summary>
        public string GetPrefixByID(int id)
        {
            switch (id)
            {
                case 1:
                    return this.InvoicePrefix;

                case 3:
                    return this.ProformaPrefix;

                case 4:
                    return this.QuotePrefix;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Both of these table-line flags default to false, unlike ShowVerticalLines, which
        /// defaults to true.
        /// </summary>
        public bool ShowHorizontalLines { get; set; }
        public bool ShowTableBorder { get; set; }
    }
}
