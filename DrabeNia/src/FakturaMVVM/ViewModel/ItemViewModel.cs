/*
 * Represents one line of a document and keeps its money values consistent. Changing unit price,
 * quantity, tax rate or discount calls recalculateValues, which sets SubTotal; SubTotal sets Total
 * when a tax rate is known, and Total in turn invokes the CalculateSummary callback and sets
 * TaxAmount. Edits also move the item from Unchanged to Changed. Quantity entered as text is
 * parsed with the configured culture and, for stock-controlled products on invoices, first checked
 * against and then deducted from the product's stock.
 */
using System;
using System.ComponentModel;
using System.Linq;
using FakturaMVVM.Core;
using FakturaMVVM.Model;
using FakturaMVVM.Model.Util;
using FakturaMVVM.Interfaces;
using System.Runtime.CompilerServices;

namespace FakturaMVVM.ViewModel
{
    public class ItemViewModel : BaseViewModel, IDocumentItem
    {
        #region Members
        private decimal unitPrice;
        private string description;
        private string quantityStr;
        private decimal quantity;
        private int taxRateID;
        private TaxRate taxRate;

        private decimal netAmount;
        private decimal grossAmount;
        private decimal taxAmount;
        private int typeId;
        private decimal? discount;
        private string units;

        #endregion

        #region Css
        public int Number { get; set; }
        public int ID { get; set; }
        public int DocumentID { get; set; }
        public int ProductID { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Callback supplied by the owner and invoked whenever Total changes so document totals can
        /// be recomputed; when null it is skipped.
        /// </summary>
        public Action CalculateSummary { get; set; }

        public ItemState State { get; set; }

        public DocumentType DocumentType { get; set; }

        public Product Product { get; set; }



        public decimal UnitPrice
        {
            get { return this.unitPrice; }
            set
            {
                unitPrice = value;
                OnPropertyChanged("UnitPrice");
                recalculateValues();
            }
        }

        public string Description
        {
            get { return this.description; }
            set
            {
                description = value;
                this.OnPropertyChanged("Description");
                // Text-only fields such as this and Units mark the item changed without
                // recalculating amounts.
                setChange();
            }
        }

        public string QuantityStr
        {
            get { return quantityStr; }
            set
            {
                // Text that is not a decimal in the configured culture is ignored: nothing is
                // stored and no notification is raised.
                if (value.IsDecimal(Configuration.GetCultureInfo))
                {
                    var val = default(decimal);
                    if (decimal.TryParse(value, System.Globalization.NumberStyles.Currency, Configuration.GetCultureInfo, out val))
                    {
                        if (Configuration.Settings.UseStockControll && this.ProductType == ProductType.Product && this.DocumentType == DocumentType.Invoice)
                        {
                            // Stock already excludes the current quantity, so the new quantity is
                            // compared with stock plus the old one. Example: stock 5, quantity 3:
                            // a new value of 7 passes and leaves stock 5 + 3 − 7 = 1; 10 exceeds 8
                            // and is rejected with the stock figure, or with the no-more-items
                            // message when stock is 0.
                            if (this.Product.Stock + this.quantity < val)
                            {
                                if (this.Product.Stock == 0)
                                {
                                    Messages.ShowStopMessage(Properties.MessageResources.There_is_no_more_items_in_stock);
                                    return;
                                }
                                else
                                {
                                    Messages.ShowStopMessage(
                                        string.Format("{0} {1}: {2}", 
                                        Properties.MessageResources.There_is_not_enough_items_in_stock, 
                                        Properties.Resources.Stock,
                                        this.Product.Stock));
                                    return;
                                }
                            }
                            else
                            {
                                this.Product.Stock = this.Product.Stock + this.quantity - val;
                                this.quantity = val;
                                quantityStr = val.ToString(Configuration.GetCultureInfo);
                                OnPropertyChanged("QuantityStr");

                                recalculateValues();
                            }
                        }
                        else
                        {
                            // Without stock control, stock is not adjusted; totals are still
                            // recalculated as in the stock-controlled branch.
                            quantityStr = val.ToString(Configuration.GetCultureInfo);
                            this.quantity = val;
                            OnPropertyChanged("QuantityStr");

                            recalculateValues();
                        }
                    }
                }
            }
        }

        public decimal Quantity
        {
            get { return this.quantity; }
            // Sets the value and its text form only, with no notification, stock adjustment or
            // recalculation.
            set { this.quantity = value; quantityStr = value.ToString(Configuration.GetCultureInfo); }
        }

        public int TaxRateID
        {
            get { return this.taxRateID; }

            set
            {
                taxRateID = value;
                recalculateValues();
            }
        }

        public TaxRate TaxRate
        {
            get
            {
                // The rate object is looked up by ID in the model on first read and cached; First
                // throws if no rate has that ID, and ID 0 yields null.
                if(this.taxRate == null && taxRateID != 0)
                {
                    this.taxRate = FakturaModel.TaxRates.Collection.First(s => s.ID == taxRateID);
                }
                return this.taxRate;
            }
            set
            {
                // The cache is assigned before TaxRateID so the recalculation that TaxRateID
                // triggers already uses the new rate.
                this.taxRate = value;
                this.TaxRateID = this.taxRate.ID;
                OnPropertyChanged("TaxRate");
            }
        }
        public decimal SubTotal
        {
            get { return this.netAmount; }
            set
            {
                this.netAmount = value;
                this.OnPropertyChanged("SubTotal");
                if (this.TaxRate != null)
                {
                    // Gross is net plus tax, rounded to 2 places: net 100 at rate 23 gives 123.00.
                    // Without a tax rate, Total is left unchanged.
                    this.Total = Math.Round((value * (this.TaxRate.Rate / 100M)) + value, 2);
                }

            }
        }

        public decimal Total
        {
            get { return this.grossAmount; }
            set
            {
                this.grossAmount = value;
                this.OnPropertyChanged("Total");
                if (this.CalculateSummary != null)
                {
                    this.CalculateSummary();
                }
                // Tax is derived as the difference, e.g. 123.00 − 100 = 23.00, and is set after
                // the summary callback has run.
                this.TaxAmount = Math.Round(value - this.SubTotal, 2); 
            }
        }
        public decimal TaxAmount
        {
            get { return this.taxAmount; }
            set
            {
                this.taxAmount = value;
                this.OnPropertyChanged("TaxAmount");
                
            }
        }

        public int TypeID
        {
            get { return this.typeId; }
            set
            {
                this.typeId = value;
                this.OnPropertyChanged("TypeID");
            }
        }

        public ProductType ProductType
        {
            // Derived from TypeID on every read by parsing its numeric text into the enum.
            get { return (ProductType)Enum.Parse(typeof(ProductType), this.TypeID.ToString()); }
        }

 

        public decimal? Discount
        {
            get { return this.discount; }
            set
            {
                this.discount = value;
                recalculateValues();
                OnPropertyChanged("Discount");
            }
        }

        public string Units
        {
            get { return this.units; }
            set 
            {
                this.units = value;
                OnPropertyChanged("Units");

                setChange();
            }
        }

        #endregion

        #region Initialization

        public ItemViewModel()
       {

        }
        public ItemViewModel(decimal quantity)
        {
            // Sets only the backing field, bypassing QuantityStr, the stock check and
            // recalculation.
            this.quantity = quantity;
        }

        #endregion

        #region Method

        private void recalculateValues()
        {
            if (this.ProductType == ProductType.Discount)
	        {
                // Discount lines add their discount to price × quantity, since subtracting
                // discount × -1 adds it.
                this.SubTotal = (this.unitPrice * this.quantity) - this.discount.GetValueOrDefault() * -1.0M;
            }
            else
	        {
                // Other lines subtract it, with a null discount counting as 0: price 50, quantity
                // 2, discount 10 gives 90.
                this.SubTotal = (this.unitPrice * this.quantity)  - this.discount.GetValueOrDefault();
            }

            setChange();
        }

        private void setChange()
        {
            // Only Unchanged moves to Changed; any other state is kept so it is not overwritten.
            if(this.State == ItemState.Unchanged)
            {
                this.State = ItemState.Changed;
            }
        }
        #endregion


    }

}
