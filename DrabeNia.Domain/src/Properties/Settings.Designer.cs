namespace DrabeNia.Domain.Properties
{
    /// <summary>
    /// The data file names: the company list and users in the app data folder, the rest in each company's folder.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default => defaultInstance;

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Addresses.xml")]
        public string AddressFileNeme => ((string)(this["AddressFileNeme"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Categories.xml")]
        public string CategoryFileName => ((string)(this["CategoryFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CompanyData.xml")]
        public string CompanyDataFileName => ((string)(this["CompanyDataFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CustomFees.xml")]
        public string CustomFeeFileName => ((string)(this["CustomFeeFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Customers.xml")]
        public string CustomersFileName => ((string)(this["CustomersFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SaleItems.xml")]
        public string DocumentItemsFileName => ((string)(this["DocumentItemsFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sales.xml")]
        public string DocumentsFileName => ((string)(this["DocumentsFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Expenses.xml")]
        public string ExpenseFileName => ((string)(this["ExpenseFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Inventory.xml")]
        public string InventoryFileName => ((string)(this["InventoryFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PaymentMethods.xml")]
        public string PaymentMethodsFileName => ((string)(this["PaymentMethodsFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Payments.xml")]
        public string PaymentsFileName => ((string)(this["PaymentsFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Products.xml")]
        public string ProductsFileName => ((string)(this["ProductsFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Purchases.xml")]
        public string PurchaseFileName => ((string)(this["PurchaseFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PurchaseItems.xml")]
        public string PurchaseItemFileName => ((string)(this["PurchaseItemFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PurchasePayments.xml")]
        public string PurchasePaymentFileName => ((string)(this["PurchasePaymentFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Salesperson.xml")]
        public string SalespersonFileName => ((string)(this["SalespersonFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Suppliers.xml")]
        public string SuppliersFileName => ((string)(this["SuppliersFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TaxRates.xml")]
        public string TaxRatesFileName => ((string)(this["TaxRatesFileName"]));

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Users.xml")]
        public string UsersFileName => ((string)(this["UsersFileName"]));
    }
}
