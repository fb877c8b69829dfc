/*
 * Adds stock tracking and an editable supplier list to the product detail view model. The
 * constructor loads the product's supplier rows from FakturaModel, resolves each contractor and
 * copies stock values in as culture-formatted strings. It then sets the stock colour, and only
 * after that subscribes to collection changes, so the loaded rows are never marked Added. Editing
 * Stock or StockLowLevel re-runs the colour check. Removing a loaded row queues a Supplier stub
 * carrying only its ID in RemovedSuppliers.
 */
using FakturaMVVM.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace FakturaMVVM.ViewModel
{
    public class ProductDetailStockControlViewModel : ProductDetailViewModel
    {
        
        /// <summary>
        /// Starts white and stays at its last value whenever the colour check's conditions fail.
        /// </summary>
        Brush stockColor = Brushes.White;

        /// <summary>
        /// Created lazily and filled only by the collection-changed handler.
        /// </summary>
        private List<FakturaMVVM.Model.Supplier> removedSuppliers;

        public List<FakturaMVVM.Model.Supplier> RemovedSuppliers
        {
            get 
            {
                if (removedSuppliers == null)
                {
                    removedSuppliers = new List<Supplier>();
                }

                return removedSuppliers; 
            }
        }

        ObservableCollection<SupplierViewModel> suppliers;

        public ObservableCollection<SupplierViewModel> Suppliers
        {
            get
            {
                if (suppliers == null)
                {
                    suppliers = new ObservableCollection<SupplierViewModel>();
                }
                return suppliers;
            }
            set
            {
                suppliers = value;
            }
        }

        public string Stock
        {
            get
            {
                return stock;
            }
            set
            {
                // Input that is not a decimal in the configured culture is dropped silently, so
                // the old value and colour remain.
                if (value.IsDecimal(Configuration.GetCultureInfo))
                {
                    this.stock = value;
                    this.OnPropertyChanged("Stock");
                    CheckIfLowLevel();
                }
            }
        }

        public string StockLowLevel
        {
            get
            {
                return stockLowLevel;
            }
            set
            {
                if (value.IsDecimal(Configuration.GetCultureInfo))
                {
                    this.stockLowLevel = value;
                    this.OnPropertyChanged("StockLowLevel");
                    CheckIfLowLevel();
                }
            }
        }

        public System.Windows.Media.Brush StockColor
        {
            get 
            {
                return stockColor; 
            }
            set 
            {
                stockColor = value;
                this.OnPropertyChanged("StockColor");
            }
        }

        /// <summary>
        /// Colour check: with stock "0" it is Red; with stock "3" and low level "5" it is
        /// LightCoral; with stock "7" and low level "5" it is White. AllowDecimalPoint rejects
        /// signs and group separators, so "-1" skips the check entirely. An unparsable low level
        /// leaves decValueLowLevel at 0, so any positive stock shows White.
        /// </summary>
        private void CheckIfLowLevel()
        {
            decimal decValue, decValueLowLevel = default(Decimal);

            if (Configuration.Settings.UseStockControll
                && this.IsProduct
                && decimal.TryParse(Stock,
                                System.Globalization.NumberStyles.AllowDecimalPoint,
                                Configuration.GetCultureInfo,
                                out decValue))
            {
                decimal.TryParse(StockLowLevel,
                                System.Globalization.NumberStyles.AllowDecimalPoint,
                                Configuration.GetCultureInfo,
                                out decValueLowLevel);

                if (decValue == decimal.Zero)
                {
                    StockColor = Brushes.Red;
                }
                else if (decValue <= decValueLowLevel)
                {
                    StockColor = Brushes.LightCoral;
                }
                else
                {
                    StockColor = Brushes.White;
                }
            }
        }

        public ProductDetailStockControlViewModel()
        {
        }

        public ProductDetailStockControlViewModel(Product product)
            : base(product)
        {
            // Keeps only supplier rows whose ProductId matches this product.
            var suppliersFiltered = FakturaModel.Suppliers.Collection.Where(s =>
                            {
                                return s.ProductId == product.ID;
                            }).ToList();
            
            foreach (var supplier in suppliersFiltered)
            {
                // Single throws unless exactly one contractor has the row's CustomerId. The
                // initializer assigns ID first, so the Customer and Price setters see a nonzero ID
                // and set State to Changed.
                Suppliers.Add(new SupplierViewModel() 
                { 
                    ID = supplier.ID, 
                    Customer = FakturaModel.Contractors.Collection.Single(s => { return s.ID == supplier.CustomerId; }), 
                    Price = supplier.Price 
                });
            }

            // A null Stock or StockLowLevel becomes "0" formatted in the configured culture.
            this.stock = product.Stock.GetValueOrDefault().ToString(Configuration.GetCultureInfo);
            this.stockLowLevel = product.StockLowLevel.GetValueOrDefault().ToString(Configuration.GetCultureInfo);


            CheckIfLowLevel();

            // Subscribing here rather than before the loop keeps the loaded rows from triggering
            // the Add branch.
            Suppliers.CollectionChanged += new NotifyCollectionChangedEventHandler(Suppliers_CollectionChanged);
        }

        void Suppliers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only the first new or old item of each event is handled.
                case NotifyCollectionChangedAction.Add:
                    ((SupplierViewModel)e.NewItems[0]).State = ItemState.Added;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var removedSupplier = ((SupplierViewModel)e.OldItems[0]);

                    //add only supplier which was in the database
                    if (removedSupplier.State != ItemState.Added)
                    {
                        removedSupplier.State = ItemState.Removed;
                        // The stub carries only the ID; other fields keep their defaults.
                        RemovedSuppliers.Add(new Supplier { ID = removedSupplier.ID });
                    }

                    break;
            }
        }
    }

    public class SupplierViewModel
    {
        public int ID { get; set; }

        private Contractor customer;
        
        public Contractor Customer
        {
            get { return customer; }
            set
            {
                customer = value;

                // An ID of 0 marks a row not yet stored, which stays Added rather than Changed.
                if (ID != 0)
                {
                    State = ItemState.Changed;
                }
            }
        }

        private decimal price;
        
        public decimal Price
        {
            get { return price; }
            set
            {
                price = value;
                if (ID != 0)
                {
                    State = ItemState.Changed;
                }                
            }
        }

        /// <summary>
        /// A public field rather than a property, so setting it raises no change notification.
        /// </summary>
        public ItemState State = ItemState.Unchanged;
    }
}
