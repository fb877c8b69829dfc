using System;

using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Products.Model
{
    /// <summary>
    /// <c>ProductDisplayModel</c> class represents product details. The tax method, settings,
    /// category name, tax rates, cost and last use are set by the product collection or the mapper.
    /// </summary>
    public class ProductDisplayModel : BaseViewModel
    {
        private ProductModel product;
        private string categoryName;
        private TaxRateModel taxRate;
        private decimal? costPrice;

        public ProductDisplayModel()
            : this(new ProductModel())
        {
        }

        public ProductDisplayModel(ProductModel product)
        {
            this.product = product;
        }

        /// <summary>
        /// The tax method that turns Price1 into the price the profit figures use.
        /// </summary>
        public ITaxMethod TaxMethod { get; set; }

        public ISettings Settings { get; set; }

        /// <summary>
        /// Stock taken or added by open documents and not yet saved; UpdateStock puts it back.
        /// </summary>
        public decimal ReturnToStock { get; set; }

        /// <summary>
        /// Gets the product.
        /// </summary>
        public ProductModel Product
        {
            get { return product; }
        }

        /// <summary>
        /// Gets or sets the product identifier.
        /// </summary>
        /// <value>
        /// The product identifier.
        /// </value>
        public int Id
        {
            get
            {
                return product.Id;
            }
            set
            {
                product.Id = value;
            }
        }

        /// <summary>
        /// Gets or sets the product name.
        /// </summary>
        /// <value>
        /// The product name.
        /// </value>
        public string Name
        {
            get
            {
                return product.Name;
            }
            set
            {
                product.Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the product tax rate.
        /// </summary>
        /// <value>
        /// The product tax rate.
        /// </value>
        public int TaxRateId
        {
            get
            {
                return product.TaxRateId;
            }
            set
            {
                product.TaxRateId = value;
                // Raises "TaxRate" rather than "TaxRateId" because bindings show the resolved rate
                // set for this identifier.
                OnPropertyChanged("TaxRate");
            }
        }

        public int TaxRate2Id
        {
            get { return product.TaxRate2Id; }
            set { product.TaxRate2Id = value; }
        }

        public int TaxRate3Id
        {
            get { return product.TaxRate3Id; }
            set { product.TaxRate3Id = value; }
        }

        /// <summary>
        /// Gets or sets the product category identifier.
        /// </summary>
        /// <value>
        /// The product category identifier.
        /// </value>
        public int? CategoryId
        {
            get
            {
                return product.CategoryId;
            }
            set
            {
                product.CategoryId = value;
                OnPropertyChanged("CategoryId");
            }
        }

        /// <summary>
        /// Gets or sets the product code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        public string Code
        {
            get
            {
                return product.Code;
            }
            set
            {
                product.Code = value;
                OnPropertyChanged("Code");
            }
        }

        /// <summary>
        /// Gets or sets the product type identifier.
        /// </summary>
        /// <value>
        /// <c>1</c> product is product, <c>2</c> product is service, <c>3</c> product is discount, <c>4</c> product is shipment.
        /// </value>
        public int TypeId
        {
            get
            {
                return product.TypeId;
            }
            set
            {
                product.TypeId = value;
                OnPropertyChanged("TypeId");
                // TypeName is derived from TypeID, so both notifications are needed to keep a
                // bound type label in step.
                OnPropertyChanged("TypeName");
            }
        }

        /// <summary>
        /// Gets or sets the product units.
        /// </summary>
        /// <value>
        /// The units.
        /// </value>
        public string Units
        {
            get
            {
                return product.Units;
            }
            set
            {
                product.Units = value;
                OnPropertyChanged("Units");
            }
        }

        /// <summary>
        /// Gets or sets the product description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get
            {
                return product.Description;
            }
            set
            {
                product.Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets the product price1.
        /// </summary>
        /// <value>
        /// The price1.
        /// </value>
        public decimal? Price1
        {
            get
            {
                return product.Price1;
            }
            set
            {
                product.Price1 = value;
                // Only Price1 raises a change notification; Price2 to Price4 update the model
                // silently, so bindings to them will not refresh on assignment.
                OnPropertyChanged("Price1");
            }
        }

        /// <summary>
        /// Gets or sets the product price2.
        /// </summary>
        /// <value>
        /// The price2.
        /// </value>
        public decimal? Price2
        {
            get
            {
                return product.Price2;
            }
            set
            {
                product.Price2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the product price3.
        /// </summary>
        /// <value>
        /// The price3.
        /// </value>
        public decimal? Price3
        {
            get
            {
                return product.Price3;
            }
            set
            {
                product.Price3 = value;
            }
        }

        /// <summary>
        /// Gets or sets the product price4.
        /// </summary>
        /// <value>
        /// The price4.
        /// </value>
        public decimal? Price4
        {
            get
            {
                return product.Price4;
            }
            set
            {
                product.Price4 = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the category.
        /// </summary>
        /// <value>
        /// The name of the category.
        /// </value>
        public string CategoryName
        {
            get
            {
                return categoryName;
            }

            set
            {
                categoryName = value;
                OnPropertyChanged("CategoryName");
            }
        }

        /// <summary>
        /// Gets the name of the product type.
        /// </summary>
        /// <value>
        /// The name of the product type.
        /// </value>
        /// <exception cref="NotImplementedException"></exception>
        public string TypeName
        {
            get
            {
                // Only type identifiers 1 to 4 are mapped; any other value makes this getter
                // throw, which a binding will surface when it reads the property.
                if (TypeId == (int)ProductType.Product)
                {
                    return Resources.Product;
                }
                if (TypeId == (int)ProductType.Service)
                {
                    return Resources.Service;
                }
                if (TypeId == (int)ProductType.Discount)
                {
                    return Resources.Discount;
                }
                if (TypeId == (int)ProductType.Shipping)
                {
                    return Resources.Shipment;
                }
                throw new NotImplementedException("Undefined product type");
            }
        }

        /// <summary>
        /// Gets or sets the product stock.
        /// </summary>
        /// <value>
        /// The product stock.
        /// </value>
        public decimal? Stock
        {
            get
            {
                return product.Stock;
            }
            set
            {
                product.Stock = value;
                OnPropertyChanged("Stock");
                // Stock feeds every derived total and both stock flags, so each of them is
                // notified here as well.
                OnPropertyChanged("Profit");
                OnPropertyChanged("TotalCost");
                OnPropertyChanged("TotalPrice");
                OnPropertyChanged("TotalProfit");
                OnPropertyChanged("IsStockLowLevel");
                OnPropertyChanged("IsStockZero");
            }
        }

        /// <summary>
        /// Gets or sets the product stock low level.
        /// </summary>
        /// <value>
        /// The product stock low level.
        /// </value>
        public decimal? StockLowLevel
        {
            get
            {
                return product.StockLowLevel;
            }
            set
            {
                product.StockLowLevel = value;
                OnPropertyChanged("StockLowLevel");
                OnPropertyChanged("Profit");
                OnPropertyChanged("TotalCost");
                OnPropertyChanged("TotalPrice");
                OnPropertyChanged("TotalProfit");
                OnPropertyChanged("IsStockLowLevel");
                OnPropertyChanged("IsStockZero");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this product use product stock control.
        /// </summary>
        /// <value>
        ///   <c>true</c> if product product stock control; otherwise, <c>false</c>.
        /// </value>
        public bool? StockControl
        {
            get
            {
                return product.StockControl;
            }
            set
            {
                product.StockControl = value;
                OnPropertyChanged("StockControl");
            }
        }

        /// <summary>
        /// Gets the product tax rate.
        /// </summary>
        /// <value>
        /// The product tax rate.
        /// </value>
        public TaxRateModel TaxRate
        {
            get
            {
                return taxRate;
            }
            set
            {
                taxRate = value;
            }
        }

        public TaxRateModel TaxRate2 { get; set; }

        public TaxRateModel TaxRate3 { get; set; }

        public bool SalesItem
        {
            get { return product.SalesItem; }
            set { product.SalesItem = value; }
        }

        public bool PurchaseItem
        {
            get { return product.PurchaseItem; }
            set { product.PurchaseItem = value; }
        }

        public bool? Inactive
        {
            get { return product.Inactive; }
            set { product.Inactive = value; }
        }

        public DateTime? ExpiryDate
        {
            get { return product.ExpiryDate; }
            set { product.ExpiryDate = value; }
        }

        public string BatchNo
        {
            get { return product.BatchNo; }
            set { product.BatchNo = value; }
        }

        /// <summary>
        /// Gets a value indicating whether [low stock alert].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [low stock alert]; otherwise, <c>false</c>.
        /// </value>
        public bool IsStockLowLevel
        {
            get
            {
                // Both checks read StockControl.Value, so a null StockControl throws unless the
                // global UseStockControl setting is on.
                if (!Settings.Configuration.UseStockControl &&
                    !StockControl.Value)
                {
                    return false;
                }
                // Lifted comparison: if Stock or StockLowLevel is null the result is false, so no
                // low-level alert is raised.
                if (Stock <= StockLowLevel)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [stock is zero].
        /// </summary>
        /// <value>
        /// <c>true</c> if [stock is zero]; otherwise, <c>false</c>.
        /// </value>
        public bool IsStockZero
        {
            get
            {
                if (!Settings.Configuration.UseStockControl &&
                    !StockControl.Value)
                {
                    return false;
                }
                // A missing stock value counts as zero stock, unlike the low-level check where a
                // null value yields false.
                if (!Stock.HasValue || Stock.Value == decimal.Zero)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the last used.
        /// </summary>
        /// <value>
        /// The date of the latest sale of this product, or null.
        /// </value>
        public DateTime? LastUsed { get; set; }

        /// <summary>
        /// Gets or sets the cost price.
        /// </summary>
        /// <value>
        /// The cost price.
        /// </value>
        public decimal? CostPrice
        {
            // Cost comes from the first supplier record for this product; with several suppliers
            // the others are ignored.
            get
            {
                return costPrice;
            }
            // The setter also notifies the values derived from the cost.
            set
            {
                costPrice = value;
                OnPropertyChanged("CostPrice");
                OnPropertyChanged("Profit");
                OnPropertyChanged("TotalCost");
                OnPropertyChanged("TotalPrice");
                OnPropertyChanged("TotalProfit");
                OnPropertyChanged("IsStockLowLevel");
                OnPropertyChanged("IsStockZero");
            }
        }

        /// <summary>
        /// Gets the product profit.
        /// </summary>
        /// <value>
        /// The product profit.
        /// </value>
        public decimal? Profit
        {
            get
            {
                // Profit is only for type Product; TaxRate.Rate throws if the product's TaxRateID
                // has no matching tax rate.
                if (product.Type == ProductType.Product &&
                    CostPrice != null && Price1 != null)
                {
                    // Price1 is passed through the tax method before subtracting cost, e.g. a
                    // price of 100 giving 123 after tax with cost 80 yields 43.
                    return (decimal?)TaxMethod.GetPrice(Price1, TaxRate.Rate)
                        - CostPrice;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the total cost.
        /// </summary>
        /// <value>
        /// The total cost.
        /// </value>
        public decimal? TotalCost
        {
            get
            {
                if (product.Type == ProductType.Product &&
                    CostPrice != null && Stock != null)
                {
                    // For example a cost of 2.50 and stock of 40 give a total cost of 100.
                    return (decimal?)CostPrice * Stock;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the total price.
        /// </summary>
        /// <value>
        /// The total price.
        /// </value>
        public decimal? TotalPrice
        {
            get
            {
                if (product.Type == ProductType.Product &&
                    Price1 != null && Stock != null)
                {
                    return (decimal?)TaxMethod.GetPrice(Price1, TaxRate.Rate) * Stock;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the total profit.
        /// </summary>
        /// <value>
        /// The total profit.
        /// </value>
        public decimal? TotalProfit
        {
            get
            {
                if (product.Type == ProductType.Product &&
                    Profit != null && Stock != null)
                {
                    // Profit is recomputed here, so with stock 10 and a unit profit of 43 the
                    // total is 430.
                    return (decimal?)Profit * Stock;
                }
                return null;
            }
        }

        /// <summary>
        /// Changes the stock by the given amount and keeps the opposite amount pending, so
        /// UpdateStock can undo it; selling 3 gives StockChanged(-3).
        /// </summary>
        public void StockChanged(decimal value)
        {
            Stock = Stock.GetValueOrDefault() + value;
            ReturnToStock -= value;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
