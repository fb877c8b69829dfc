/*
 * Models one editable line of a purchase document for binding. Choosing a Product copies its
 * defaults (tax rates, cost price as unit price, units, name, description, code) and resets the
 * quantity. When stock control applies, changing Quantity moves the product's stock by the
 * difference. Setters that affect pricing (UnitPrice, Quantity, the three tax rates, Discount)
 * call ItemChanged so the owner can recompute amounts. SubTotal, Total and the tax amounts are
 * only stored here, never computed. Text, Total and Index edits move State from Unchanged to
 * Changed. Settings must be assigned before Quantity is set, because that setter always reads
 * Settings.Configuration.
 */
using System;

using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Services;
using DrabeNia.Data.Model;

namespace DrabeNia.Modules.Purchases.ViewModel
{
    public class PurchaseItemDisplayModel : BaseViewModel, IItemChanged
    {
        /// <summary>
        /// Called with this line after UnitPrice, Quantity, a tax rate or Discount changes. When it
        /// is null, the change goes unannounced.
        /// </summary>
        public Action<IItemChanged> ItemChanged { get; set; }
        public DocumentType PurchaseType { get; set; }
        public IMessageService MessageService { get; set; }
        public ISettings Settings { get; set; }
        /// <summary>
        /// Starts as Unchanged. SetChange only moves Unchanged to Changed, so any other state set
        /// from outside is kept.
        /// </summary>
        public ItemState State { get; set; } = ItemState.Unchanged;
        public FeePlacementType Placement { get; set; } = FeePlacementType.OnTop;

        private ProductDisplayModel product;
        public ProductDisplayModel Product
        {
            get
            {
                return product;
            }
            set
            {
                if (product != null)
                {
                    // Gives the old product back the stock this line took by passing the negated
                    // quantity (quantity 5 gives StockChanged(-5)). This happens whatever the
                    // stock-control settings are.
                    product.StockChanged(quantity * -1);
                }

                product = value;
                if (value != null)
                {
                    // Writing the field rather than Quantity avoids a stock change on the new
                    // product and an ItemChanged call at this point.
                    quantity = 0;

                    // The tax rates go straight into the fields, so their setters' ItemChanged
                    // calls do not fire. PropertiesChanged at the end raises their notifications.
                    taxRate = product.TaxRate;
                    taxRate2 = product.TaxRate2;
                    taxRate3 = product.TaxRate3;

                    // A null cost price becomes 0. This goes through the property, so ItemChanged
                    // fires once here with the new price.
                    UnitPrice = this.product.CostPrice ?? 0;
                    Units = product.Units;
                    ProductName = product.Name;
                    Description = product.Description;
                    Code = product.Code;
                }
                OnPropertyChanged("Product");
                // Refreshes every pricing binding, including the values written directly to fields
                // above.
                PropertiesChanged();
            }
        }
        
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public int PurchaseId
        {
            get { return purchaseId; }
            set { purchaseId = value; }
        }

        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
                OnPropertyChanged("ProductName");
                SetChange();
            }
        }

        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
                OnPropertyChanged("Code");
            }
        }

        public decimal UnitPrice
        {
            get
            {
                return unitPrice;
            }
            set
            {
                unitPrice = value;
                OnPropertyChanged("UnitPrice");
                ItemChanged?.Invoke(this);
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
                SetChange();
            }
        }

        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                // A line with no Product tracks no stock. StockControl must have a value when
                // stock control is on; otherwise this throws. Only products with TypeId
                // 1 track stock.
                if (this.Settings.Configuration.UseStockControl && Product != null && Product.TypeId == (int)ProductType.Product && Product.StockControl.Value)
                {
                    // A null stock is turned into 0 first so the delta below has a number to apply
                    // to.
                    if (!Product.Stock.HasValue)
                    {
                        Product.Stock = 0;
                    }
                    // Applies only the difference, and must run before quantity is overwritten.
                    // Going from 2 to 5 passes 3, and going from 5 to 1 passes -4.
                    Product.StockChanged(value - quantity);

                    quantity = value;
                    OnPropertyChanged("Quantity");
                    ItemChanged?.Invoke(this);
                    
                }
                else
                {
                    // No product, a non-stock product, or stock control switched off: only the
                    // value is stored.
                    quantity = value;
                    OnPropertyChanged("Quantity");
                    ItemChanged?.Invoke(this);
                }

                
            }
        }

        private TaxRateModel taxRate;
        public TaxRateModel TaxRate
        {
            get
            {
                return taxRate;
            }
            set
            {
                taxRate = value;
                OnPropertyChanged("TaxRate");
                ItemChanged?.Invoke(this);
            }
        }

        private TaxRateModel taxRate2;
        public TaxRateModel TaxRate2
        {
            get
            {
                return taxRate2;
            }
            set
            {
                taxRate2 = value;
                OnPropertyChanged("TaxRate2");
                ItemChanged?.Invoke(this);
            }
        }

        private TaxRateModel taxRate3;
        public TaxRateModel TaxRate3
        {
            get
            {
                return taxRate3;
            }
            set
            {
                taxRate3 = value;
                OnPropertyChanged("TaxRate3");
                ItemChanged?.Invoke(this);
            }
        }

        public decimal SubTotal
        {
            get
            {
                return subTotal;
            }
            set
            {
                // Stored as given. The owner that handles ItemChanged is where any recalculation
                // would have to happen.
                subTotal = value;
                OnPropertyChanged("SubTotal");
            }
        }

        public decimal Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
                OnPropertyChanged("Total");
                // Unlike SubTotal and the tax amounts, a new Total marks the line as changed.
                SetChange();
            }
        }

        public decimal TaxAmount
        {
            get
            {
                return taxAmount;
            }
            set
            {
                taxAmount = value;
                OnPropertyChanged("TaxAmount");
            }
        }

        public decimal Tax2Amount
        {
            get
            {
                return tax2Amount;
            }
            set
            {
                tax2Amount = value;
                OnPropertyChanged("Tax2Amount");
            }
        }

        public decimal Tax3Amount
        {
            get
            {
                return tax3Amount;
            }
            set
            {
                tax3Amount = value;
                OnPropertyChanged("Tax3Amount");
            }
        }

        public decimal? Discount
        {
            get
            {
                return discount;
            }
            set
            {
                discount = value;
                OnPropertyChanged("Discount");
                ItemChanged?.Invoke(this);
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
                SetChange();
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
                // Reordering a line counts as a change, so its new position is saved with the
                // rest.
                SetChange();
            }
        }

        public bool IsEditing { get; set; }

        /// <summary>
        /// Sets the change to reflect a altered v key value.
        /// </summary>
        private void SetChange()
        {
            // Leaves every state other than Unchanged as it is.
            if (State == ItemState.Unchanged)
            {
                State = ItemState.Changed;
            }
        }

        /// <summary>
        /// Raises notifications for all pricing properties without changing any values. It is
        /// needed after fields are written directly, as in the Product setter.
        /// </summary>
        public void PropertiesChanged()
        {
            OnPropertyChanged("TaxRate");
            OnPropertyChanged("TaxRate2");
            OnPropertyChanged("TaxRate3");

            OnPropertyChanged("TaxAmount");
            OnPropertyChanged("Tax2Amount");
            OnPropertyChanged("Tax3Amount");

            OnPropertyChanged("UnitPrice");
            OnPropertyChanged("Quantity");

            OnPropertyChanged("Discount");
            OnPropertyChanged("SubTotal");
            OnPropertyChanged("Total");
        }

        #region Private Fields
        private int id;
        private int purchaseId;
        private string productName;
        private string code;
        private decimal unitPrice;
        private string description;
        private decimal quantity;
        private decimal subTotal;
        private decimal total;
        private decimal taxAmount;
        private decimal tax2Amount;
        private decimal tax3Amount;
        private decimal? discount;
        private string units;
        private int index;
        #endregion Private Fields

        /// <summary>
        /// Leaves Settings null, so setting Quantity before Settings is assigned throws a
        /// NullReferenceException.
        /// </summary>
        public PurchaseItemDisplayModel()
        {
        }

        /// <summary>
        /// Builds a line from a stored purchase detail by writing fields directly. This means no
        /// stock is moved, ItemChanged is not called and State stays Unchanged. Unit price and
        /// units come from the stored detail, not from the product. The product is dereferenced for
        /// Code, so it must not be null. ItemChanged and MessageService are not set here.
        /// </summary>
        public PurchaseItemDisplayModel(PurchaseDetailModel purchase, ProductDisplayModel product, TaxRateModel taxRate, TaxRateModel taxRate2, TaxRateModel taxRate3, ISettings settings)
        {
            this.product = product;
            this.Settings = settings;
            this.id = purchase.Id;
            this.productName = purchase.ProductName;
            this.description = purchase.Description;
            this.purchaseId = purchase.PurchaseId;
            this.unitPrice = purchase.UnitPrice;
            this.subTotal = purchase.SubTotal;
            this.total = purchase.Total;
            this.quantity = purchase.Quantity;
            this.discount = purchase.Discount;
            this.units = purchase.Units;
            this.taxRate = taxRate;
            this.taxRate2 = taxRate2;
            this.taxRate3 = taxRate3;
            this.taxAmount = purchase.TaxAmount;
            this.tax2Amount = purchase.Tax2Amount;
            this.tax3Amount = purchase.Tax3Amount;
            this.code = product.Code;
        }

    }
}
