/*
 * Holds every option for laying out, labelling, numbering and printing sales documents as a flat
 * set of settable properties whose initializers are the defaults. One instance serves both
 * IDocumentSettings and ISalesDocumentOptions, so code reading through either interface sees the
 * same state. Properties with no initializer start as false, 0 or null, so label strings stay null
 * until something assigns them. Save hands the whole object to Serialization.Serialize with
 * Paths.Instance.DocumentSettingsPath; nothing here reads it back.
 */
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// Every property has a public setter, and nothing reaches disk until Save is called.
    /// </summary>
    public class DocumentSettings : IDocumentSettings, ISalesDocumentOptions
    {
        /// <summary>
        /// Visibility flags in this block are false unless an initializer sets true, so a fresh
        /// instance shows company details, the price columns and the summary totals but hides the
        /// shipping address, tax columns and bank details.
        /// </summary>
        public bool ShowShipingAddress { get; set; }
        public bool ShowBillingAddressOnTheRight { get; set; }
        /// <summary>
        /// Custom .NET date pattern: two-digit day, full month name and four-digit year, with the
        /// month name taken from the culture used when formatting.
        /// </summary>
        public string DateFormat { get; set; } = "dd MMMM yyyy";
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
        /// <summary>
        /// The second and third tax rate and amount columns are toggled separately from the first
        /// pair, and all four start hidden.
        /// </summary>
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
        public bool ShowPreviousBalance { get; set; }
        public bool ShowCurrencySymbolInSummary { get; set; } = true;
        public bool ShowTotal { get; set; } = true;
        public bool ShowSubtotal { get; set; } = true;
        public bool ShowPaid { get; set; } = true;
        public bool ShowBalanceDue { get; set; } = true;
        public bool ShowTotalDue { get; set; } = true;
        public bool ShowBankOnInvoice { get; set; }
        public bool ShowBottomMessage { get; set; } = true;
        public bool ShowTopMessage { get; set; }
        public bool ShowTaxNumberUnderBusinessName { get; set; }
        /// <summary>
        /// Invoices start with no prefix, while proforma, quote and credit invoice each default to
        /// a different single letter that tells the kinds apart.
        /// </summary>
        public string InvoicePrefix { get; set; } = "";
        public string ProformaPrefix { get; set; } = "P";
        public string QuotePrefix { get; set; } = "Q";
        public string CreditInvoicePrefix { get; set; } = "C";
        public bool InvoiceSeparator { get; set; } = true;
        public bool ProformaSeparator { get; set; } = true;
        public bool QuotationSeparator { get; set; } = true;
        public bool CreditInvoiceSeparator { get; set; } = true;
        /// <summary>
        /// Numeration formats are kept as strings, each defaulting to "1"; nothing here parses or
        /// checks them.
        /// </summary>
        public string InvoiceNumerationFormat { get; set; } = "1";
        public string ProformaNumerationFormat { get; set; } = "1";
        public string QuoteNumerationFormat { get; set; } = "1";
        public string CreditInvoiceNumerationFormat { get; set; } = "1";
        public bool ShowVerticalLines { get; set; } = true;
        public bool ShowHorizontalLines { get; set; }
        /// <summary>
        /// Thickness is an int, so fractional border widths can't be stored; the colour beside it
        /// is a string that whatever reads it must parse.
        /// </summary>
        public int TableBorderThickness { get; set; } = 1;
        public string TableBorderColor { get; set; } = "#FFD3D3D3";
        public bool ShowEmptyRows { get; set; } = true;
        public bool ShowPageNumbering { get; set; } = true;
        /// <summary>
        /// PageAutoMargins and the four explicit margins are stored independently; setting one does
        /// not change the others.
        /// </summary>
        public bool PageAutoMargins { get; set; } = true;
        /// <summary>
        /// Kept as a plain int rather than a named value, so it serializes as a number; page height
        /// and width are separate fields and are not recomputed when it changes.
        /// </summary>
        public int PageMediaSizeName { get; set; } = 8;
        public double PageHeight { get; set; } = 1122.52;
        public double PageWidth { get; set; } = 793.7;
        public double PageMarginLeft { get; set; } = 20;
        public double PageMarginTop { get; set; } = 20;
        public double PageMarginRight { get; set; } = 20;
        public double PageMarginBottom { get; set; } = 20;
        /// <summary>
        /// Each text region has a font family and a size as a pair; family names are plain strings,
        /// so an unknown name is stored without complaint.
        /// </summary>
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
        public string AmountInWordsFontFamily { get; set; } = "Segoe UI";
        public double AmountInWordsFontSize { get; set; } = 14;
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

        /// <summary>
        /// Label texts for invoice headings, summary lines and table columns have no default, so
        /// they stay null until assigned.
        /// </summary>
        public string InvoiceTitleName { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceDate { get; set; }
        public string DueDateName { get; set; }
        public string BillingAddressName { get; set; }
        public string ShippingAddressName { get; set; }
        public string TotalInSummary { get; set; }
        public string SubtotalInSummary { get; set; }
        public string TotalDueInSummary { get; set; }
        public string PaidFieldName { get; set; }
        public string BalanceDue { get; set; }
        public string PreviousBalance { get; set; }
        public string PaymentMethod { get; set; }
        public string PaymentTerms { get; set; }
        public string PaymentDays { get; set; }
        public string Salesman { get; set; }
        public string PurchaseOrder { get; set; }
        public string AmountInWords { get; set; }
        public string CustomerTaxNumber { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerMobile { get; set; }
        public string RowNumberColumn { get; set; }
        public string CodeColumn { get; set; }
        public string ItemsColumn { get; set; }
        public string QuantityColumn { get; set; }
        public string UnitsOfMeasureColumn { get; set; }
        public string UnitPriceColumn { get; set; }
        public string TotalColumn { get; set; }
        public string TaxRateColumn { get; set; }
        public string TaxAmountColumn { get; set; }
        public string SubtotalColumn { get; set; }
        public string DiscountColumn { get; set; }
        public string Tax2Column { get; set; }
        public string Tax3Column { get; set; }
        public string PercentColumn { get; set; }
        public string AmountColumn { get; set; }
        public string ShippingName { get; set; }
        public string DiscountName { get; set; }
        /// <summary>
        /// The only label here with a default text; it is kept even while ShowTopMessage is false,
        /// and ShowTopMargin is a separate flag.
        /// </summary>
        public string MessageTop { get; set; } = "This is not VAT invoice.";
        public bool ShowTopMargin { get; set; } = true;

        /// <summary>
        /// Title, number, date and purchase order labels repeat for quote, proforma, credit invoice
        /// and receipt, each set independent of the invoice labels.
        /// </summary>
        public string QuoteTitleName { get; set; }
        public string QuoteNumber { get; set; }
        public string QuoteDate { get; set; }
        public string QuotePurchaseOrder { get; set; }
        public string ProformaTitleName { get; set; }
        public string ProformaNumber { get; set; }
        public string ProformaDate { get; set; }
        public string ProformaPurchaseOrder { get; set; }
        public string CreditInvoiceTitleName { get; set; }
        public string CreditInvoiceNumber { get; set; }
        public string CreditInvoiceDate { get; set; }
        public string CreditInvoicePurchaseOrder { get; set; }
        public string ReceiptTitleName { get; set; }
        public string ReceiptNumber { get; set; }
        public string ReceiptDate { get; set; }
        public string ReceiptPurchaseOrder { get; set; }

        /// <summary>
        /// The statement has its own bank flag, separate from ShowBankOnInvoice, so bank details
        /// can appear on one document kind and not the other.
        /// </summary>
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
        public string StatementDateColumn { get; set; }
        public string StatementDescriptionColumn { get; set; }
        public string StatementInvoiceNoText { get; set; }
        public bool ShowBankOnStatement { get; set; }

        public string PackingSlipTitle { get; set; }
        public string PackingSlipDescriptionColumn { get; set; }
        public string PackingSlipTotal { get; set; }
        public string PackingSlipMessage { get; set; }
        public bool CreditNumerationLinkedToInvoice { get; set; }
        /// <summary>
        /// Bank details are free text strings with no format checks.
        /// </summary>
        public string BankText { get; set; }
        public string BankName { get; set; }
        public string AccountName { get; set; }
        public string SortCode { get; set; }
        public string AccountNumber { get; set; }
        public string SelectedPrinterName { get; set; }
        /// <summary>
        /// Off by default; the printer name stays null until assigned.
        /// </summary>
        public bool ThermalPrinterMode { get; set; }

        /// <summary>
        /// Writes the current state to the document settings path; changes are lost if the object
        /// is dropped before this runs, and any exception from the serializer reaches the caller
        /// because none is caught here.
        /// </summary>
        public void Save()
        {
            Serialization.Serialize(Paths.Instance.DocumentSettingsPath, this);
        }
    }
}
