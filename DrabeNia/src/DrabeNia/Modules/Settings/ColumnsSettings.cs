/*
 * Holds the default column layouts for the document, customer, product, purchase and expense
 * grids, and persists all five in one file. The static Instance getter loads that file on first
 * read and caches the result. After loading, it rebuilds any list that is empty or shorter than
 * expected. If the file is missing or loading throws, it builds every default list instead. The
 * default builders read SettingsFactory.Instance.Configuration, so building defaults loads the
 * configuration settings first. Column raises change notifications for Name and Visible, and
 * ProductColumn adds a flag marking the stock-related product columns.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Properties;
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// Lazily loaded singleton holding the column lists; Save writes the cached static instance,
    /// not the object it is called on.
    /// </summary>
    public class ColumnsSettings : IColumnsSettings
    {
        /// <summary>
        /// Stays null until Instance is first read; after that the getter returns this same object.
        /// </summary>
        private static ColumnsSettings instance;
        /// <summary>
        /// Static readonly, so the path is read once when the class is initialized; later changes
        /// to Paths are not picked up.
        /// </summary>
        private static readonly string path = Paths.Instance.ColumnsSettingsPath;

        /// <summary>
        /// Set to false after loading from file; a freshly built default instance also leaves it at
        /// false.
        /// </summary>
        public bool SaveSettings { get; set; }

        public ObservableCollection<Column> Documents { get; set; }
        public ObservableCollection<Column> Customers { get; set; }
        public ObservableCollection<ProductColumn> Products { get; set; }
        public ObservableCollection<Column> Purchases { get; set; }
        public ObservableCollection<Column> Expenses { get; set; }

        /// <summary>
        /// Builds 16 document columns with Ids 1 to 16 and DisplayIndex starting at 1. The four
        /// custom-field columns (Ids 12 to 15) take their headers from configuration and keep
        /// Visible at its default false. Note is hidden explicitly. The count of 16 is the
        /// threshold that Instance checks.
        /// </summary>
        private void SetDocumentColumns()
        {
            var items = new List<Column>
            {
                new Column() { Id = 1, Name = Resources.Type, Visible = true, DisplayIndex = 1 },
                new Column() { Id = 2, Name = Resources.Number, Visible = true, DisplayIndex = 2 },
                new Column() { Id = 3, Name = Resources.Customer, Visible = true, DisplayIndex = 3 },
                new Column() { Id = 4, Name = Resources.PostCode, Visible = true, DisplayIndex = 4 },
                new Column() { Id = 5, Name = Resources.Total, Visible = true, DisplayIndex = 5 },
                new Column() { Id = 6, Name = Resources.Balance, Visible = true, DisplayIndex = 6 },
                new Column() { Id = 7, Name = Resources.InvoiceDate, Visible = true, DisplayIndex = 7 },
                new Column() { Id = 8, Name = Resources.DueDate, Visible = true, DisplayIndex = 8 },
                new Column() { Id = 9, Name = Resources.PaymentMethod, Visible = true, DisplayIndex = 9 },
                new Column() { Id = 10, Name = Resources.PurchaseOrder, Visible = true, DisplayIndex = 10 },
                new Column() { Id = 11, Name = Resources.Salesperson, Visible = true, DisplayIndex = 11 },
                new Column() { Id = 12, Name = SettingsFactory.Instance.Configuration.CustomTextField1, DisplayIndex = 12 },
                new Column() { Id = 13, Name = SettingsFactory.Instance.Configuration.CustomTextField2, DisplayIndex = 13 },
                new Column() { Id = 14, Name = SettingsFactory.Instance.Configuration.CustomTextField3, DisplayIndex = 14 },
                new Column() { Id = 15, Name = SettingsFactory.Instance.Configuration.CustomDateField, DisplayIndex = 15 },
                new Column() { Id = 16, Name = Resources.Note, Visible = false, DisplayIndex = 16 }
            };

            // Replaces the property with a new collection rather than clearing and refilling the
            // existing one.
            Documents = items.ToObservableCollection();
        }

        /// <summary>
        /// Builds 13 customer columns, all visible, with DisplayIndex running from 0 to 12.
        /// </summary>
        private void SetCustomerColumns()
        {
            var items = new List<Column>
            {
                new Column() { Id = 1, Name = Resources.No, Visible = true, DisplayIndex = 0 },
                new Column() { Id = 2, Name = Resources.Name, Visible = true, DisplayIndex = 1 },
                new Column() { Id = 3, Name = Resources.Address, Visible = true, DisplayIndex = 2 },
                new Column() { Id = 4, Name = Resources.City, Visible = true, DisplayIndex = 3 },
                new Column() { Id = 5, Name = Resources.Region, Visible = true, DisplayIndex = 4 },
                new Column() { Id = 6, Name = Resources.PostCode, Visible = true, DisplayIndex = 5 },
                new Column() { Id = 7, Name = Resources.Country, Visible = true, DisplayIndex = 6 },
                new Column() { Id = 8, Name = Resources.Phone, Visible = true, DisplayIndex = 7 },
                new Column() { Id = 9, Name = Resources.Mobile, Visible = true, DisplayIndex = 8 },
                new Column() { Id = 10, Name = Resources.Email, Visible = true, DisplayIndex = 9 },
                new Column() { Id = 11, Name = Resources.Category, Visible = true, DisplayIndex = 10 },
                new Column() { Id = 12, Name = Resources.Customer, Visible = true, DisplayIndex = 11 },
                new Column() { Id = 13, Name = Resources.Supplier, Visible = true, DisplayIndex = 12 }
            };

            Customers = items.ToObservableCollection();
        }

        /// <summary>
        /// Product columns 8, 9, 11, 12 and 13 are marked StockControl. Their initial visibility
        /// copies UseStockControl at the moment the defaults are built. For example, with stock
        /// control off, those five columns start hidden and the other ten start visible.
        /// </summary>
        private void SetProductsColumns()
        {
            var items = new List<ProductColumn>
            {
                new ProductColumn() { Id = 1, Name = Resources.Code, Visible = true, DisplayIndex = 0 },
                new ProductColumn() { Id = 2, Name = Resources.Name, Visible = true, DisplayIndex = 1 },
                new ProductColumn() { Id = 3, Name = Resources.Description, Visible = true, DisplayIndex = 2 },
                new ProductColumn() { Id = 4, Name = Resources.Category, Visible = true, DisplayIndex = 3 },
                new ProductColumn() { Id = 5, Name = Resources.Type, Visible = true, DisplayIndex = 4 },
                new ProductColumn() { Id = 6, Name = Resources.Units, Visible = true, DisplayIndex = 5 },
                new ProductColumn() { Id = 7, Name = Resources.TaxRate, Visible = true, DisplayIndex = 6 },
                new ProductColumn() { Id = 8, Name = Resources.Stock, Visible = SettingsFactory.Instance.Configuration.UseStockControl, StockControl = true, DisplayIndex = 7 },
                new ProductColumn() { Id = 9, Name = Resources.Cost, Visible = SettingsFactory.Instance.Configuration.UseStockControl, StockControl = true, DisplayIndex = 8 },
                new ProductColumn() { Id = 10, Name = Resources.Price, Visible = true, DisplayIndex = 9 },
                new ProductColumn() { Id = 11, Name = Resources.TotalCost, Visible = SettingsFactory.Instance.Configuration.UseStockControl, StockControl = true, DisplayIndex = 10 },
                new ProductColumn() { Id = 12, Name = Resources.TotalPrice, Visible = SettingsFactory.Instance.Configuration.UseStockControl, StockControl = true, DisplayIndex = 11 },
                new ProductColumn() { Id = 13, Name = Resources.TotalProfit, Visible = SettingsFactory.Instance.Configuration.UseStockControl, StockControl = true, DisplayIndex = 12 },
                new ProductColumn() { Id = 14, Name = Resources.ExpiryDate, Visible = true, DisplayIndex = 13 },
                new ProductColumn() { Id = 15, Name = Resources.LastUsed, Visible = true, DisplayIndex = 14 }
            };

            Products = items.ToObservableCollection();
        }

        /// <summary>
        /// Builds 14 purchase columns with DisplayIndex starting at 1. The custom-field columns
        /// (Ids 10 to 13) are hidden by default, and Note is hidden explicitly.
        /// </summary>
        private void SetPurchaseColumns()
        {
            var items = new List<Column>
            {
                new Column() { Id = 1, Name = Resources.Number, Visible = true, DisplayIndex = 1 },
                new Column() { Id = 2, Name = Resources.Supplier, Visible = true, DisplayIndex = 2 },
                new Column() { Id = 3, Name = Resources.Total, Visible = true, DisplayIndex = 3 },
                new Column() { Id = 4, Name = Resources.Balance, Visible = true, DisplayIndex = 4 },
                new Column() { Id = 5, Name = Resources.InvoiceDate, Visible = true, DisplayIndex = 5 },
                new Column() { Id = 6, Name = Resources.DueDate, Visible = true, DisplayIndex = 6 },
                new Column() { Id = 7, Name = Resources.PaymentMethod, Visible = true, DisplayIndex = 7 },
                new Column() { Id = 8, Name = Resources.ReferenceNumber, Visible = true, DisplayIndex = 8 },
                new Column() { Id = 9, Name = Resources.Salesperson, Visible = true, DisplayIndex = 9 },
                new Column() { Id = 10, Name = SettingsFactory.Instance.Configuration.CustomTextField1, DisplayIndex = 10 },
                new Column() { Id = 11, Name = SettingsFactory.Instance.Configuration.CustomTextField2, DisplayIndex = 11 },
                new Column() { Id = 12, Name = SettingsFactory.Instance.Configuration.CustomTextField3, DisplayIndex = 12 },
                new Column() { Id = 13, Name = SettingsFactory.Instance.Configuration.CustomDateField, DisplayIndex = 13 },
                new Column() { Id = 14, Name = Resources.Note, Visible = false, DisplayIndex = 14 }
            };

            Purchases = items.ToObservableCollection();
        }

        /// <summary>
        /// Builds seven expense columns; Ids 3 and 4 both use the Resources.Amount header. Seven is
        /// the threshold that Instance checks.
        /// </summary>
        private void SetExpensesColumns()
        {
            var items = new List<Column>
            {
                new Column() { Id = 1, Name = Resources.Date, Visible = true, DisplayIndex = 0 },
                new Column() { Id = 2, Name = Resources.Category, Visible = true, DisplayIndex = 1 },
                new Column() { Id = 3, Name = Resources.Amount, Visible = true, DisplayIndex = 2 },
                new Column() { Id = 4, Name = Resources.Amount, Visible = true, DisplayIndex = 3 },
                new Column() { Id = 5, Name = Resources.PaymentMethod, Visible = true, DisplayIndex = 4 },
                new Column() { Id = 6, Name = Resources.PaidBy, Visible = true, DisplayIndex = 5 },
                new Column() { Id = 7, Name = Resources.Description, Visible = true, DisplayIndex = 6 }
            };

            Expenses = items.ToObservableCollection();
        }

        /// <summary>
        /// Returns the cached settings, creating them on first access; the settings are not written
        /// back to disk here.
        /// </summary>
        public static ColumnsSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    try
                    {
                        if (File.Exists(path))
                        {
                            // If the deserialized object has a null list, the Count checks below
                            // throw. The catch then replaces everything with defaults.
                            instance = Serialization.Deserialize<ColumnsSettings>(path);
                            instance.SaveSettings = false;
                            // A document list shorter than 16 is replaced whole, so saved
                            // visibility and order are lost. For example, a file with 14 document
                            // columns comes back with the full 16-column default.
                            if (instance.Documents.Count < 16) //Older settings files lack the newer document columns
                            {
                                instance.SetDocumentColumns();
                            }
                            // Customers, products and purchases are rebuilt only when empty; a
                            // non-empty saved list is kept as it is, whatever its length.
                            if (instance.Customers.Count == 0)
                            {
                                instance.SetCustomerColumns();
                            }
                            if (instance.Products.Count == 0)
                            {
                                instance.SetProductsColumns();
                            }
                            if (instance.Purchases.Count == 0)
                            {
                                instance.SetPurchaseColumns();
                            }
                            // Fewer than seven expense columns resets the expense list to the
                            // seven defaults.
                            if (instance.Expenses.Count < 7)
                            {
                                instance.SetExpensesColumns();
                            }
                        }
                        else
                        {
                            SetNewSettings();
                        }
                    }
                    catch
                    {
                        // Any failure while reading or patching the file discards the partly
                        // loaded object and rebuilds all five lists.
                        SetNewSettings();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Builds a complete default set in memory only; nothing is written until Save is called.
        /// </summary>
        private static void SetNewSettings()
        {
            instance = new ColumnsSettings();
            instance.SetDocumentColumns();
            instance.SetCustomerColumns();
            instance.SetProductsColumns();
            instance.SetPurchaseColumns();
            instance.SetExpensesColumns();
        }

        /// <summary>
        /// Serializes the static instance to the path fixed at class initialization.
        /// </summary>
        public void Save()
        {
            Serialization.Serialize<ColumnsSettings>(path, instance);
        }
    }

    /// <summary>
    /// Only Name and Visible raise change notifications; Id and DisplayIndex are plain
    /// auto-properties that notify nothing.
    /// </summary>
    public class Column : BaseViewModel
    {
        private string name;
        private bool visible;

        public int Id { get; set; }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                // The string passed must match the property name for bound views to refresh.
                OnPropertyChanged("Name");
            }
        }

        public bool Visible
        {
            get
            {
                return visible;
            }

            set
            {
                visible = value;
                OnPropertyChanged("Visible");
            }
        }

        public int DisplayIndex { get; set; }
    }

    /// <summary>
    /// StockControl marks the product columns whose default visibility follows the stock-control
    /// setting.
    /// </summary>
    public class ProductColumn : Column
    {
        public bool StockControl { get; set; }
    }
}
