/*
 * Base for the per-region settings objects. The wizard pages fill them in, and they then apply the
 * answers to the document and configuration settings and to the tax-rate and payment-method
 * stores. Derived types supply CurrencyType and can override the taxed-items prompt and
 * SetSettings. SetSettings copies everything across in one pass. It also records a default tax
 * rate when items are taxed, and seeds payment methods only when none exist.
 */
using System.Globalization;
using System.Linq;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Wizard.Abstract;
using cfg = DrabeNia.Properties.Resources;
using oth = DrabeNia.Properties.Resources;

namespace DrabeNia.Wizard
{
    public abstract class WizardBase
    {
	protected IDocumentSettings documentSettings;
	protected IConfigurationSettings configurationSettings;
	
	public abstract Currency CurrencyType { get; set; }

	public string TaxRateColumn { get; set; }
        public string TaxAmountColumn { get; set; }
        public string TaxName { get; set; }
        public virtual string MyProductsServicesAreTaxed { get { return DrabeNia.Properties.MessageResources.My_products_services_are_taxed; } }

        /// <summary>
        /// Defaults to 10, and this is the rate TaxedItems stores unless something sets another
        /// value.
        /// </summary>
        public decimal TaxRate { get; set; } = 10;

        public bool InclusiveTax { get; set; }

        public bool BillingAddressOnTheRight { get; set; }

        public bool DotDecimalSeparator { get; set; }

        public bool ShowCurrencySymbolBeforeDigits { get; set; }
	
	/// <summary>
	/// Starts as true, so stock control stays on unless the stock page sets its disable flag.
	/// </summary>
	public bool EnableStockControl { get; set; } = true;

	private ITaxRateRepository taxRateRepository;
	private IPaymentMethodRepository paymentMethodRepository;

	public WizardBase(IDocumentSettings documentSettings, IConfigurationSettings configurationSettings, ITaxRateRepository taxRateRepository, IPaymentMethodRepository paymentMethodRepository)
	{
		this.documentSettings = documentSettings;
		this.configurationSettings = configurationSettings;
		this.taxRateRepository = taxRateRepository;
		this.paymentMethodRepository = paymentMethodRepository;
	}
	
	public bool ItemsAreTaxed{ get; set; }
	
	/// <summary>
	/// Column names are always copied, but the tax columns are only switched on, and a rate stored,
	/// when ItemsAreTaxed is true. When it is false, those show flags are left as they were.
	/// ShowTopMessage is always the inverse of ItemsAreTaxed.
	/// </summary>
	public virtual void SetSettings()
	{
		documentSettings.TaxRateColumn = TaxRateColumn;
		documentSettings.TaxAmountColumn = TaxAmountColumn;

		if (ItemsAreTaxed)
		{
			documentSettings.ShowTaxRateColumn = true;
			documentSettings.ShowTaxAmountColumn = true;
			TaxedItems(TaxName, TaxRate);
		}

		documentSettings.ShowTaxTotal = ItemsAreTaxed;
		documentSettings.ShowPaid = true;
		documentSettings.ShowBalanceDue = true;
		documentSettings.DiscountName = cfg.Discount;
		configurationSettings.CurrencyType = CurrencyType;
		documentSettings.ShowTopMessage = !ItemsAreTaxed;
		configurationSettings.UseStockControl = EnableStockControl;
		configurationSettings.InclusiveTax = InclusiveTax;
		documentSettings.ShowBillingAddressOnTheRight = BillingAddressOnTheRight;
		configurationSettings.DotDecimalSeparator = DotDecimalSeparator;
		configurationSettings.ShowCurrencySymbolBeforeDigits = ShowCurrencySymbolBeforeDigits;
		
		AddPaymentMethods();
	}

        /// <summary>
        /// Looks for a stored rate that matches both name and rate. If none matches, a new default
        /// rate is added and saved. If one matches, it is flagged default, ChangeDefault runs, and
        /// the entry is then updated and saved. For example, VAT at 10 reuses a stored VAT at 10,
        /// while VAT at 20 adds a new row. SingleOrDefault throws if two stored rates match.
        /// </summary>
        private void TaxedItems(string taxName, decimal rate)
        {
            var defaultTaxRate = taxRateRepository.Collection.SingleOrDefault(s => s.Name == taxName && s.Rate == rate);
            if (defaultTaxRate == null)
            {
                taxRateRepository.Add(new TaxRate
                {
                    Name = taxName,
                    Rate = rate,
                    IsDefault = true
                }, saveChanges: true);
            }
            else
            {
                defaultTaxRate.IsDefault = true;
                taxRateRepository.ChangeDefault();
                taxRateRepository.Update(defaultTaxRate, saveChanges: true);
            }
        }

        /// <summary>
        /// Runs only when the store is empty, so calling SetSettings again adds no duplicates. The
        /// four names come from resources in the culture named by TextOnDocumentsLanguage, and Cash
        /// is the default. The Adds do not save, and the single SaveChanges at the end commits all
        /// four.
        /// </summary>
        private void AddPaymentMethods()
        {
            if (paymentMethodRepository.Collection.Count() == 0)
            {
                paymentMethodRepository.Add(new PaymentMethod { Name = cfg.ResourceManager.GetString("Cash", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), IsDefault = true }, saveChanges: false);
                paymentMethodRepository.Add(new PaymentMethod { Name = cfg.ResourceManager.GetString("BankTransfer", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), IsDefault = false }, saveChanges: false);
                paymentMethodRepository.Add(new PaymentMethod { Name = cfg.ResourceManager.GetString("CreditCard", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), IsDefault = false }, saveChanges: false);
                paymentMethodRepository.Add(new PaymentMethod { Name = cfg.ResourceManager.GetString("CashOnDelivery", CultureInfo.GetCultureInfo(configurationSettings.TextOnDocumentsLanguage)), IsDefault = false }, saveChanges: false);
                paymentMethodRepository.SaveChanges();
            }
        }
    }
}
