/*
 * Holds one line of a sale document for editing and keeps the product's stock in step with it.
 * Edits to price, quantity, discount or a tax rate call ItemChanged so the owner can recompute
 * SubTotal, Total and the tax amounts, which this class only stores. Choosing a Product returns
 * the old product's stock, copies the new product's prices, tax rates and texts, and resets the
 * quantity to 0. Quantity changes move stock by the difference times StockDirection, so
 * DocumentType and Settings must be set before quantities are edited; a null Settings throws
 * there. The loading constructor fills fields directly, raising no notices, no ItemChanged and no
 * stock move.
 */
using System;

using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Services;
using DrabeNia.Data.Model;

namespace DrabeNia.Modules.Sales.Model
{
    /// <summary>
    /// Line item on a sale document. Edits that affect totals raise ItemChanged so the owner can
    /// recalculate, and text edits move State from Unchanged to Changed. A sale takes its
    /// quantity out of stock and a credit puts it back.
    /// </summary>
    public class SaleItemDisplayModel : BaseViewModel, IItemChanged
    {
        /// <summary>
        /// Called with this line after an edit that affects the amounts; when null, edits only
        /// raise property notices.
        /// </summary>
        public Action<IItemChanged> ItemChanged { get; set; }
        /// <summary>
        /// Read through StockDirection at every stock move, so changing it later changes how
        /// further quantity edits move stock.
        /// </summary>
        public DocumentType DocumentType { get; set; }
        public IMessageService MessageService { get; set; }
        public ISettings Settings { get; set; }
        /// <summary>
        /// Starts Unchanged and is moved to Changed by SetChange; nothing in this class sets it
        /// back.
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
                // Hands back the stock this line had taken from the old product before the new
                // product takes its place, so a sold quantity of 5 calls StockChanged(5).
                if (product != null)
                {
                    product.StockChanged(quantity * StockDirection * -1);
                }

                product = value;
                if (value != null)
                {
                    // Set through the field, so the new product's stock is not touched and the
                    // line starts with nothing taken from it.
                    quantity = 0;

                    // The tax rates are written to fields without ItemChanged; the UnitPrice
                    // assignment below raises it once the rates are in place.
                    taxRate = product.TaxRate;
                    taxRate2 = product.TaxRate2;
                    taxRate3 = product.TaxRate3;

                    // A product with no first price starts at a unit price of 0. Going through the
                    // property raises ItemChanged, so the owner recalculates with the new price.
                    Cost = this.product.CostPrice;
                    UnitPrice = this.product.Price1 ?? 0;
                    // Units, ProductName and Description go through their setters, which mark an
                    // Unchanged line as Changed; Code does not.
                    Units = product.Units;
                    ProductName = product.Name;
                    Description = product.Description;
                    Code = product.Code;
                }
                OnPropertyChanged("Product");
                // The fields set directly above raised no notices, so the rates, amounts, price
                // and quantity are announced again here.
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

        public int SaleId
        {
            get { return saleId; }
            set { saleId = value; }
        }

        /// <summary>
        /// The cost price of the product when the line was made, kept for the profit reports.
        /// </summary>
        public decimal? Cost { get; set; }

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
                // Text edits mark the line Changed without calling ItemChanged.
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
                // A price edit calls ItemChanged but leaves State alone; the line is marked
                // Changed only if the owner then sets Total.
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
                    if (!Product.Stock.HasValue)
                    {
                        // A product with no stock figure gets 0 first, so Stock holds a value
                        // before StockChanged runs.
                        Product.Stock = 0;
                    }
                    // Only the difference is applied, so on an invoice raising the quantity from 3
                    // to 5 takes 2 from stock and lowering it from 5 to 2 gives 3 back.
                    Product.StockChanged((value - quantity) * StockDirection);

                    // The field is updated only after the stock move, because the difference above
                    // needs the old quantity.
                    quantity = value;
                    OnPropertyChanged("Quantity");
                    ItemChanged?.Invoke(this);
                    
                }
                else
                {
                    // Without stock tracking the quantity is stored and the owner told, with no
                    // stock move.
                    quantity = value;
                    OnPropertyChanged("Quantity");
                    ItemChanged?.Invoke(this);
                }

                
            }
        }

        /// <summary>
        /// Each tax rate setter calls ItemChanged, as the tax amounts depend on the rates.
        /// </summary>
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

        /// <summary>
        /// SubTotal and the tax amount setters raise no ItemChanged, so the owner can write its
        /// results back from its handler without being called again.
        /// </summary>
        public decimal SubTotal
        {
            get
            {
                return subTotal;
            }
            set
            {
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
                // Total is the only amount whose setter marks the line Changed.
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
                // The position raises no notice but still marks the line Changed, so reordering
                // lines counts as an edit.
                index = value;
                SetChange();
            }
        }

        public bool IsEditing { get; set; }

        /// <summary>
        /// How the line moves stock: a quotation or proforma leaves it alone (0), a credit or
        /// return invoice puts its quantity back (1), and any other sale takes it out (-1).
        /// </summary>
        public int StockDirection => GetStockDirection(DocumentType);

        /// <summary>
        /// Needs no line, only a type: an Invoice or Receipt gives -1, a ReturnInvoice gives 1 and
        /// a Quotation gives 0.
        /// </summary>
        public static int GetStockDirection(DocumentType documentType)
        {
            if (documentType == DocumentType.Quotation || documentType == DocumentType.Proforma)
            {
                return 0;
            }

            return documentType == DocumentType.CreditInvoice || documentType == DocumentType.ReturnInvoice ? 1 : -1;
        }

        /// <summary>
        /// Sets the change to reflect a altered v key value.
        /// </summary>
        private void SetChange()
        {
            // Only an Unchanged line moves to Changed; any other State is kept as it is.
            if (State == ItemState.Unchanged)
            {
                State = ItemState.Changed;
            }
        }

        /// <summary>
        /// Raises notices only and computes nothing; SubTotal, Total and the tax amounts show new
        /// values only after the owner has set them.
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
        private int saleId;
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
        /// Leaves Settings null, so it must be set before Quantity is assigned or the setter
        /// throws.
        /// </summary>
        public SaleItemDisplayModel()
        {
        }

        /// <summary>
        /// Rebuilds a stored line: fields are written directly, so State stays Unchanged,
        /// ItemChanged is not called and no stock moves. Neither sale nor product may be null, and
        /// DocumentType and ItemChanged are left for the caller to set.
        /// </summary>
        public SaleItemDisplayModel(SaleDetailModel sale, ProductDisplayModel product, TaxRateModel taxRate, TaxRateModel taxRate2, TaxRateModel taxRate3, ISettings settings)
        {
            this.product = product;
            this.Settings = settings;
            this.id = sale.Id;
            this.productName = sale.ProductName;
            this.description = sale.Description;
            this.saleId = sale.SaleId;
            this.unitPrice = sale.UnitPrice;
            this.subTotal = sale.SubTotal;
            this.total = sale.Total;
            this.quantity = sale.Quantity;
            this.discount = sale.Discount;
            this.units = sale.Units;
            this.taxRate = taxRate;
            this.taxRate2 = taxRate2;
            this.taxRate3 = taxRate3;
            this.taxAmount = sale.TaxAmount;
            this.tax2Amount = sale.Tax2Amount;
            this.tax3Amount = sale.Tax3Amount;
            this.Cost = sale.Cost;
            // The code is read from the product, not from the stored line.
            this.code = product.Code;
        }

    }
}
