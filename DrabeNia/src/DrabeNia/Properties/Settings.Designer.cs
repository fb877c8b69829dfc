namespace DrabeNia.Properties
{
    /// <summary>
    /// The program's settings: user scope for what it writes, application scope for the file names it reads.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Segoe UI")]
        public string ApplicationFontFamily
        {
            get => ((string)(this["ApplicationFontFamily"]));
            set => this["ApplicationFontFamily"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public double ApplicationFontSize
        {
            get => ((double)(this["ApplicationFontSize"]));
            set => this["ApplicationFontSize"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ApplicationRestart
        {
            get => ((bool)(this["ApplicationRestart"]));
            set => this["ApplicationRestart"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int BackupMinutes
        {
            get => ((int)(this["BackupMinutes"]));
            set => this["BackupMinutes"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BackupWhileProgramRunning
        {
            get => ((bool)(this["BackupWhileProgramRunning"]));
            set => this["BackupWhileProgramRunning"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public double ConfigurationWindow_Height
        {
            get => ((double)(this["ConfigurationWindow_Height"]));
            set => this["ConfigurationWindow_Height"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("900")]
        public double ConfigurationWindow_Width
        {
            get => ((double)(this["ConfigurationWindow_Width"]));
            set => this["ConfigurationWindow_Width"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public double CustomersWindowHeight
        {
            get => ((double)(this["CustomersWindowHeight"]));
            set => this["CustomersWindowHeight"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CustomersWindowState
        {
            get => ((int)(this["CustomersWindowState"]));
            set => this["CustomersWindowState"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("900")]
        public double CustomersWindowWidth
        {
            get => ((double)(this["CustomersWindowWidth"]));
            set => this["CustomersWindowWidth"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("700")]
        public double DocumentDetailWindow_Height
        {
            get => ((double)(this["DocumentDetailWindow_Height"]));
            set => this["DocumentDetailWindow_Height"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public double DocumentDetailWindow_Width
        {
            get => ((double)(this["DocumentDetailWindow_Width"]));
            set => this["DocumentDetailWindow_Width"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DocumentDetailWindow_WindowState
        {
            get => ((int)(this["DocumentDetailWindow_WindowState"]));
            set => this["DocumentDetailWindow_WindowState"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExternalTemplatesPath
        {
            get => ((string)(this["ExternalTemplatesPath"]));
            set => this["ExternalTemplatesPath"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LoadSuccessful
        {
            get => ((bool)(this["LoadSuccessful"]));
            set => this["LoadSuccessful"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ManualBackup
        {
            get => ((bool)(this["ManualBackup"]));
            set => this["ManualBackup"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int NumberOfCopies
        {
            get => ((int)(this["NumberOfCopies"]));
            set => this["NumberOfCopies"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public long Point
        {
            get => ((long)(this["Point"]));
            set => this["Point"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProductImagesFolder
        {
            get => ((string)(this["ProductImagesFolder"]));
            set => this["ProductImagesFolder"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("700")]
        public double PurchaseDetailsWindow_Height
        {
            get => ((double)(this["PurchaseDetailsWindow_Height"]));
            set => this["PurchaseDetailsWindow_Height"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public double PurchaseDetailsWindow_Width
        {
            get => ((double)(this["PurchaseDetailsWindow_Width"]));
            set => this["PurchaseDetailsWindow_Width"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PurchaseDetailsWindow_WindowState
        {
            get => ((int)(this["PurchaseDetailsWindow_WindowState"]));
            set => this["PurchaseDetailsWindow_WindowState"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SelectAllDue
        {
            get => ((bool)(this["SelectAllDue"]));
            set => this["SelectAllDue"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowCompanyWindow
        {
            get => ((bool)(this["ShowCompanyWindow"]));
            set => this["ShowCompanyWindow"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCurrencySymbolInReports
        {
            get => ((bool)(this["ShowCurrencySymbolInReports"]));
            set => this["ShowCurrencySymbolInReports"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowOnlyUnpaid
        {
            get => ((bool)(this["ShowOnlyUnpaid"]));
            set => this["ShowOnlyUnpaid"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowReportGridLines
        {
            get => ((bool)(this["ShowReportGridLines"]));
            set => this["ShowReportGridLines"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int StartCompanyID
        {
            get => ((int)(this["StartCompanyID"]));
            set => this["StartCompanyID"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserBackupPath
        {
            get => ((string)(this["UserBackupPath"]));
            set => this["UserBackupPath"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string UserInterfaceLanguage
        {
            get => ((string)(this["UserInterfaceLanguage"]));
            set => this["UserInterfaceLanguage"] = value;
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Backup.bak")]
        public string BackupFileName => ((string)(this["BackupFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BusinessDetails.txt")]
        public string BusinessDetailsFileName => ((string)(this["BusinessDetailsFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CreditInvoiceBottomMessage.txt")]
        public string CreditInvoiceBottomMessage => ((string)(this["CreditInvoiceBottomMessage"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CreditInvoiceTopMessage.txt")]
        public string CreditInvoiceTopMessage => ((string)(this["CreditInvoiceTopMessage"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("customFeeButtons.cfg")]
        public string CustomFeeButtonsSettingsFileName => ((string)(this["CustomFeeButtonsSettingsFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Backup")]
        public string DefaultBackupPath => ((string)(this["DefaultBackupPath"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("pack://siteoforigin:,,,/YourLogo.png")]
        public string DefaultLogoPath => ((string)(this["DefaultLogoPath"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EmailSignature.txt")]
        public string EmailSignature => ((string)(this["EmailSignature"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("pack://siteoforigin:,,,/ImagePlaceholder.png")]
        public string ImagePlaceholderPath => ((string)(this["ImagePlaceholderPath"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("keys.cfg")]
        public string KeysSettingsFileName => ((string)(this["KeysSettingsFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MessageBottom.txt")]
        public string MessageBottomFileName => ((string)(this["MessageBottomFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MessageTop.txt")]
        public string MessageTopFileName => ((string)(this["MessageTopFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public double ProductsWindowHeight => ((double)(this["ProductsWindowHeight"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("900")]
        public double ProductsWindowWidth => ((double)(this["ProductsWindowWidth"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ProformaBottomMessage.txt")]
        public string ProformaBottomMessage => ((string)(this["ProformaBottomMessage"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ProformaTopMessage.txt")]
        public string ProformaTopMessage => ((string)(this["ProformaTopMessage"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PurchaseInvoiceBottomMessage.txt")]
        public string PurchaseInvoiceBottomMessage => ((string)(this["PurchaseInvoiceBottomMessage"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PurchaseInvoiceTopMessage.txt")]
        public string PurchaseInvoiceTopMessage => ((string)(this["PurchaseInvoiceTopMessage"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("QuotationBottomMessage.txt")]
        public string QuotationBottomMessage => ((string)(this["QuotationBottomMessage"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("QuotationTopMessage.txt")]
        public string QuotationTopMessage => ((string)(this["QuotationTopMessage"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ReceiptMessageBottom.txt")]
        public string ReceiptMessageBottom => ((string)(this["ReceiptMessageBottom"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ReceiptMessageTop.txt")]
        public string ReceiptMessageTop => ((string)(this["ReceiptMessageTop"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCurrencySymbolOnStatement => ((bool)(this["ShowCurrencySymbolOnStatement"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("StatementMessageBottom.txt")]
        public string StatementMessageBottom => ((string)(this["StatementMessageBottom"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("StatementMessageTop.txt")]
        public string StatementMessageTop => ((string)(this["StatementMessageTop"]));
    }
}
