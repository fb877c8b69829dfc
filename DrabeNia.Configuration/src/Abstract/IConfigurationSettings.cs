/*
 * Declares the application-wide settings contract: currency and discount rules, logo display,
 * document printing and text direction, which contact groups and document types are shown, stock
 * control, and up to three custom text fields plus one custom date field. Callers read and assign
 * the properties, then call Save to persist them, or call SetDefault to reset them.
 */
using DrabeNia.Configuration.Infrastructure;

namespace DrabeNia.Configuration.Abstract
{
    public interface IConfigurationSettings
    {
        /// <summary>
        /// Currency comes from DrabeNia.Configuration.Infrastructure, so that enum or type decides
        /// which currency values are allowed.
        /// </summary>
        Currency CurrencyType { get; set; }
        bool DiscountBeforeTax { get; set; }
        /// <summary>
        /// DiscountBeforeTax, DiscountPercent and DiscountType are separate values, so a change to
        /// one does not update the others.
        /// </summary>
        decimal DiscountPercent { get; set; }
        int DiscountType { get; set; }
        bool DisplayLogo { get; set; }
        string LogoPath { get; set; }
        bool ReplaceDefaultLogo { get; set; }
        string PaymentTerm { get; set; }
        bool PrintDocumentAfterWrite { get; set; }
        bool ShowPostalCodeBeforeCity { get; set; }
        bool ShowCurrencySymbolBeforeDigits { get; set; }
        bool DotDecimalSeparator { get; set; }
        int PrintTemplateID { get; set; }
        double LogoHeight { get; set; }
        bool ShowCurrency { get; set; }
        int LogoHorizontalAlignment { get; set; }
        bool IsFirstRun { get; set; }
        string TextOnDocumentsLanguage { get; set; }
        bool RightToLeftTextDirection { get; set; }
        bool ShowCustomers { get; set; }
        bool ShowSuppliers { get; set; }
        bool ShowOthers { get; set; }
        bool UseStockControl { get; set; }
        bool EnableSummaryRowForProforma { get; set; }
        bool EnableSummaryRowForQuotation { get; set; }
        bool InclusiveTax { get; set; }
        bool ShowAllTransaction { get; set; }
        bool DisplayInvoice { get; set; }
        bool DisplayCreditInvoice { get; set; }
        bool DisplayQuote { get; set; }
        bool DisplayProforma { get; set; }
        bool CostPriceUpdated { get; set; }
        /// <summary>
        /// Each custom field has three members: its text (the date field is also stored as a
        /// string), a Use flag and a ShowOnInvoice flag.
        /// </summary>
        string CustomTextField1 { get; set; }
        string CustomTextField2 { get; set; }
        string CustomTextField3 { get; set; }
        string CustomDateField { get; set; }
        bool UseCustomTextField1 { get; set; }
        bool UseCustomTextField2 { get; set; }
        bool UseCustomTextField3 { get; set; }
        bool UseCustomDateField { get; set; }
        bool ShowOnInvoiceCustomTextField1 { get; set; }
        bool ShowOnInvoiceCustomTextField2 { get; set; }
        bool ShowOnInvoiceCustomTextField3 { get; set; }
        bool ShowOnInvoiceCustomDateField { get; set; }
        string EmailSender { get; set; }
        string EmailSubject { get; set; }

        /// <summary>
        /// SetDefault and Save are the only methods; everything else is plain get/set state.
        /// </summary>
        void SetDefault();
        void Save();
    }
}
