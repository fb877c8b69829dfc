/*
 * Base for wizard settings. Subclasses supply CurrencyType, while the bound properties gathered
 * from the wizard pages are written into the document and configuration settings by SetSettings.
 * SetSettings also seeds the database: it adds or updates a tax rate when items are taxed, and
 * adds default payment methods and custom fees only when those tables are empty, so running it
 * again does not duplicate them. Seeded names are looked up in the documents' text language.
 * Finally, it switches the UI language of the calling thread to that same language.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using MessageResources = DrabeNia.Properties.MessageResources;

namespace DrabeNia.Modules.Wizard
{
    public abstract class WizardBase
    {
        protected ISettings _settings;
        protected IDocumentSettings documentSettings;
        protected IConfigurationSettings configurationSettings;
        private IRepository<TaxRateModel> _taxRateRepository;
        private IRepository<PaymentMethodModel> _paymentMethodRepository;
        private IRepository<CustomFeeModel> _customFeeRepository;

        /// <summary>
        /// Caches the two settings sections and the three repositories that SetSettings uses.
        /// </summary>
        public WizardBase(ISettings settings, IRepository repository)
        {
            _settings = settings;
            documentSettings = settings.DocumentSettings;
            configurationSettings = settings.Configuration;

            _taxRateRepository = repository.TaxRateRepository;
            _paymentMethodRepository = repository.PaymentMethodRepository;
            _customFeeRepository = repository.CustomFeeRepository;
        }

        public string TaxRateColumn { get; set; }
        public string TaxAmountColumn { get; set; }
        /// <summary>
        /// Defaults to 10 when no wizard page sets it.
        /// </summary>
        public decimal TaxRate { get; set; } = 10;
        public string TaxName { get; set; }

        public abstract Currency CurrencyType { get; set; }

        public virtual string MyProductsServicesAreTaxed
        {
            get
            {
                return MessageResources.My_products_services_are_taxed;
            }
        }

        public bool EnableStockControl { get; set; } = true;
        public bool InclusiveTax { get; set; }
        public bool BillingAddressOnTheRight { get; set; }
        public bool DotDecimalSeparator { get; set; }
        public bool ShowCurrencySymbolBeforeDigits { get; set; }

        public bool ItemsAreTaxed { get; set; }


        public virtual void SetSettings()
        {
            // Only null column headers fall back to the tax name. With TaxName "VAT", the headers
            // become "VAT %" and "VAT", while empty strings are kept as they are.
            documentSettings.TaxRateColumn = TaxRateColumn ?? string.Format("{0} %", TaxName);
            documentSettings.TaxAmountColumn = TaxAmountColumn ?? TaxName;
                
            if (ItemsAreTaxed)
                TaxedItems(TaxName, TaxRate);

            configurationSettings.CurrencyCulture = CurrencyType.Code;
            configurationSettings.CurrencyISOCode = CurrencyType.ISOCode;
            configurationSettings.UseStockControl = EnableStockControl;
            configurationSettings.InclusiveTax = InclusiveTax;
            // The separator is either "." or ",", and the pattern value is 2 when the symbol goes
            // before the digits and 3 otherwise.
            configurationSettings.CurrencyDecimalSeparator = (DotDecimalSeparator) ? "." : ",";
            configurationSettings.CurrencyPositivePattern = (ShowCurrencySymbolBeforeDigits) ? 2 : 3;

            // Seeding runs after the configuration is set because the seeded names are looked up
            // in TextOnDocumentsLanguage.
            AddPaymentMethods();
            AddCustomFees();

            // The UI language follows the documents' language, and only the current thread's UI
            // culture is switched here.
            Properties.Settings.Default.UserInterfaceLanguage = configurationSettings.TextOnDocumentsLanguage;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Properties.Settings.Default.UserInterfaceLanguage);
        }

        private void TaxedItems(string taxName, decimal rate)
        {
            // SingleOrDefault expects at most one row with this name and rate; two matching rows
            // would throw.
            var taxRateModel = _taxRateRepository.Collection.SingleOrDefault(s => s.Name == taxName && s.Rate == rate);

            if (taxRateModel == null)
            {
                _taxRateRepository.Add(new TaxRateModel { Name = taxName, Rate = rate, IsActive = true });
            }
            else
            {
                // An existing match is passed to Update as it is, so no duplicate row is added.
                _taxRateRepository.Update(taxRateModel);
            }

            _taxRateRepository.SaveChanges();
        }

        private void AddPaymentMethods()
        {
            // Seeds only into an empty table, and only the first method (cash) is marked as the
            // default.
            if (_paymentMethodRepository.Collection.Count() == 0)
            {
                _paymentMethodRepository.Add(new PaymentMethodModel() { Name = Resources.ResourceManager.GetString("Cash", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), IsDefault = true });
                _paymentMethodRepository.Add(new PaymentMethodModel() { Name = Resources.ResourceManager.GetString("BankTransfer", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), IsDefault = false });
                _paymentMethodRepository.Add(new PaymentMethodModel() { Name = Resources.ResourceManager.GetString("CreditCard", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), IsDefault = false });
                _paymentMethodRepository.Add(new PaymentMethodModel() { Name = Resources.ResourceManager.GetString("CashOnDelivery", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), IsDefault = false });
                _paymentMethodRepository.SaveChanges();
            }
        }

        private void AddCustomFees()
        {
            if (_customFeeRepository.Collection.Count() == 0)
            {
                // The seeds are a discount of -10 as a percentage of the subtotal, a fixed
                // shipment fee of 5, and a fixed stamp duty of 0.5 that is placed as Exclude and
                // starts inactive. They are given product ids 1 to 3.
                var discount = new CustomFeeModel { ProductId = 1, Name = Resources.ResourceManager.GetString("Discount", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), TypeId = (int)FeeType.PercentageOfTheSubtotal, PlacementId = (int)FeePlacementType.Include, Value = -10, ApplyAuto = false, ApplyInSales = true, ApplyInPurchases = false, IsActive = true };
                var shipment = new CustomFeeModel { ProductId = 2, Name = Resources.ResourceManager.GetString("Shipment", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), TypeId = (int)FeeType.FixedAmunt, PlacementId = (int)FeePlacementType.Include, Value = 5M, ApplyAuto = false, ApplyInSales = true, ApplyInPurchases = false, IsActive = true };
                var taxStamp = new CustomFeeModel { ProductId = 3, Name = Resources.ResourceManager.GetString("StampDuty", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), TypeId = (int)FeeType.FixedAmunt, PlacementId = (int)FeePlacementType.Exclude, Value = 0.5M, ApplyAuto = false, ApplyInSales = true, ApplyInPurchases = false, IsActive = false };
                _customFeeRepository.Add(discount);
                _customFeeRepository.Add(shipment);
                _customFeeRepository.Add(taxStamp);

                // The three fee buttons take the seeded names in order, so each button's label
                // matches its fee.
                _settings.CustomFeeButtonSettings.CustomFeeButton1Name = discount.Name;
                _settings.CustomFeeButtonSettings.CustomFeeButton2Name = shipment.Name;
                _settings.CustomFeeButtonSettings.CustomFeeButton3Name = taxStamp.Name;

                // The fee rows are saved before the button settings are saved.
                _customFeeRepository.SaveChanges();

                _settings.CustomFeeButtonSettings.Save();
            }
        }
    }
}
