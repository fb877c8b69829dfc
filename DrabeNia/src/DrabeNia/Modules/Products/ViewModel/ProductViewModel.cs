/*
 * Edits a product's basic data in a dialog: name, description, code, units, category, tax rate,
 * product or service kind, and four price levels held as culture-formatted text. Each accepted
 * price change recomputes the matching Gross value through taxMethod.CalculateTax. It also
 * recomputes the Profit value through the virtual ProfitChanged, which returns null here and is
 * overridden by the stock-control subclass. Changing the tax rate recomputes all four gross
 * values. IDataErrorInfo flags an empty name and a missing tax rate. SaveCommand needs a name,
 * stops without saving if no tax rate is set, and otherwise copies the fields onto the
 * ProductDisplayModel and closes the window.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Services;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

namespace DrabeNia.Modules.Products.ViewModel
{
    public class ProductViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Shared with subclasses, which read settings, repository, taxMethod, dialogService and
        /// product directly.
        /// </summary>
        protected ITaxMethod taxMethod;
        protected IConfigurationSettings configurationSettings;
        protected IRepository repository;
        protected ISettings settings;
        protected IDialogService dialogService;
        /// <summary>
        /// Null for a new product until the Product getter creates it. The editing constructor sets
        /// it to the model being edited, and saveProduct writes back into it.
        /// </summary>
        protected ProductDisplayModel product;


        List<CategoryModel> categories;
        List<CustomerModel> customers;
        int? categoryId;
        string name;
        string description;
        TaxRateModel taxRate;
        List<TaxRateModel> taxRates;
        string units;
        string index;
        bool isService;
        bool isProduct;
        /// <summary>
        /// Prices as typed: either empty or parseable in settings.CultureInfo with
        /// AllowDecimalPoint. They are protected so subclasses can read them.
        /// </summary>
        protected string price1;
        protected string price2;
        protected string price3;
        protected string price4;
        decimal? gross1;
        decimal? gross2;
        decimal? gross3;
        decimal? gross4;

        #endregion

        #region Init

        public ProductViewModel(IDialogService dialogService,ISettings settings,
            IConfigurationSettings configurationSettings,IRepository repository, ITaxMethod taxMethod)
        {
            this.settings = settings;
            this.configurationSettings = configurationSettings;
            this.repository = repository;
            this.dialogService = dialogService;

            // Fields are set directly, so no notifications fire. A null or false IsProductDefault
            // makes a new item a service. SaveCommand stores the last saved kind back into this
            // setting.
            if (configurationSettings.IsProductDefault == true){
                isProduct = true;
            }
            else{
                isService = true;
            }

            // The editing constructor chains to this one, so taxMethod is in place before its
            // Price setters call PriceChanged.
            this.taxMethod = taxMethod;
        }
      
        public ProductViewModel(ProductDisplayModel productViewModel, IDialogService dialogService, ISettings settings, 
            IConfigurationSettings configurationSettings, IRepository repository, ITaxMethod taxMethod) : this(dialogService, settings, configurationSettings, repository, taxMethod)
        {
            product = productViewModel;

            name = productViewModel.Name;
            description = productViewModel.Description;
            index = productViewModel.Code;
            units = productViewModel.Units;
            categoryId = productViewModel.CategoryId;
            // Matched against the loaded tax rates. If none has the product's TaxRateId, the field
            // stays null and the TaxRate getter falls back to the configured default.
            taxRate = TaxRates.Where(s => s.Id == productViewModel.TaxRateId).FirstOrDefault();

            // Set through the setters so that both flags are set together.
            if (productViewModel.Product.Type == ProductType.Service)
                IsService = true;
            else
                IsProduct = true;

            // Prices go through the setters so that Gross and Profit are computed. They are
            // formatted in settings.CultureInfo to match the setters' parse, and missing prices
            // stay null.
            if (productViewModel.Price1.HasValue)
                Price1 = productViewModel.Price1.Value.ToString(settings.CultureInfo);

            if (productViewModel.Price2.HasValue)
                Price2 = productViewModel.Price2.Value.ToString(settings.CultureInfo);

            if (productViewModel.Price3.HasValue)
                Price3 = productViewModel.Price3.Value.ToString(settings.CultureInfo);

            if (productViewModel.Price4.HasValue)
                Price4 = productViewModel.Price4.Value.ToString(settings.CultureInfo);
        }
      
        #endregion

        #region Properties
        
        /// <summary>
        /// Fixed title; assignments are ignored.
        /// </summary>
        public override string DialogTitle
        {
            get
            {
                return Resources.Product;
            }
            set
            {

            }
        }
        public ProductDisplayModel Product
        {
            get
            {
                // Created lazily for a new product with StockControl on, sold and bought; the
                // stock-control subclass reads it in its constructor.
                if (product == null)
                    product = new ProductDisplayModel(new ProductModel()
                    {
                        StockControl = true,
                        SalesItem = true,
                        PurchaseItem = true
                    });

                return product;
            }
        }
        /// <summary>
        /// Re-queried on every read, which also refreshes the categories field that saveProduct
        /// searches. Saving therefore relies on this list having been read at least once.
        /// </summary>
        public List<CategoryModel> Categories
        {
            get
            {
                categories = repository.CategoryRepository.Collection.Where(s => s.TypeId == (int)CategoryType.Product).ToList();
               
                return categories;
            }
        }
        /// <summary>
        /// Suppliers only, loaded on the first read and cached.
        /// </summary>
        public List<CustomerModel> Customers
        {
            get
            {
                if (customers == null)
                    customers = repository.CustomerRepository.Collection.Where(s => s.IsSupplier).ToList();

                return customers;
            }
        }
        public int? CategoryID
        {
            get
            {
                return categoryId;
            }
            set
            {
                categoryId = value;
                OnPropertyChanged("CategoryID");
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }
        public TaxRateModel TaxRate
        {
            get
            {
                // Falls back to the first default tax rate of the configuration; still null if it
                // is not found, and saving is then blocked.
                if (taxRate == null)
                {
                    taxRate = TaxRates.Where(s => s.Id == configurationSettings.TaxRate1ID).FirstOrDefault();
                }
                return taxRate;
            }
            set
            {
                // Any stored TaxRate error is removed before the new value is set.
                if (GetErrors("TaxRate") != null)
                {
                    RemoveError("TaxRate");
                }

                taxRate = value;
                
                OnPropertyChanged("TaxRate");

                // Gross values depend on the rate, so all four are recomputed from the stored
                // price strings.
                Gross1 = PriceChanged(price1);
                Gross2 = PriceChanged(price2);
                Gross3 = PriceChanged(price3);
                Gross4 = PriceChanged(price4);
            }
        }
        /// <summary>
        /// Loaded once from the repository; the setter replaces the list without notifying.
        /// </summary>
        public List<TaxRateModel> TaxRates
        {
            get
            {
                if (taxRates == null)
                {
                    taxRates = repository.TaxRateRepository.Collection.ToList();
                }

                return taxRates;
            }
            set
            {
                taxRates = value;
            }
        }
        public string Units
        {
            get
            {
                return units;
            }
            set
            {
                units = value;
                OnPropertyChanged("Units");
            }
        }
        public string Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }
        public bool IsService
        {
            get
            {
                return isService;
            }
            set
            {
                // The two flags stay exclusive: setting one sets the other to its opposite.
                isService = value;
                isProduct = !value;
                OnPropertyChanged("IsService");
                OnPropertyChanged("IsProduct");
            }
        }
        public bool IsProduct
        {
            get
            {
                return isProduct;
            }
            set
            {
                isProduct = value;
                isService = !value;
                OnPropertyChanged("IsProduct");
                OnPropertyChanged("IsService");
            }
        }
        public virtual string Price1
        {
            get
            {
                return price1;
            }
            set
            {
                // Accepts an empty string, which clears the price and leaves Gross1 and Profit1
                // null. It also accepts text that parses with AllowDecimalPoint in
                // settings.CultureInfo. Anything else is ignored without notice, including null, a
                // sign or group separators. With a '.' decimal culture, "12.50" is stored and
                // Gross1 becomes CalculateTax(12.50, rate), while "-5" or "1,000" leave the old
                // value.
                decimal parsedPrice = 0.1m;

                if (decimal.TryParse(value, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out parsedPrice) == false && value != "")
                {
                    return;
                }

                price1 = value;
                Gross1 = PriceChanged(value);
                Profit1 = ProfitChanged(value);

                OnPropertyChanged("Price1");
            }
        }
        public virtual string Price2
        {
            get
            {
                return price2;
            }
            set
            {
                decimal parsedPrice = 0.1m;

                if (decimal.TryParse(value, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out parsedPrice) == false && value != "")
                {
                    return;
                }

                // Only this level trims the stored text; Gross2 and Profit2 are computed from
                // value as given.
                price2 = value.Trim();
                Gross2 = PriceChanged(value);
                Profit2 = ProfitChanged(value);

                OnPropertyChanged("Price2");
            }
        }
        public virtual string Price3
        {
            get
            {
                return price3;
            }
            set
            {
                decimal parsedPrice = 0.1m;

                if (decimal.TryParse(value, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out parsedPrice) == false && value != "")
                {
                    return;
                }

                price3 = value;
                Gross3 = PriceChanged(value);
                Profit3 = ProfitChanged(value);

                OnPropertyChanged("Price3");
            }
        }
        public virtual string Price4
        {
            get
            {
                return price4;
            }
            set
            {
                decimal parsedPrice = 0.1m;

                if (decimal.TryParse(value, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out parsedPrice) == false && value != "")
                {
                    return;
                }

                price4 = value;
                Gross4 = PriceChanged(value);
                Profit4 = ProfitChanged(value);

                OnPropertyChanged("Price4");
            }
        }
        public decimal? Gross1
        {
            get
            {
                return gross1;
            }
            set
            {
                gross1 = value;
                OnPropertyChanged("Gross1");
            }
        }
        public decimal? Gross2
        {
            get
            {
                return gross2;
            }
            set
            {
                gross2 = value;
                OnPropertyChanged("Gross2");
            }
        }
        public decimal? Gross3
        {
            get
            {
                return gross3;
            }
            set
            {
                gross3 = value;
                OnPropertyChanged("Gross3");
            }
        }
        public decimal? Gross4
        {
            get
            {
                return gross4;
            }
            set
            {
                gross4 = value;
                OnPropertyChanged("Gross4");
            }
        }
        /// <summary>
        /// Plain auto-properties without change notification; the stock-control subclass overrides
        /// them to notify.
        /// </summary>
        public virtual decimal? Profit1 { get; set; }
        public virtual decimal? Profit2 { get; set; }
        public virtual decimal? Profit3 { get; set; }
        public virtual decimal? Profit4 { get; set; }

        /// <summary>
        /// Label for the computed column: Nett when configurationSettings.InclusiveTax is set,
        /// Gross otherwise.
        /// </summary>
        public string GrossNettLabel
        {
            get
            {
                if (configurationSettings.InclusiveTax)
                    return Resources.Nett;
                else
                    return Resources.Gross;
            }
        }
        #endregion

        #region Commands

        ICommand c_clearCommand;
        public ICommand ClearCommand
        {
            get
            {
                if (c_clearCommand == null)
                {
                    // The parameter names the price column to clear. Clearing goes through the
                    // setter with "", so the matching gross and profit become null. Unknown names
                    // do nothing.
                    c_clearCommand = new RelayCommand(param =>
                    {
                        var columnName = (string)param;

                        switch (columnName)
                        {
                            case "Price1":
                                Price1 = "";
                                break;
                            case "Price2":
                                Price2 = "";
                                break;
                            case "Price3":
                                Price3 = "";
                                break;
                            case "Price4":
                                Price4 = "";
                                break;
                        }

                    }, null);
                }

                return c_clearCommand;
            }
        }


        ICommand saveCommand;
        public virtual ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    // Available only while Name is non-empty. On success it saves into the product
                    // model and closes the window.
                    saveCommand = new RelayCommand(param =>
                    {
                        // Checks the field, not the getter, so only a rate that was never resolved
                        // stops saving. Raising the change makes bindings re-query TaxRate and its
                        // validation message.
                        if (taxRate == null)
                        {
                            OnPropertyChanged("TaxRate");
                            return;
                        }

                        // Remembers the kind just saved so that the next new product starts with
                        // it.
                        configurationSettings.IsProductDefault = IsProduct;

                        saveProduct();
                        CurrentWindowService.CloseWindow();
                       
                    }, arg => !string.IsNullOrEmpty(name));
                }
                return saveCommand;
            }
        }

        #endregion


        public string Error
        {
            get { return null; }
        }
        /// <summary>
        /// IDataErrorInfo per-property check, where an empty string means valid. Only Name and
        /// TaxRate are checked.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Name":
                        if (string.IsNullOrEmpty(name))
                            return Properties.MessageResources.ThisFieldCanNotBeEmpty;
                        break;
                    case "TaxRate":
                        if (taxRate == null)
                        {
                            return "Select tax rate";
                        }
                        break;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The first line goes through the Product getter so that a new product's model is created.
        /// The following lines then use the field directly.
        /// </summary>
        private void saveProduct()
        {
            Product.Name = name;
            product.Description = this.description;
            product.Code = index;
            product.Units = units;

            product.CategoryId = categoryId;
            // Uses the list cached by the Categories getter. The category name is null when no
            // category is chosen or its id is not in that list.
            CategoryModel category = categories.SingleOrDefault(s => s.Id == categoryId);
            product.CategoryName = categoryId != null && category != null ? category.Name : null;

            product.Code = this.index;
            product.Units = this.units;
            product.TaxRateId = taxRate.Id;
            product.TaxRate = taxRate;

            // The type id follows the IsProduct/IsService pair, which is always set one way or the
            // other.
            product.TypeId = isProduct ? (int)ProductType.Product : (int)ProductType.Service;
            
            // The setters accepted these strings in the current culture, so Parse uses
            // settings.CultureInfo to match.
            product.Price1 = string.IsNullOrEmpty(price1) ? (decimal?)null : decimal.Parse(price1, settings.CultureInfo);
            product.Price2 = string.IsNullOrEmpty(price2) ? (decimal?)null : decimal.Parse(price2, settings.CultureInfo);
            product.Price3 = string.IsNullOrEmpty(price3) ? (decimal?)null : decimal.Parse(price3, settings.CultureInfo);
            product.Price4 = string.IsNullOrEmpty(price4) ? (decimal?)null : decimal.Parse(price4, settings.CultureInfo);

            
        }

        /// <summary>
        /// Returns taxMethod.CalculateTax of the parsed price at the current rate. It returns null
        /// when the text is empty or unparseable, or when no tax rate is available. The TaxRate
        /// getter is used, so the configured default rate applies when none was chosen.
        /// </summary>
        protected decimal? PriceChanged(string price)
        {
            decimal parsedPrice;

            if (decimal.TryParse(price, System.Globalization.NumberStyles.AllowDecimalPoint, settings.CultureInfo, out parsedPrice))
            {
                if (TaxRate == null)
                {
                    return null;
                }
                else
                {
                    return taxMethod.CalculateTax(parsedPrice, TaxRate.Rate);
                }
            }

            return null;
        }

        /// <summary>
        /// Hook for profit per price level, called by each Price setter, also while the editing
        /// constructor runs. Here it returns null; the stock-control subclass overrides it.
        /// </summary>
        public virtual decimal? ProfitChanged(string price)
        {
            return null;
        }
    }
}
