using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Configuration.Properties;
using DrabeNia.Concrete;
using DrabeNia.Shared.Infrastructure;
using System;
using System.Linq;

namespace DrabeNia.Configuration.Concrete
{
    /// <summary>
    /// General program options. The property initializers are the defaults used until a saved file
    /// replaces them.
    /// </summary>
    public class Settings:IConfigurationSettings
    {
        public Currency CurrencyType { get; set; }
        public bool DiscountBeforeTax { get; set; } = true;
        public decimal DiscountPercent { get; set; } = 10;
        public int DiscountType { get; set; } = 1;
        public bool DisplayLogo { get; set; } = true;
        public bool ReplaceDefaultLogo { get; set; }
        public string LogoPath { get; set; }
        /// <summary>
        /// Stored as text, not a number. The default is "7".
        /// </summary>
        public string PaymentTerm { get; set; } = "7";
        public bool PrintDocumentAfterWrite { get; set; } = true;
        public bool ShowPostalCodeBeforeCity { get; set; }
        public bool ShowCurrencySymbolBeforeDigits { get; set; }
        public bool DotDecimalSeparator { get; set; }
        public int PrintTemplateID { get; set; } = 1;
        public double LogoHeight { get; set; } = 80;
        public bool ShowCurrency { get; set; } = true;
        public int LogoHorizontalAlignment { get; set; } = 1;
        /// <summary>
        /// Starts true on a new object. Only a saved file carries false.
        /// </summary>
        public bool IsFirstRun { get; set; } = true;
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

        /// <summary>
        /// Single throws if the currency list has no "GBP" entry or has more than one. LogoPath
        /// comes from application settings.
        /// </summary>
        public void SetDefault()
        {
            CurrencyType = (from s in Currency.Currencies
                            where s.Name == "GBP"
                            select s).Single();
            LogoPath = Properties.Settings.Default.DefaultLogoPath;
        }

        public void Save()
        {
            // Writes to the path from the shared Paths.Instance, not from an injected IPaths.
            Serialization.Serialize(Paths.Instance.ConfigurationSettingsPath,this);
        }
    }
}
