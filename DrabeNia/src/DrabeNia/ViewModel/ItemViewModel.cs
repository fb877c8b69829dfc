/*
 * Holds one editable line of a document: product, quantity, unit price, discount and tax rate,
 * with sub-total, total and tax derived from them through the assigned ITaxMethod. Values live in
 * private fields and go back to the DocumentItem entity only when the DocumentItem property is
 * read. Changing price, quantity, tax rate or discount reruns the calculation, which notifies the
 * totals, calls CalculateSummary and marks State as Changed. Quantity typed as text is parsed in
 * the settings' culture and, for invoices under stock control, checked against the product's stock
 * and deducted from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Domain.Entities;
using DrabeNia.Properties;

namespace DrabeNia.ViewModel
{
    public class ItemViewModel:BaseViewModel
    {
        /// <summary>
        /// Starts with an empty entity and calculation disabled; calculation stays off until a
        /// product is assigned.
        /// </summary>
        public ItemViewModel()
        {
            this.documentItem = new DocumentItem();
        }

        /// <summary>
        /// Copies the stored line into fields directly rather than through the setters, so loading
        /// neither recalculates nor marks the item Changed; calculation is enabled only at the end.
        /// settings must be non-null, since its culture formats the quantity.
        /// </summary>
        public ItemViewModel(DocumentItem d, ProductViewModel product, TaxRate taxRate, ISettings settings)
        {
            this.documentItem = d;
            this.product = product;
            this.Settings = settings;

            this.description = d.Description;
            this.typeId = product.TypeID;
            this.unitPrice = d.UnitPrice;
            this.subTotal = d.SubTotal;
            this.total = d.Total;
            this.taxAmount = d.TaxAmount;
            this.cost = d.Cost;
            this.quantityOriginal = d.Quantity;
            this.quantity = d.Quantity;
            this.quantityStr = d.Quantity.ToString(settings.GetCultureInfo);
            this.discount = d.Discount;
            this.productName = d.ProductName;
            this.units = d.Units;

            this.taxRate = taxRate;
            canRecalculate = true;
        }

        #region param

        private bool canRecalculate = false;
        private ProductViewModel product;
        private DocumentItem documentItem;
        private decimal? cost;
        private string productName;
        private decimal unitPrice;
        private string description;
        private string quantityStr;
        private decimal quantity;
        private decimal quantityOriginal;
        private TaxRate taxRate;
        private decimal subTotal;
        private decimal total;
        private decimal taxAmount;
        private int typeId;
        private decimal? discount;
        private string units;

        #endregion

        #region prop

        public Action CalculateSummary {get;set;}

        public DocumentType DocumentType { get; set; }

        public ItemState State { get; set; } = ItemState.Unchanged;    

        public ITaxMethod TaxMethod { get; set; }

        public IMessageService MessageService { get; set; }

        public ISettings Settings { get; set; }

        public ProductViewModel Product
        {
            get { return product; }
            // Choosing a product resets the line: quantity 0 and the product's tax rate, first
            // price, units, name and description. If calculation was still off, the setters called
            // here skip recalculation, because canRecalculate is set only at the end. QuantityStr
            // "0" goes through parsing, so Settings must already be assigned.
            set
            {
                product = value;
                if (value != null)
                {
                    this.typeId = product.TypeID;
                    this.cost = product.CostPrice;
                    this.quantity = 0;
                    this.TaxRate = product.TaxRate;
                    this.QuantityStr = "0";
                    this.UnitPrice = product.Price1.GetValueOrDefault();
                    this.Units = product.Units;
                    this.ProductName = product.Name;
                    this.Description = product.Description;
                    this.canRecalculate = true;
                }
                OnPropertyChanged("Product");
            }
        }

        /// <summary>
        /// Reading this writes every field back into the entity before returning it; it needs both
        /// a tax rate and a product, whose IDs are copied.
        /// </summary>
        public DocumentItem DocumentItem
        {
            get
            {
                this.documentItem.Description = description;
                this.documentItem.UnitPrice = unitPrice;
                this.documentItem.SubTotal = subTotal;
                this.documentItem.Total = total;
                this.documentItem.Discount = discount;
                this.documentItem.ProductName = productName;
                this.documentItem.Units = units;
                this.documentItem.TaxRateID = taxRate.ID;
                this.documentItem.ProductID = product.ID;
                this.documentItem.Cost = cost;
                this.documentItem.Quantity = quantity;
                this.documentItem.TaxAmount = taxAmount;

                return documentItem;
            }
        }

        public decimal? Cost
        {
            get { return cost; }
            set { cost = value; }
        }

        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                OnPropertyChanged("ProductName");
                setChange();
            }
        }

        public decimal UnitPrice
        {
            get { return unitPrice; }
            // On credit documents the sign is forced. A line with TypeID 3 is made non-negative
            // and any other line non-positive, so 25 becomes -25, while a TypeID 3 price of -25
            // becomes 25. Other document types keep the value as given.
            set
            {
                if (this.DocumentType == DocumentType.Credit && this.TypeID == 3)
                {
                    if (value < 0) 
                    {
                        value *= -1;
                    }
                }
                else if (this.DocumentType == DocumentType.Credit && value > 0)
                {
                    value *= -1;
                }

                unitPrice = value;
                OnPropertyChanged("UnitPrice");
                this.recalculateValues();

            }
        }

        public string Description
        {
            get { return description; }
            set { description = value;
            OnPropertyChanged("Description");
            setChange();
            }
        }

        public string QuantityStr
        {
            get { return quantityStr; }
            // Text that is not a decimal in the settings' culture, or fails to parse with currency
            // style, is ignored: the old quantity stays and no notification is raised.
            set
            {
                if (value.IsDecimal(Settings.GetCultureInfo))
                {
                    var val = 0M;
                    if (decimal.TryParse(value, NumberStyles.Currency, Settings.GetCultureInfo, out val))
                    {
                        // Stock is checked only when stock control is on, the line's TypeID equals
                        // the Invoice value, the document is an invoice and the product tracks
                        // stock.
                        if (Settings.Configuration.UseStockControl == true && this.TypeID == (int)DocumentType.Invoice &&
                            this.DocumentType == DocumentType.Invoice)
                        {
                            if (this.Product.StockControl == true)
                            {
                                // The quantity already on this line counts as available. With
                                // stock 5 and quantity 2, asking for 8 is refused (5 + 2 < 8) and
                                // the old quantity stays.
                                if ((this.Product.Stock.GetValueOrDefault() + this.quantity) < val)
                                {
                                    if (this.Product.Stock == 0)
                                    {
                                        MessageService.ShowStopMessage(MessageResources.There_is_no_more_items_in_stock);
                                    }
                                    else
                                    {
                                        MessageService.ShowStopMessage(string.Format("{0} {1}: {2}", 
                                            MessageResources.There_is_not_enough_items_in_stock, 
                                            Resources.Stock, 
                                            this.Product.Stock));
                                    }

                                    return;
                                }
                                else
                                {
                                    // Stock moves by the difference: going from 2 to 4 takes 2
                                    // more items, so stock 5 becomes 3, and lowering the quantity
                                    // returns items.
                                    this.Product.Stock += (quantity - val);
                                }
                            }
                        }

                        quantity = val;
                        quantityStr = val.ToString(Settings.GetCultureInfo);
                        OnPropertyChanged("QuantityStr");
                        this.recalculateValues();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the quantity with no stock check and no notification for Quantity or QuantityStr,
        /// though the totals are still recalculated.
        /// </summary>
        public decimal Quantity
        {
            get { return quantity; }
            set { quantity = value; 
            this.quantityStr = value.ToString(Settings.GetCultureInfo);
            recalculateValues();
            }
        }

        public decimal QuantityOriginal
        {
            get { return quantityOriginal; }
            set { quantityOriginal = value; }
        }

        public TaxRate TaxRate
        {
            get { return taxRate; }
            set
            {
                taxRate = value;
                OnPropertyChanged("TaxRate");
                this.recalculateValues();
            }
        }

        public decimal SubTotal
        {
            get { return subTotal; }
            set { subTotal = value;
            OnPropertyChanged("SubTotal");
            }
        }

        public decimal Total
        {
            get { return total; }
            set { total = value;
            OnPropertyChanged("Total");
            }
        }

        public decimal TaxAmount
        {
            get { return taxAmount; }
            set { taxAmount = value;
            OnPropertyChanged("TaxAmount");
            }
        }

        public int TypeID
        {
            get { return typeId; }
            set { typeId = value;
            OnPropertyChanged("TypeID");
            }
        }

        public decimal? Discount
        {
            get { return discount; }
            set { discount = value;
            OnPropertyChanged("Discount");
            this.recalculateValues();
            }
        }

        public string Units
        {
            get { return units; }
            set { units = value;
            OnPropertyChanged("Units");
            setChange();
            }
        }

        private void recalculateValues()
        {
            // Does nothing without a tax rate or while calculation is disabled; TaxMethod must be
            // assigned whenever it does run.
            if (taxRate == null || canRecalculate == false)
            {
                return;
            }

            // For TypeID 3 the discount is added rather than subtracted: with a tax-method
            // sub-total of 100 and a discount of 10, other lines get 90 and these get 110.
            if (this.TypeID == 3)
            {
                subTotal = TaxMethod.GetSubTotal(UnitPrice, TaxRate.Rate, Quantity) - (Discount.GetValueOrDefault() * -1);
                total = this.TaxMethod.GetTotal(UnitPrice, TaxRate.Rate, Quantity) - (Discount.GetValueOrDefault() *-1);

            }
            else
            {
                subTotal = TaxMethod.GetSubTotal(UnitPrice, TaxRate.Rate, Quantity) - Discount.GetValueOrDefault();
                total = this.TaxMethod.GetTotal(UnitPrice, TaxRate.Rate, Quantity) - Discount.GetValueOrDefault();
            }

            // The discount is applied to both amounts, so it leaves the tax unchanged: sub-total
            // 100, total 121 and discount 10 give 90, 111 and a tax of 21.
            taxAmount = total - subTotal;
               
            OnPropertyChanged("SubTotal");
            OnPropertyChanged("Total");

            // Lets the owner recompute document-wide sums after each line change.
            if (CalculateSummary != null)
            {
                CalculateSummary();
            }

            this.setChange();
        }

        private void setChange()
        {
            // Only Unchanged moves to Changed; any other State is kept.
            if (this.State == ItemState.Unchanged)
            {
                this.State = ItemState.Changed;
            }
        }

        #endregion
    }
}
