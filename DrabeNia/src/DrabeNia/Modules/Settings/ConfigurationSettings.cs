/*
 * Holds the program's configuration as plain settable properties, most of them with a starting
 * value from an initializer, and writes the whole object out. The initializers do not cover
 * everything: CurrencyType, CurrencyCulture and LogoPath start out null until SetDefault fills
 * them from the currency list and the application settings. Save hands this instance to
 * Serialization.Serialize at the path from Paths.Instance, so changes made here reach that file
 * through Save.
 */
using DrabeNia.Modules.Settings.Serializable;
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;
using System;
using System.Linq;

namespace DrabeNia.Modules.Settings
{
    public class ConfigurationSettings : IConfigurationSettings
    {
        public Currency CurrencyType { get; set; }
        public bool DiscountBeforeTax { get; set; } = true;
        public decimal DiscountPercent { get; set; } = 10;
        public int DiscountType { get; set; } = 1;
        public bool DisplayLogo { get; set; } = true;
        public bool ReplaceDefaultLogo { get; set; }
        public string LogoPath { get; set; }
        /// <summary>
        /// The payment term is kept as text, not a number, so any code that computes with it has to
        /// parse "7" itself.
        /// </summary>
        public string PaymentTerm { get; set; } = "7";
        public bool PrintDocumentAfterWrite { get; set; } = true;
        public bool ShowPostalCodeBeforeCity { get; set; }
        public bool ShowCurrencySymbolBeforeDigits { get; set; }
        public bool DotDecimalSeparator { get; set; }
        public int PrintTemplateID { get; set; } = 1;
        public int LogoHeight { get; set; } = 80;
        public bool ShowCurrency { get; set; } = true;
        public int LogoHorizontalAlignment { get; set; } = 1;
        public bool IsFirstRun { get; set; } = true;
        /// <summary>
        /// A culture name in the form language-region; the default en-GB matches the GBP currency
        /// that SetDefault picks.
        /// </summary>
        public string TextOnDocumentsLanguage { get; set; } = "en-GB";
        public bool RightToLeftTextDirection { get; set; }
        public bool ShowCustomers { get; set; } = true;
        public bool ShowSuppliers { get; set; } = true;
        public bool ShowOthers { get; set; } = true;
        public bool UseStockControl { get; set; } = true;
        public bool EnableSummaryRowForProforma { get; set; }
        public bool EnableSummaryRowForQuotation { get; set; }
        public bool InclusiveTax { get; set; }
        public bool ShowAllTransaction { get; set; }
        public bool DisplayInvoice { get; set; } = true;
        public bool DisplayCreditInvoice { get; set; } = true;
        public bool DisplayQuote { get; set; } = true;
        public bool DisplayProforma { get; set; }=true;
        public bool CostPriceUpdated { get; set; }
        public string CustomTextField1 { get; set; }
        public string CustomTextField2 { get; set; }
        public string CustomTextField3 { get; set; }
        public string CustomDateField { get; set; }
        public bool UseCustomTextField1 { get; set; }
        public bool UseCustomTextField2 { get; set; }
        public bool UseCustomTextField3 { get; set; }
        public bool UseCustomDateField { get; set; }
        public string EmailSender { get; set; }
        public string EmailSubject { get; set; }
        public bool ShowOnInvoiceCustomTextField1 { get; set; } = true;
        public bool ShowOnInvoiceCustomTextField2 { get; set; } = true;
        public bool ShowOnInvoiceCustomTextField3 { get; set; } = true;
        public bool ShowOnInvoiceCustomDateField { get; set; } = true;

        public bool AllowDuplicatesInProductCode { get; set; }
        public bool AllowInventoryNegative { get; set; }
        /// <summary>
        /// Stored as the int value of the CostingMethods enum, so code that reads it casts it back;
        /// the default is MovingAverage.
        /// </summary>
        public int CostingMethod { get; set; } = (int)CostingMethods.MovingAverage;
        /// <summary>
        /// Has no initializer and stays null until SetDefault copies the Code of the chosen
        /// currency into it.
        /// </summary>
        public string CurrencyCulture { get; set; }
        /// <summary>
        /// Defaults to "GBP", the same ISO code that SetDefault looks for in Currency.Currencies.
        /// </summary>
        public string CurrencyISOCode { get; set; } = "GBP";
        public string CurrencySymbol { get; set; }
        public string CurrencyDecimalSeparator { get; set; }
        public string CurrencyGroupSeparator { get; set; }
        public int CurrencyPositivePattern { get; set; }
        public int CurrencyNegativePattern { get; set; }
        public CustomFeeButtonSettings CustomFeeButtonSettings { get; set; }
        public int DefaultSalesmanID { get; set; }
        public bool IndianStyle { get; set; }
        public bool UseDenomination { get; set; }
        public string DenominationDecimal { get; set; }
        public string DenominationInteger { get; set; }
        public bool ZeroNotDisplayed { get; set; }
        public bool DisplayReceipt { get; set; }
        public bool DisplayReturnInvoice { get; set; }
        public bool IncludeReceiptInReports { get; set; }
        public string ExternalTemplateName { get; set; }
        public bool ShowQuantityDialogWhenBarcodeScan { get; set; }
        public bool IncludeAdditionalNoteWhenSearchInvoice { get; set; }
        public bool IsProductDefault { get; set; }
        /// <summary>
        /// Inside this class the name CalendarType means this property, so the global:: prefix is
        /// needed to reach the top-level CalendarType enum for the default.
        /// </summary>
        public int CalendarType { get; set; } = (int)global::CalendarType.Default;
        public bool UseImageForProducts { get; set; }
        /// <summary>
        /// A standard .NET numeric format string: N2 gives group separators and two decimals, so
        /// 1234.5 becomes "1,234.50" under en-GB.
        /// </summary>
        public string NumberFormat { get; set; } = "N2";
        public bool ExpiryDateNotification { get; set; }
        /// <summary>
        /// Only has an effect alongside ExpiryDateNotification, which starts out false.
        /// </summary>
        public int ExpiryDateNotificationDays { get; set; } = 30;
        public bool OrderInvoicesByNumberColumn { get; set; }
        public bool UseBarcodeScanner { get; set; }
        public string PurchaseCustomDateField { get; set; }
        public string PurchaseCustomTextField1 { get; set; }
        public string PurchaseCustomTextField2 { get; set; }
        public string PurchaseCustomTextField3 { get; set; }
        public bool ShowAmountInWordsOnDocuments { get; set; } = false;
        public bool ShowOnInvoicePurchaseCustomDateField { get; set; }
        public bool ShowOnInvoicePurchaseCustomTextField1 { get; set; }
        public bool ShowOnInvoicePurchaseCustomTextField2 { get; set; }
        public bool ShowOnInvoicePurchaseCustomTextField3 { get; set; }
        public bool ShowOnPackingSlipRowNumberColumn { get; set; }
        public bool ShowOnPackingSlipDescriptionColumn { get; set; }
        public bool ShowOnPackingSlipInvoiceMessage { get; set; }
        public bool ShowOnPackingSlipPurchaseOrder { get; set; }
        public bool ShowOnPackingSlipDueDate { get; set; }
        public bool ShowOnPackingSlipTotalRow { get; set; }
        public int StartID { get; set; }
        /// <summary>
        /// All three tax rate slots point to ID 1, but only UseTaxRate1 starts switched on.
        /// </summary>
        public int TaxRate1ID { get; set; } = 1;
        public int TaxRate2ID { get; set; } = 1;
        public int TaxRate3ID { get; set; } = 1;
        public bool UseCustomCurrencySettings { get; set; }
        public bool UsePurchaseCustomDateField { get; set; }
        public bool UsePurchaseCustomTextField1 { get; set; }
        public bool UsePurchaseCustomTextField2 { get; set; }
        public bool UsePurchaseCustomTextField3 { get; set; }
        public bool UseTaxRate1 { get; set; } = true;
        public bool UseTaxRate2 { get; set; }
        public bool UseTaxRate3 { get; set; }
        /// <summary>
        /// Kept apart from NumberFormat, so quantities and amounts can be given different formats.
        /// </summary>
        public string QuantityNumberFormat { get; set; } = "N2";

        /// <summary>
        /// Single throws InvalidOperationException if Currency.Currencies holds no entry or more
        /// than one entry with ISO code "GBP". CurrencyType has to be set before CurrencyCulture,
        /// because the culture is read from it. CurrencyISOCode is not changed here.
        /// </summary>
        public void SetDefault()
        {
            CurrencyType = (from s in Currency.Currencies
                            where s.ISOCode == "GBP"
                            select s).Single();
            CurrencyCulture = CurrencyType.Code;
            LogoPath = Properties.Settings.Default.DefaultLogoPath;
        }

        /// <summary>
        /// Passes this whole instance to Serialization.Serialize; which properties actually end up
        /// in the file depends on that serializer.
        /// </summary>
        public void Save()
        {
            Serialization.Serialize(Paths.Instance.ConfigurationSettingsPath,this);
        }
    }
}
