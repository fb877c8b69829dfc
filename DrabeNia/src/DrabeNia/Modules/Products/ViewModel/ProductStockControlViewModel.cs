/*
 * Extends the product editor with stock handling: a supplier contractor list, the current stock, a
 * low-stock threshold, a cost price and a profit figure for each of the four price levels. When
 * editing an existing product, the constructor loads the product's supplier record to preselect
 * the contractor and cost price. It copies the stock fields straight into the backing fields and
 * then recomputes the stock colour and all gross and profit values. Changes to stock or threshold
 * re-evaluate StockColor, and cost price changes re-run the gross and profit calculations.
 * SaveCommand writes the stock fields onto the product before handing over to the base save.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Globalization;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Services;
using System.Windows.Media;

namespace DrabeNia.Modules.Products.ViewModel
{
    public class ProductStockControlViewModel : ProductViewModel
    {
        private SupplierModel supplier;
        private CustomerModel contractor;
        /// <summary>
        /// Suppliers plus the N/A placeholder at index 0. The list is built once in the constructor
        /// and exposed read-only without change notification.
        /// </summary>
        private List<CustomerModel> contractors;
        private decimal? stock;
        private string stockLowLevel;
        /// <summary>
        /// Held as text in settings.CultureInfo. It stays null for a new product or one without a
        /// supplier record, and ProfitChanged then returns null.
        /// </summary>
        private String costPrice;
        private bool?  stockControl;
        private decimal? profit1;
        private decimal? profit2;
        private decimal? profit3;
        private decimal? profit4;

        public SupplierModel Supplier
        {
            get { return supplier; }
            set { supplier = value; }
        }

        public CustomerModel Contractor
        {
            get { return contractor; }
            set
            {
                contractor = value;
                OnPropertyChanged("Contractor");
            }
        }

        public List<CustomerModel> Contractors
        {
            get { return contractors; }
        }

        public decimal? Stock
        {
            get { return stock; }
            set
            {
                stock = value;
                OnPropertyChanged("Stock");
                CheckIfLowLevel();
            }
        }

        public String StockLowLevel
        {
            get { return stockLowLevel; }
            set
            {
                // Input that does not parse with AllowDecimalPoint is dropped silently and the old
                // value is kept. That rejects empty text, a leading sign, surrounding whitespace
                // and group separators, so e.g. "-1", or "1,000" in an English culture, never
                // reach the field.
                if(decimal.TryParse(value, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out _))
                {
                    stockLowLevel = value;
                    OnPropertyChanged("StockLowLevel");
                    CheckIfLowLevel();
                }
               
            }
        }

        public String CostPrice
        {
            get { return costPrice;  }
            set
            {
                if (decimal.TryParse(value, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out _))
                {
                    costPrice = value;
                    // Gross and profit values are recomputed before CostPrice is announced, so
                    // listeners see the new figures together.
                    costPriceChanged();
                    OnPropertyChanged("CostPrice");
                }
                
            }
        }

        public bool? StockControl
        {
            get { return stockControl; }
            set
            {
                stockControl = value;
                OnPropertyChanged("StockControl");
            }
        }

        /// <summary>
        /// White is the default; only CheckIfLowLevel changes it. It is the name of the colour,
        /// which the view turns into a brush.
        /// </summary>
        string stockColor = nameof(Brushes.White);

        public string StockColor
        {
            get { return stockColor; }
            set
            {
                stockColor = value;
                OnPropertyChanged("StockColor");
            }
        }


        /// <summary>
        /// The four overrides replace the base auto-properties so that profit changes raise
        /// PropertyChanged. The base Price setters write through them.
        /// </summary>
        public override decimal? Profit1
        {
            get { return profit1; }
            set
            {
                profit1 = value;
                OnPropertyChanged("Profit1");
            }
        }

        public override decimal? Profit2
        {
            get { return profit2; }
            set
            {
                profit2 = value;
                OnPropertyChanged("Profit2");
            }
        }

        public override decimal? Profit3
        {
            get { return profit3; }
            set
            {
                profit3 = value; 
                OnPropertyChanged("Profit3");
            }
        }


        public override decimal? Profit4
        {
            get { return profit4; }
            set
            {
                profit4 = value;
                OnPropertyChanged("Profit4");
            }
        }

        public ProductStockControlViewModel(
            IDialogService dialogService,
            ISettings settings,
            IConfigurationSettings configurationSettings,
            IRepository repository,
            ITaxMethod taxMethod
            ) :
            base(dialogService,settings,configurationSettings,repository,taxMethod)
        {

            // For a new product every supplier is offered. The N/A entry is inserted at index 0
            // and First() picks it, so no real contractor is preselected.
            contractors = repository.CustomerRepository.Collection.Where(s => s.IsSupplier).ToList();
            addNAContractor();
            contractor = contractors.First();
            // Product is created lazily by the base getter with StockControl true, so a new
            // product starts with stock control on.
            stockControl = Product.StockControl; 
        }

        public ProductStockControlViewModel(
            ProductDisplayModel productViewModel,
            IDialogService dialogService,
            ISettings settings,
            IConfigurationSettings configurationSettings,
            IRepository repository,
            ITaxMethod taxMethod
            ) : 
            base(productViewModel,dialogService,settings,configurationSettings,repository,taxMethod)
        {
            // 0 stands for no supplier and matches the N/A entry added below.
            int contractorId = 0;

            supplier = repository.SupplierRepository.Collection.Where(s => s.ProductId == productViewModel.Id).FirstOrDefault();
            
            if(supplier != null)
            {
                contractorId = supplier.CustomerId;
                costPrice = supplier.Cost.ToString(settings.CultureInfo);
            }

            // The current supplier's customer is included even if it is no longer flagged as a
            // supplier, so the preselection below can still find it.
            contractors = repository.CustomerRepository.Collection.Where(s => s.IsSupplier || s.Id == contractorId).ToList();
            addNAContractor();
            contractor = contractors.Where(s => s.Id == contractorId).First();
            // Backing fields are set directly, skipping the setters' parsing and notifications.
            // The two calls at the end then bring StockColor and the derived values up to date. A
            // missing threshold becomes "0" in the settings culture.
            stock = productViewModel.Stock;
            stockLowLevel = productViewModel.StockLowLevel.GetValueOrDefault().ToString(settings.CultureInfo);
            stockControl = productViewModel.StockControl;
            CheckIfLowLevel();
            // Needed because the base constructor ran the Price setters before costPrice was
            // loaded. At that point ProfitChanged could not parse a cost and left every profit
            // null.
            costPriceChanged();
        }

        /// <summary>
        /// Colours the stock figure only when stock control is on in the configuration and the item
        /// is a product; otherwise the colour is left as it was. An unparsable threshold counts as
        /// 0. Exactly 0 gives Red, anything up to the threshold gives LightCoral and higher gives
        /// White. With threshold 5, stock 0 gives Red, 3 or -2 gives LightCoral and 8 gives White.
        /// A null stock fails both comparisons and gives White.
        /// </summary>
        private void CheckIfLowLevel()
        {
            decimal lowStockLevel = 0;

            if (settings.Configuration.UseStockControl && IsProduct)
            {
                Decimal.TryParse(StockLowLevel, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out lowStockLevel);

                if(stock == 0)
                {
                    StockColor = nameof(Brushes.Red);
                }
                else if(stock <= lowStockLevel)
                {
                    StockColor = nameof(Brushes.LightCoral);
                }else
                {
                    StockColor = nameof(Brushes.White);
                }
            }
        }

        private void addNAContractor()
        {
            // Id 0 matches the contractorId used when the product has no supplier.
            contractors.Insert(0, new CustomerModel { Id = 0, Name = "N/A" });
        }

        /// <summary>
        /// Re-evaluates all four levels from the current price strings. Gross values go through the
        /// base PriceChanged and profits through the override below.
        /// </summary>
        private void costPriceChanged()
        {
            Gross1 = PriceChanged(Price1);
            Gross2 = PriceChanged(Price2);
            Gross3 = PriceChanged(Price3);
            Gross4 = PriceChanged(Price4);

            Profit1 = ProfitChanged(Price1);
            Profit2 = ProfitChanged(Price2);
            Profit3 = ProfitChanged(Price3);
            Profit4 = ProfitChanged(Price4);
        }

        /// <summary>
        /// Profit is taxMethod.GetPrice of the parsed price at the current tax rate, minus the cost
        /// price. For example, if GetPrice yields 120 and the cost is 80, the result is 40. The
        /// result is null when either string fails to parse, which covers an empty price and a
        /// missing cost price.
        /// </summary>
        public override Decimal? ProfitChanged(string price)
        {
            Decimal parsedPrice, parsedCostPrice = 0;

            if (Decimal.TryParse(price, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out parsedPrice) && 
                Decimal.TryParse(costPrice, NumberStyles.AllowDecimalPoint, settings.CultureInfo, out parsedCostPrice))
            {
                return taxMethod.GetPrice(parsedPrice,TaxRate.Rate) - parsedCostPrice;
            }else
            {
                return null;
            }
        }

        ICommand addInventory;
        public ICommand AddInventory
        {
            get
            {
                // Stock changes only when the dialog returns true. A null stock counts as 0 before
                // the dialog quantity is added, and a negative result is clamped to 0. For
                // example, 3 plus -5 gives -2 and then 0, raising the Stock change twice.
                return addInventory ?? (addInventory = new RelayCommand((param) => 
                { 
                    AddInventoryViewModel _vm = new AddInventoryViewModel { AddInventoryString = Properties.Resources.AddInventory };

                    if (dialogService.ShowDialog(_vm, param, System.Windows.ResizeMode.NoResize).Value)
                    {
                        Stock = stock.GetValueOrDefault() + _vm.Quantity;

                        if(stock < 0)
                        {
                            Stock = 0;
                        }
                    }
                }));
            }
        }

        ICommand substractInventory;
        public ICommand SubstractInventory
        {
            get
            {
                return substractInventory ?? (substractInventory = new RelayCommand((param) =>
                {
       
                    AddInventoryViewModel _vm = new AddInventoryViewModel { AddInventoryString = Properties.Resources.SubstractInventory };

                    if(dialogService.ShowDialog(_vm,param,System.Windows.ResizeMode.NoResize).Value)
                    {
                        // Unlike AddInventory, a null stock stays null here: nullable subtraction
                        // yields null, and null < 0 is false. A result below zero is clamped, e.g.
                        // 3 minus 5 gives 0.
                        Stock = stock - _vm.Quantity;
                        if(stock < 0)
                        {
                            Stock = 0;
                        }
                    }
                }));
                
            }
        }

        ICommand saveCommand;
        public override ICommand SaveCommand
        {
            get
            {
                // Copies stock, threshold and the stock-control flag onto the product first, then
                // runs the base save. The base save checks the tax rate, writes the remaining
                // fields and closes the window. The stock fields are already on the product even
                // if the base stops for a missing tax rate.
                return saveCommand ?? (saveCommand = new RelayCommand((param) =>
                {
                    product.Stock = stock;
                    // stockLowLevel was validated by the setter in the settings culture and is
                    // parsed here with the same culture.
                    product.StockLowLevel = string.IsNullOrEmpty(stockLowLevel) ? (decimal?)null : decimal.Parse(stockLowLevel, settings.CultureInfo);
                    product.StockControl = stockControl;
                    base.SaveCommand.Execute(param);
                }));
            }
        }
    }
}
