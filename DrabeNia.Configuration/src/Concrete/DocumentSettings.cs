/*
 * Holds one company's document layout and wording, with defaults for everything except the label
 * strings. Callers assign properties and call Save, which serializes the whole object, defaults
 * included, to the document settings path. GetPrefixByID translates a numeric document kind into
 * the matching prefix property.
 */
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Concrete;
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.Configuration.Concrete
{
    /// <summary>
    /// Every value is an auto-property, so state is just what was assigned or deserialized.
    /// Properties without an initializer are false or null.
    /// </summary>
    public class DocumentSettings : IDocumentSettings
    {
        /// <summary>
        /// The default format renders a date as, for example, "05 March 2024", with the month name
        /// taken from the current culture.
        /// </summary>
        public string DateFormat { get; set; } = "dd MMMM yyyy";
        public bool ShowShipingAddress { get; set; }
        /// <summary>
        /// Only the company details, row number, discount, unit price and amount columns default to
        /// visible. Units, tax amount and tax rate default to hidden.
        /// </summary>
        public bool ShowCompanyDetails { get; set; } = true;
        public bool ShowBillingAddressOnTheRight { get; set; }
        public bool ShowRowNumberColumn { get; set; } = true;
        public bool ShowUnitsColumn { get; set; }
        public bool ShowTaxAmountColumn { get; set; }
        public bool ShowTaxRateColumn { get; set; }
        public bool ShowDiscountColumn { get; set; } = true;
        public bool ShowUnitPriceColumn { get; set; } = true;
        public bool ShowSalesman { get; set; }
        public bool ShowPurchaseOrder { get; set; }
        public bool ShowCurrencyName { get; set; }       
        public bool ShowProductDesription { get; set; }
        public bool ShowAmountColumn { get; set; } = true;
        /// <summary>
        /// Due date, payment terms, payment method, currency symbol, total, subtotal, paid and
        /// balance due all default to shown; the tax total does not.
        /// </summary>
        public bool ShowDueDate { get; set; } = true;
        public bool ShowPaymentTerms { get; set; } = true;
        public bool ShowPaymentMethod { get; set; } = true;
        public bool ShowCurrencySymbolInSummary { get; set; } = true;
        public bool ShowTotal { get; set; } = true;
        public bool ShowTaxTotal { get; set; }
        public bool ShowSubtotal { get; set; } = true;
        public bool ShowPaid { get; set; } = true;
        public bool ShowBalanceDue { get; set; } = true;
        public bool DiscountInSummary { get; set; } = true;
        public bool ShowBankOnInvoice { get; set; }
        public bool ShowTopMessage { get; set; }
        /// <summary>
        /// By default the bottom message is shown and the top message is hidden, even though
        /// MessageTop has default text.
        /// </summary>
        public bool ShowBottomMessage { get; set; } = true;
        public bool ShowTaxNumberUnderBusinessName { get; set; }
        /// <summary>
        /// All label strings from here on have no initializer, so a fresh instance returns null for
        /// them until values are loaded or assigned.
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
        public string CreditInvoiceTitleName { get; set; }
        public string CreditInvoiceNumber { get; set; }
        public string CreditInvoiceDate { get; set; }
        public string CreditInvoicePurchaseOrder { get; set; }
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
        /// <summary>
        /// ShowBankOnStatement defaults to false, like ShowBankOnInvoice.
        /// </summary>
        public bool ShowBankOnStatement { get; set; }
        public string PackingSlipTitle { get; set; }
        public string PackingSlipDescriptionColumn { get; set; }
        public string PackingSlipTotal { get; set; }
        public string PackingSlipMessage { get; set; }
        /// <summary>
        /// InvoicePrefix defaults to an empty string, so by default an invoice prefix cannot be
        /// told apart from the value GetPrefixByID returns for an unknown id.
        /// </summary>
        public string InvoicePrefix { get; set; } = "";
        public string ProformaPrefix { get; set; } = "P";
        public string QuotePrefix { get; set; } = "Q";
        public string CreditInvoicePrefix { get; set; } = "C";
        /// <summary>
        /// All four numeration formats start as "1".
        /// </summary>
        public string InvoiceNumerationFormat { get; set; } = "1";
        public string ProformaNumerationFormat { get; set; } = "1";
        public string QuoteNumerationFormat { get; set; } = "1";
        public string CreditInvoiceNumerationFormat { get; set; } = "1";
        /// <summary>
        /// CreditNumerationLinkedToInvoice defaults to false.
        /// </summary>
        public bool CreditNumerationLinkedToInvoice { get; set; }
        public string BankText { get; set; }
        public string BankName { get; set; }
        public string AccountName { get; set; }
        public string SortCode { get; set; }
        public string AccountNumber { get; set; }
        public bool ShowHorizontalLines { get; set; }
        /// <summary>
        /// Table defaults: vertical lines and empty rows on, horizontal lines and the border off.
        /// </summary>
        public bool ShowVerticalLines { get; set; } = true;
        public bool ShowTableBorder { get; set; }
        public bool ShowEmptyRows { get; set; } = true;
        public bool ShowPageNumbering { get; set; } = true;
        /// <summary>
        /// PageSize and PageHeight are independent defaults, and setting one here does not change
        /// the other.
        /// </summary>
        public string PageSize { get; set; } = "A4";
        public double PageHeight { get; set; } = 1056;
        /// <summary>
        /// Font defaults are "Segoe UI" at 13, except the title at 18 and the billing address and
        /// total at "Tahoma" 14.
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
        public string MessageTop { get; set; } = "This is not VAT invoice.";
        /// <summary>
        /// ShowTopMargin defaults to true.
        /// </summary>
        public bool ShowTopMargin { get; set; } = true;

        /// <summary>
        /// Ids map 1 to invoice, 2 to credit invoice, 3 to proforma and 4 to quote. With defaults,
        /// id 3 returns "P" and id 4 returns "Q". Any other id, including 0 or a negative value,
        /// returns string.Empty.
        /// </summary>
        public string GetPrefixByID(int id)
        {
            if (id == 1) return InvoicePrefix;
            else if (id == 2) return CreditInvoicePrefix;
            else if (id == 3) return ProformaPrefix;
            else if (id == 4) return QuotePrefix;
            else return string.Empty;
        }

        /// <summary>
        /// Writes through Paths.Instance rather than an injected IPaths, so the target file follows
        /// whatever DocumentSettingsPath that shared instance reports at call time.
        /// </summary>
        public void Save()
        {
            Serialization.Serialize(Paths.Instance.DocumentSettingsPath, this);
        }

    }
}
