namespace DrabeNia.Shared.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DrabeNia")]
        public string AppDataFolder
        {
            get
            {
                return ((string)(this["AppDataFolder"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("document.cfg")]
        public string DocumentSettingsName
        {
            get
            {
                return ((string)(this["DocumentSettingsName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("global.cfg")]
        public string GlobalSettingsFileName
        {
            get
            {
                return ((string)(this["GlobalSettingsFileName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("settings.cfg")]
        public string SettingsFileName
        {
            get
            {
                return ((string)(this["SettingsFileName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("columnSettings.cfg")]
        public string ColumnSettingsFileName
        {
            get
            {
                return ((string)(this["ColumnSettingsFileName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("reports.cfg")]
        public string ReportsSettingsFileName
        {
            get
            {
                return ((string)(this["ReportsSettingsFileName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("invoice.cfg")]
        public string InvoiceSettingsName
        {
            get
            {
                return ((string)(this["InvoiceSettingsName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("quotation.cfg")]
        public string QuotationSettingsName
        {
            get
            {
                return ((string)(this["QuotationSettingsName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("proforma.cfg")]
        public string ProformaSettingsName
        {
            get
            {
                return ((string)(this["ProformaSettingsName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("cinvoice.cfg")]
        public string CreditInvoiceSettingsName
        {
            get
            {
                return ((string)(this["CreditInvoiceSettingsName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("pinvoice.cfg")]
        public string PurchaseInvoiceSettingsName
        {
            get
            {
                return ((string)(this["PurchaseInvoiceSettingsName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("receipt.cfg")]
        public string ReceiptSettingsName
        {
            get
            {
                return ((string)(this["ReceiptSettingsName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\Test2")]
        public string AppPath
        {
            get
            {
                return ((string)(this["AppPath"]));
            }
        }
    }
}
