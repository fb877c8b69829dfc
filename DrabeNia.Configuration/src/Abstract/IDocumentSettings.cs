/*
 * Declares the contract for per-company document layout and wording used on invoices, credit
 * invoices, quotes, proformas, statements and packing slips. It combines three kinds of settings:
 * flags that show or hide blocks and columns, free-text labels for each heading, and page, table
 * and font settings. GetPrefixByID maps a numeric document kind to its number prefix, and Save
 * persists the whole set. DocumentSettings is the implementation shown, and it supplies the
 * defaults.
 */
using DrabeNia.Configuration.Infrastructure;

namespace DrabeNia.Configuration.Abstract
{
    public interface IDocumentSettings
    {
        /// <summary>
        /// DateFormat is a .NET custom date format string; DocumentSettings defaults it to "dd MMMM
        /// yyyy".
        /// </summary>
        string DateFormat { get; set; }
        /// <summary>
        /// The bool members up to ShowTaxNumberUnderBusinessName toggle whether a block, column or
        /// summary line appears. They are independent of the label strings below, so hiding a
        /// column leaves its label untouched.
        /// </summary>
        bool ShowShipingAddress { get; set; }
        bool ShowCompanyDetails { get; set; }
        bool ShowBillingAddressOnTheRight { get; set; }
        bool ShowRowNumberColumn { get; set; }
        bool ShowDiscountColumn { get; set; }
        bool ShowUnitPriceColumn { get; set; }
        bool ShowUnitsColumn { get; set; }
        bool ShowTaxAmountColumn { get; set; }
        bool ShowTaxRateColumn { get; set; }
        bool ShowAmountColumn { get; set; }
        bool ShowDueDate { get; set; }
        bool ShowPaymentTerms { get; set; }
        bool ShowPaymentMethod { get; set; }
        bool ShowSalesman { get; set; }
        bool ShowPurchaseOrder { get; set; }
        bool ShowCurrencyName { get; set; }
        bool ShowCurrencySymbolInSummary { get; set; }
        bool ShowProductDesription { get; set; }
        bool ShowTotal { get; set; }
        bool ShowTaxTotal { get; set; }
        bool ShowSubtotal { get; set; }
        bool ShowPaid { get; set; }
        bool ShowBalanceDue { get; set; }
        bool ShowBankOnInvoice { get; set; }
        bool DiscountInSummary { get; set; }
        bool ShowTopMessage { get; set; }
        bool ShowBottomMessage { get; set; }
        bool ShowTaxNumberUnderBusinessName { get; set; }
        /// <summary>
        /// Label strings for the invoice heading, addresses, summary lines, payment fields and
        /// table columns. DocumentSettings gives them no initializer, so they stay null until
        /// assigned or loaded.
        /// </summary>
        string InvoiceTitleName { get; set; }
        string InvoiceNumber { get; set; }
        string InvoiceDate { get; set; }
        string DueDateName { get; set; }
        string BillingAddressName { get; set; }
        string ShippingAddressName { get; set; }
        string TotalInSummary { get; set; }
        string SubtotalInSummary { get; set; }
        string PaidFieldName { get; set; }
        string BalanceDue { get; set; }
        string PaymentMethod { get; set; }
        string PaymentTerms { get; set; }
        string PaymentDays { get; set; }
        string Salesman { get; set; }
        string PurchaseOrder { get; set; }
        string RowNumberColumn { get; set; }
        string ItemsColumn { get; set; }
        string QuantityColumn { get; set; }
        string UnitsOfMeasureColumn { get; set; }
        string UnitPriceColumn { get; set; }
        string SubtotalColumn { get; set; }
        string TaxRateColumn { get; set; }
        string TaxAmountColumn { get; set; }
        string TotalAmountColumn { get; set; }
        string DiscountColumn { get; set; }
        string ShippingName { get; set; }
        string DiscountName { get; set; }
        /// <summary>
        /// Quote, proforma and credit invoice each have their own title, number, date and purchase
        /// order labels, parallel to the invoice ones.
        /// </summary>
        string QuoteTitleName { get; set; }
        string QuoteNumber { get; set; }
        string QuoteDate { get; set; }
        string QuotePurchaseOrder { get; set; }
        string ProformaTitleName { get; set; }
        string ProformaNumber { get; set; }
        string ProformaDate { get; set; }
        string ProformaPurchaseOrder { get; set; }
        string CreditInvoiceTitleName { get; set; }
        string CreditInvoiceNumber { get; set; }
        string CreditInvoiceDate { get; set; }
        string CreditInvoicePurchaseOrder { get; set; }
        /// <summary>
        /// Statement labels cover the title, the date range, the recipient, the balance total and
        /// each statement column. ShowBankOnStatement is separate from ShowBankOnInvoice.
        /// </summary>
        string StatementTitle { get; set; }
        string StatementInvoiceDateColumn { get; set; }
        string StatementInvoiceNumberColumn { get; set; }
        string StatementAmountColumn { get; set; }
        string StatementPaymentColumn { get; set; }
        string StatementBalanceColumn { get; set; }
        string StatementDateFrom { get; set; }
        string StatementDateTo { get; set; }
        string StatementTo { get; set; }
        string StatementBalanceTotal { get; set; }
        string StatementDateColumn { get; set; }
        string StatementDescriptionColumn { get; set; }
        string StatementInvoiceNoText { get; set; }
        bool ShowBankOnStatement { get; set; }
        /// <summary>
        /// Packing slip wording has its own title, description column, total and message.
        /// </summary>
        string PackingSlipTitle { get; set; }
        string PackingSlipDescriptionColumn { get; set; }
        string PackingSlipTotal { get; set; }
        string PackingSlipMessage { get; set; }
        /// <summary>
        /// One number prefix per document kind; GetPrefixByID selects among these four by id.
        /// </summary>
        string InvoicePrefix { get; set; }
        string ProformaPrefix { get; set; }
        string QuotePrefix { get; set; }
        string CreditInvoicePrefix { get; set; }
        /// <summary>
        /// The numeration formats are strings, one per document kind, and DocumentSettings defaults
        /// each to "1".
        /// </summary>
        string InvoiceNumerationFormat { get; set; }
        string ProformaNumerationFormat { get; set; }
        string QuoteNumerationFormat { get; set; }
        string CreditInvoiceNumerationFormat { get; set; }
        /// <summary>
        /// A single flag that links credit invoice numbering to invoice numbering, in addition to
        /// the separate credit invoice prefix and format.
        /// </summary>
        bool CreditNumerationLinkedToInvoice { get; set; }
        /// <summary>
        /// Bank details are stored as separate strings and shown according to ShowBankOnInvoice or
        /// ShowBankOnStatement.
        /// </summary>
        string BankText { get; set; }
        string BankName { get; set; }
        string AccountName { get; set; }
        string SortCode { get; set; }
        string AccountNumber { get; set; }
        /// <summary>
        /// Table appearance flags for horizontal and vertical lines, the outer border, and padding
        /// with empty rows.
        /// </summary>
        bool ShowHorizontalLines { get; set; }
        bool ShowVerticalLines { get; set; }
        bool ShowTableBorder { get; set; }
        bool ShowEmptyRows { get; set; }
        bool ShowPageNumbering { get; set; }
        /// <summary>
        /// PageSize is a name string and PageHeight a separate number; nothing in this contract
        /// keeps them consistent with each other.
        /// </summary>
        string PageSize { get; set; }
        double PageHeight { get; set; }
        /// <summary>
        /// Each text region of a document has its own font family name and size, paired as
        /// FontFamily then FontSize.
        /// </summary>
        string DocumentTitleFontFamily { get; set; }
        double DocumentTitleFontSize { get; set; }
        string InvoiceDetailsFontFamily { get; set; }
        double InvoiceDetailsFontSize { get; set; }
        string InvoiceAddressNameFontFamily { get; set; }
        double InvoiceAddressNameFontSize { get; set; }
        string BillingAddressFontFamily { get; set; }
        double BillingAddressFontSize { get; set; }
        string TableItemFontFamily { get; set; }
        double TableItemFontSize { get; set; }
        string SummaryFontFamily { get; set; }
        double SummaryFontSize { get; set; }
        string TotalFontFamily { get; set; }
        double TotalFontSize { get; set; }
        string BankFontFamily { get; set; }
        double BankFontSize { get; set; }
        string InvoiceMessageFontFamily { get; set; }
        double InvoiceMessageFontSize { get; set; }
        string PageNumberingFontFamily { get; set; }
        double PageNumberingFontSize { get; set; }
        /// <summary>
        /// MessageTop holds the top message text, and ShowTopMessage separately decides whether it
        /// appears.
        /// </summary>
        string MessageTop { get; set; }
        bool ShowTopMargin { get; set; }

        /// <summary>
        /// An id that matches no document kind yields an empty string in DocumentSettings, not an
        /// exception.
        /// </summary>
        string GetPrefixByID(int id);
        void Save();
    }
}
