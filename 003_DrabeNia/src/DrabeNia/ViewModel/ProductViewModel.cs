using System;
using System.Linq;

using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Properties;

namespace DrabeNia.ViewModel
{
    /// <summary>
    /// <c>ProductViewModel</c> class represents product details.
    /// </summary>
    public class ProductViewModel : BaseDialogViewModel
    {
        private IRepository repository;
        private ITaxMethod taxMethod;
        private Product product;
        private string categoryName;

        public ProductViewModel(Product product, IRepository repository)
        {
            this.repository = repository;
            this.product = product;

            // The tax method is chosen once from the global setting, so changing InclusiveTax
            // later does not affect an existing view-model until it is rebuilt.
            if (Configuration.Configuration.Settings.InclusiveTax)
            {
                taxMethod = new InclusiveTaxMethod();
            }
            else
            {
                taxMethod = new ExclusiveTaxMethod();
            }
            // SingleOrDefault throws if two categories share the product's CategoryID; a null
            // CategoryID or no match leaves categoryName null.
            Category category = repository.Categories.Collection
                .SingleOrDefault(s => s.ID == product.CategoryID);
            if (category != null)
            {
                categoryName = category.Name;
            }
        }

        #region Dialog implementation

        /// <summary>
        /// The title is fixed to the product resource; the empty setter only satisfies the base
        /// contract and ignores assignments.
        /// </summary>
        public override string DialogTitle
        {
            get { return Resources.Product; }
            set { }
        }
        #endregion

        /// <summary>
        /// Gets the product.
        /// </summary>
        public Product Product
        {
            get { return product; }
        }

        /// <summary>
        /// Gets or sets the product identifier.
        /// </summary>
        /// <value>
        /// The product identifier.
        /// </value>
        public int ID
        {
            get
            {
                return product.ID;
            }
            set
            {
                product.ID = value;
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
        public int TaxRateID
        {
            get
            {
                return product.TaxRateID;
            }
            set
            {
                product.TaxRateID = value;
                // Raises "TaxRate" rather than "TaxRateID" because bindings show the resolved rate
                // looked up from the repository by this identifier.
                OnPropertyChanged("TaxRate");
            }
        }

        /// <summary>
        /// Gets or sets the product category identifier.
        /// </summary>
        /// <value>
        /// The product category identifier.
        /// </value>
        public int? CategoryID
        {
            get
            {
                return product.CategoryID;
            }
            set
            {
                product.CategoryID = value;
                OnPropertyChanged("CategoryID");
            }
        }

        /// <summary>
        /// Gets or sets the product index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public string Index
        {
            get
            {
                return product.Index;
            }
            set
            {
                product.Index = value;
                OnPropertyChanged("Index");
            }
        }

        /// <summary>
        /// Gets or sets the product type identifier.
        /// </summary>
        /// <value>
        /// <c>1</c> product is product, <c>2</c> product is service, <c>3</c> product is discount, <c>4</c> product is shipment.
        /// </value>
        public int TypeID
        {
            get
            {
                return product.TypeID;
            }
            set
            {
                product.TypeID = value;
                OnPropertyChanged("TypeID");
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
                // Only Price1 raises a change notification; Price2 to Price4 update the entity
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
                if (TypeID == 1)
                {
                    return Resources.Product;
                }
                if (TypeID == 2)
                {
                    return Resources.Service;
                }
                if (TypeID == 3)
                {
                    return Resources.Discount;
                }
                if (TypeID == 4)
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
        public TaxRate TaxRate
        {
            get
            {
                return repository.TaxRates.Collection.SingleOrDefault(s =>
                    s.ID == TaxRateID);
            }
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
                if (!Configuration.Configuration.Settings.UseStockControl &&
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
                if (!Configuration.Configuration.Settings.UseStockControl &&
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
        /// Gets the last used.
        /// </summary>
        /// <value>
        /// The last used.
        /// </value>
        public string LastUsed
        {
            get
            {
                string lastUsed = string.Empty;

                // Get the last document item for this product.
                DocumentItem documentItem = repository.DocumentItems.Collection
                    .Where(s => s.ProductID == ID)
                    .LastOrDefault();
                // The last item matching in the collection's order is taken, not the one with the
                // latest issue date; Single throws if its document is missing.
                if (documentItem != null)
                {
                    lastUsed = repository.Documents.Collection
                        .Single(s => s.ID == documentItem.DocumentID)
                        .IssueDate.ToString("yyyy-MM-dd");
                }

                return lastUsed;
            }
        }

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
                Supplier s = repository.Suppliers.Collection
                        .Where(w => w.ProductId == ID)
                        .FirstOrDefault();
                if (s != null)
                {
                    return s.Cost;
                }
                return null;
            }
            // The setter stores nothing; it only raises notifications so views re-read the
            // supplier-based cost and the values derived from it.
            set
            {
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
                    return (decimal?)taxMethod.GetPrice(Price1, TaxRate.Rate)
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
                    return (decimal?)taxMethod.GetPrice(Price1, TaxRate.Rate) * Stock;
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
        /// Gets the name of the supplier.
        /// </summary>
        /// <value>
        /// The name of the supplier.
        /// </value>
        public string SupplierName
        {
            get
            {
                Supplier supplier = repository.Suppliers.Collection
                    .Where(w => w.ProductId == ID)
                    .FirstOrDefault();
                // Returns null when no supplier record exists, but an empty string when the
                // supplier's customer cannot be found, so callers can tell the two apart.
                if (supplier != null)
                {
                    Customer data = repository.Customers.Collection
                        .Where(w => w.ID == supplier.CustomerId)
                        .FirstOrDefault();
                    if (data != null)
                    {
                        return data.Name;
                    }
                    // provider of product does not exist we return an empty string.
                    return string.Empty;
                }
                return null;
            }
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
