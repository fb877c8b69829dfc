/*
 * Keeps the column layouts for three grids (which columns show and in what order) in one shared
 * object. The object is read from a file on first access and written back by Save. The Instance
 * getter deserializes the file when it exists and tops up any lists the file lacks. When there is
 * no file, or the read fails, it builds default layouts through the three column-builder methods,
 * and a failed read is also logged. Each Column raises change notifications for Name and Visible,
 * so bound views update when those two change.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using DrabeNia.Core;
using DrabeNia.Properties;
using System.Windows;
using DrabeNia.Abstract;
using DrabeNia.Shared.Infrastructure;
using DrabeNia.Configuration;

namespace DrabeNia.Config
{
    /// <summary>
    /// Instances are normally reached through Instance. SetNewSettings and the deserializer create
    /// the shared one.
    /// </summary>
    public class ColumnsSettings : IColumnsSettings
    {
        static ColumnsSettings instance;
        /// <summary>
        /// Computed once, when the type is first used. The file location is fixed from then on,
        /// even if the company folder changes later.
        /// </summary>
        static string path = Path.Combine(DrabeNia.Configuration.Configuration.CompanyPath, Settings.Default.ColumnSettingsFileName);

        /// <summary>
        /// Forced to false whenever settings are loaded from the file. A newly built object also
        /// starts false, the default for bool.
        /// </summary>
        public bool SaveSettings { get; set; }
        public ObservableCollection<Column> Documents { get; set; }
        public ObservableCollection<Column> Customers { get; set; }
        public ObservableCollection<Column> Products { get; set; }
        public bool OrderByInvoiceNumberColumn { get; set; }

        /// <summary>
        /// Builds the default document grid: 16 columns whose Id equals their DisplayIndex, from 1
        /// to 16.
        /// </summary>
        void SetColumns()
        {
            // Columns 12 to 15 take their headers from the user-defined custom field names and set
            // no Visible, so they start hidden because bool defaults to false. Note is hidden
            // explicitly.
            var query = new List<Column>
            {
                new Column{ Id = 1, Name = Resources.Type, Visible = true, DisplayIndex = 1 },
                new Column{ Id = 2, Name = Resources.Number, Visible = true, DisplayIndex = 2 },
                new Column{ Id = 3, Name = Resources.Customer, Visible = true, DisplayIndex = 3 },
                new Column{ Id = 4, Name = Resources.PostCode, Visible = true, DisplayIndex = 4 },
                new Column{ Id = 5, Name = Resources.Total, Visible = true, DisplayIndex = 5 },
                new Column{ Id = 6, Name = Resources.Balance, Visible = true, DisplayIndex = 6 },
                new Column{ Id = 7, Name = Resources.InvoiceDate, Visible = true, DisplayIndex = 7 },
                new Column{ Id = 8, Name = Resources.DueDate, Visible = true, DisplayIndex = 8 },
                new Column{ Id = 9, Name = Resources.PaymentMethod, Visible = true, DisplayIndex = 9 },
                new Column{ Id = 10, Name = Resources.PurchaseOrder, Visible = true, DisplayIndex = 10 },
                new Column{ Id = 11, Name = Resources.Salesperson, Visible = true, DisplayIndex = 11 },
                new Column{ Id = 12, Name = DrabeNia.Configuration.Configuration.Settings.CustomTextField1, DisplayIndex = 12 },
                new Column{ Id = 13, Name = DrabeNia.Configuration.Configuration.Settings.CustomTextField2, DisplayIndex = 13 },
                new Column{ Id = 14, Name = DrabeNia.Configuration.Configuration.Settings.CustomTextField3, DisplayIndex = 14 },
                new Column{ Id = 15, Name = DrabeNia.Configuration.Configuration.Settings.CustomDateField, DisplayIndex = 15 },
                new Column{ Id = 16, Name = Resources.Note, Visible = false, DisplayIndex = 16 },
            };

            // Replaces the whole collection rather than filling the old one, and this
            // auto-property raises no change notification.
            Documents = query.ToObservableCollection();
        }       

        /// <summary>
        /// Default customer grid: 13 visible columns with DisplayIndex 0 to 12, each one below its
        /// Id.
        /// </summary>
        void SetCustomerColumns()
        {
            var query = new List<Column>
            {
                new Column{ Id = 1, Name = Resources.No, Visible = true, DisplayIndex = 0 },
                new Column{ Id = 2, Name = Resources.Name, Visible = true, DisplayIndex = 1 },
                new Column{ Id = 3, Name = Resources.Address, Visible = true, DisplayIndex = 2 },
                new Column{ Id = 4, Name = Resources.Town, Visible = true, DisplayIndex = 3 },
                new Column{ Id = 5, Name = Resources.Region, Visible = true, DisplayIndex = 4 },
                new Column{ Id = 6, Name = Resources.PostCode, Visible = true, DisplayIndex = 5 },
                new Column{ Id = 7, Name = Resources.Country, Visible = true, DisplayIndex = 6 },
                new Column{ Id = 8, Name = Resources.Phone, Visible = true, DisplayIndex = 7 },
                new Column{ Id = 9, Name = Resources.Mobile, Visible = true, DisplayIndex = 8 },
                new Column{ Id = 10, Name = Resources.Email, Visible = true, DisplayIndex = 9 },
                new Column{ Id = 11, Name = Resources.Category, Visible = true, DisplayIndex = 10 },
                new Column{ Id = 12, Name = Resources.Customer, Visible = true, DisplayIndex = 11 },
                new Column{ Id = 13, Name = Resources.Supplier, Visible = true, DisplayIndex = 12 }
            };

            Customers = query.ToObservableCollection();
        }

        void SetProductsColumns()
        {
            // Stock, cost and the three totals columns are visible only if stock control is on
            // when the defaults are built. A layout already stored is not changed when that
            // setting changes later.
            var query = new List<Column>
            {
                new Column{ Id = 1, Name = Resources.Code, Visible = true, DisplayIndex = 0 },
                new Column{ Id = 2, Name = Resources.Name, Visible = true, DisplayIndex = 1 },
                new Column{ Id = 3, Name = Resources.Description, Visible = true, DisplayIndex = 2 },
                new Column{ Id = 4, Name = Resources.Category, Visible = true, DisplayIndex = 3 },
                new Column{ Id = 5, Name = Resources.Type, Visible = true, DisplayIndex = 4 },
                new Column{ Id = 6, Name = Resources.Units, Visible = true, DisplayIndex = 5 },
                new Column{ Id = 7, Name = Resources.TaxRate, Visible = true, DisplayIndex = 6 },
                new Column{ Id = 8, Name = Resources.Stock, Visible = DrabeNia.Configuration.Configuration.Settings.UseStockControl, DisplayIndex = 7 },
                new Column{ Id = 9, Name = Resources.Cost, Visible = DrabeNia.Configuration.Configuration.Settings.UseStockControl, DisplayIndex = 8 },
                new Column{ Id = 10, Name = Resources.Price, Visible = true, DisplayIndex = 9 },
                new Column{ Id = 11, Name = Resources.TotalCost, Visible = DrabeNia.Configuration.Configuration.Settings.UseStockControl, DisplayIndex = 10 },
                new Column{ Id = 12, Name = Resources.TotalPrice, Visible = DrabeNia.Configuration.Configuration.Settings.UseStockControl, DisplayIndex = 11 },
                new Column{ Id = 13, Name = Resources.TotalProfit, Visible = DrabeNia.Configuration.Configuration.Settings.UseStockControl, DisplayIndex = 12 },
                new Column{ Id = 14, Name = Resources.LastUsed, Visible = true, DisplayIndex = 13 }
            };

            Products = query.ToObservableCollection();
        }

        /// <summary>
        /// Creates the shared settings on the first read and returns the same object on every later
        /// read.
        /// </summary>
        public static ColumnsSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    // With no file yet, defaults are built in memory only. Nothing is written
                    // until Save is called.
                    if (File.Exists(path))
                    {
                        try
                        {
                            instance = Serialization.Deserialize<ColumnsSettings>(path);
                            // A loaded layout always starts with SaveSettings off, whatever value
                            // the file held.
                            instance.SaveSettings = false;

                            // A stored document list with fewer than 16 entries gets only the
                            // hidden Note column (Id 16) appended. For example, a file with 15
                            // columns ends up with 16, and one with 10 ends up with 11.
                            if (instance.Documents.Count() < 16)
                                instance.Documents.Add(new Column { Id = 16, Name = Resources.Note, Visible = false, DisplayIndex = 16 });

                            // An empty customer or product list from the file is replaced by
                            // defaults. A null list instead makes Count throw, and the catch below
                            // turns that into a full reset to defaults.
                            if (instance.Customers.Count() == 0)
                                instance.SetCustomerColumns();

                            if (instance.Products.Count() == 0)
                                instance.SetProductsColumns();
                        }
                        catch (Exception e)
                        {
                            // Any failure is logged with the path and the message, whether the
                            // file is unreadable or a list is missing. The stored layout is then
                            // discarded in favour of defaults.
                            SaveExceptions.SaveToLog(string.Format("ColumsSettings Deserialize error. Path: {0}. Message: {1}", path, e.Message));
                            SetNewSettings();
                        }
                    }
                    else
                    {
                        SetNewSettings();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Replaces the shared instance with a fresh object holding all three default layouts. The
        /// file on disk is left as it is.
        /// </summary>
        private static void SetNewSettings()
        {
            instance = new ColumnsSettings();
            instance.SetColumns();
            instance.SetCustomerColumns();
            instance.SetProductsColumns();
        }

        public void Save()
        {
            // Writes the shared static instance to the fixed path, so the next first read of
            // Instance restores these layouts.
            Serialization.Serialize<ColumnsSettings>(path, instance);
        }
    }

    /// <summary>
    /// One grid column's header, visibility and position. Id is the column's fixed number within
    /// its list, and DisplayIndex holds where it is shown.
    /// </summary>
    public class Column : BaseViewModel
    {
        private string name;
        public int Id { get; set; }

        public string Name
        {
            get
            {
                return name;
            }
            // Raises the notification on every assignment, even when the value is unchanged.
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        private bool visible;
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                OnPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Id and DisplayIndex are plain properties that raise no change notification, so a bound
        /// view does not see later changes to them.
        /// </summary>
        public int DisplayIndex { get; set; }
    }
}
