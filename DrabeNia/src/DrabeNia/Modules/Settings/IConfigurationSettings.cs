/*
 * Holds the application-wide configuration as read-write properties. It covers stock and product
 * rules, currency formatting, custom fields for sales and purchases, which document types and
 * packing slip parts appear, logo and printing options, email defaults, tax rate choice and expiry
 * notifications. Save persists the values and SetDefault restores defaults.
 */
using DrabeNia.Modules.Settings.Serializable;

namespace DrabeNia.Modules.Settings
{
    public interface IConfigurationSettings
    {
        /// <summary>
        /// Product code duplication and negative inventory are each a separate bool rule.
        /// </summary>
        bool AllowDuplicatesInProductCode { get; set; }
        bool AllowInventoryNegative { get; set; }
        /// <summary>
        /// CostingMethod, CalendarType, LogoHorizontalAlignment and the two currency patterns are
        /// plain ints, so nothing in this contract limits their range or names their values.
        /// </summary>
        int CostingMethod { get; set; }
        /// <summary>
        /// Currency formatting is stored in pieces: a culture name, an ISO code, a symbol, two
        /// separators, and positive and negative pattern numbers. These names mirror the currency
        /// members of .NET's NumberFormatInfo.
        /// </summary>
        string CurrencyCulture { get; set; }
        string CurrencyISOCode { get; set; }
        string CurrencySymbol { get; set; }
        string CurrencyDecimalSeparator { get; set; }
        string CurrencyGroupSeparator { get; set; }
        int CurrencyPositivePattern { get; set; }
        int CurrencyNegativePattern { get; set; }
        /// <summary>
        /// CurrencyType is a Currency value from the Serializable namespace, kept beside the string
        /// pieces.
        /// </summary>
        Currency CurrencyType { get; set; }
        /// <summary>
        /// Custom field names come in a sales set and a purchase set, each with one date field and
        /// three text fields. Each field has a matching Use flag and ShowOnInvoice flag further
        /// down.
        /// </summary>
        string CustomDateField { get; set; }
        /// <summary>
        /// CustomFeeButtonSettings is an object that is replaced as a whole, not a flat group of
        /// properties here.
        /// </summary>
        CustomFeeButtonSettings CustomFeeButtonSettings { get; set; }
        string CustomTextField1 { get; set; }
        string CustomTextField2 { get; set; }
        string CustomTextField3 { get; set; }
        int DefaultSalesmanID { get; set; }
        bool IndianStyle { get; set; }
        /// <summary>
        /// UseDenomination is a flag kept with two strings, DenominationInteger and
        /// DenominationDecimal.
        /// </summary>
        bool UseDenomination { get; set; }
        string DenominationDecimal { get; set; }
        string DenominationInteger { get; set; }
        bool ZeroNotDisplayed { get; set; }
        /// <summary>
        /// Each Display flag turns one document type on or off on its own: credit invoice, receipt,
        /// return invoice, invoice, proforma and quote. DisplayLogo sits among them.
        /// </summary>
        bool DisplayCreditInvoice { get; set; }
        bool DisplayReceipt { get; set; }
        bool DisplayReturnInvoice { get; set; }
        bool DisplayInvoice { get; set; }
        bool DisplayLogo { get; set; }
        bool DisplayProforma { get; set; }
        bool DisplayQuote { get; set; }
        /// <summary>
        /// EmailSender and EmailSubject are the stored email defaults.
        /// </summary>
        string EmailSender { get; set; }
        string EmailSubject { get; set; }
        bool IncludeReceiptInReports { get; set; }
        bool EnableSummaryRowForProforma { get; set; }
        bool EnableSummaryRowForQuotation { get; set; }
        string ExternalTemplateName { get; set; }
        bool ShowQuantityDialogWhenBarcodeScan { get; set; }
        bool IncludeAdditionalNoteWhenSearchInvoice { get; set; }
        bool InclusiveTax { get; set; }
        bool IsProductDefault { get; set; }
        int CalendarType { get; set; }
        /// <summary>
        /// LogoHeight, LogoHorizontalAlignment and LogoPath describe the logo, and
        /// ReplaceDefaultLogo appears further down.
        /// </summary>
        int LogoHeight { get; set; }
        int LogoHorizontalAlignment { get; set; }
        string LogoPath { get; set; }
        bool UseImageForProducts { get; set; }
        /// <summary>
        /// NumberFormat is a format string, and QuantityNumberFormat at the end is a separate one
        /// for quantities.
        /// </summary>
        string NumberFormat { get; set; }
        bool ExpiryDateNotification { get; set; }
        /// <summary>
        /// ExpiryDateNotificationDays is an int kept apart from its on/off flag just above it.
        /// </summary>
        int ExpiryDateNotificationDays { get; set; }
        bool OrderInvoicesByNumberColumn { get; set; }
        string PaymentTerm { get; set; }
        bool PrintDocumentAfterWrite { get; set; }
        bool UseBarcodeScanner { get; set; }
        int PrintTemplateID { get; set; }
        string PurchaseCustomDateField { get; set; }
        string PurchaseCustomTextField1 { get; set; }
        string PurchaseCustomTextField2 { get; set; }
        string PurchaseCustomTextField3 { get; set; }
        bool ReplaceDefaultLogo { get; set; }
        bool RightToLeftTextDirection { get; set; }
        bool ShowAllTransaction { get; set; }
        bool ShowAmountInWordsOnDocuments { get; set; }
        bool ShowCurrency { get; set; }
        bool ShowCustomers { get; set; }
        bool ShowOnInvoiceCustomDateField { get; set; }
        bool ShowOnInvoiceCustomTextField1 { get; set; }
        bool ShowOnInvoiceCustomTextField2 { get; set; }
        bool ShowOnInvoiceCustomTextField3 { get; set; }
        bool ShowOnInvoicePurchaseCustomDateField { get; set; }
        bool ShowOnInvoicePurchaseCustomTextField1 { get; set; }
        bool ShowOnInvoicePurchaseCustomTextField2 { get; set; }
        bool ShowOnInvoicePurchaseCustomTextField3 { get; set; }
        /// <summary>
        /// Each ShowOnPackingSlip flag selects one part shown on packing slips, such as a column,
        /// the message, the purchase order, the due date or the total row.
        /// </summary>
        bool ShowOnPackingSlipRowNumberColumn { get; set; }
        bool ShowOnPackingSlipDescriptionColumn { get; set; }
        bool ShowOnPackingSlipInvoiceMessage { get; set; }
        bool ShowOnPackingSlipPurchaseOrder { get; set; }
        bool ShowOnPackingSlipDueDate { get; set; }
        bool ShowOnPackingSlipTotalRow { get; set; }
        bool ShowOthers { get; set; }
        bool ShowPostalCodeBeforeCity { get; set; }
        bool ShowSuppliers { get; set; }
        int StartID { get; set; }
        /// <summary>
        /// Each of the three tax rates is picked by an ID and switched by the UseTaxRate flag with
        /// the same number 1 to 3.
        /// </summary>
        int TaxRate1ID { get; set; }
        int TaxRate2ID { get; set; }
        int TaxRate3ID { get; set; }
        /// <summary>
        /// TextOnDocumentsLanguage is a string naming the language of document text.
        /// </summary>
        string TextOnDocumentsLanguage { get; set; }
        /// <summary>
        /// UseCustomCurrencySettings is a single flag kept apart from the currency pieces above.
        /// </summary>
        bool UseCustomCurrencySettings { get; set; }
        bool UseCustomDateField { get; set; }
        bool UseCustomTextField1 { get; set; }
        bool UseCustomTextField2 { get; set; }
        bool UseCustomTextField3 { get; set; }
        bool UsePurchaseCustomDateField { get; set; }
        bool UsePurchaseCustomTextField1 { get; set; }
        bool UsePurchaseCustomTextField2 { get; set; }
        bool UsePurchaseCustomTextField3 { get; set; }
        /// <summary>
        /// UseStockControl is a separate flag from AllowInventoryNegative.
        /// </summary>
        bool UseStockControl { get; set; }
        bool UseTaxRate1 { get; set; }
        bool UseTaxRate2 { get; set; }
        bool UseTaxRate3 { get; set; }
        string QuantityNumberFormat { get; set; }

        /// <summary>
        /// Property setters only change values; Save is the call that persists them.
        /// </summary>
        void Save();

        /// <summary>
        /// SetDefault is a separate call from Save.
        /// </summary>
        void SetDefault();
    }
}
