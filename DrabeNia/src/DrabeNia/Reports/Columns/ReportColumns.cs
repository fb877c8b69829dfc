/*
 * Defines every column a report can show as a factory property. Each property returns a new
 * ReportColumn configured with a settings key, a caption, a row field and a width. Because each
 * read builds a fresh object, changes made to a returned column are not kept; only Visible
 * persists, because it writes to the shared report settings under ColumnName. Captions come from
 * the localized document text by key, and tax rate captions come from the configured tax rates.
 */
using System.Windows;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Properties;

namespace DrabeNia.Reports.Columns
{
    public class ReportColumns
    {
        /// <summary>
        /// The report settings come from settings.ReportSettings and are passed to every column, so
        /// all columns built here share one visibility store.
        /// </summary>
        private readonly ISettings settings;
        private readonly ITextOnDocument documentText;
        private readonly IRepository repository;
        private readonly IReportSettings reportSettings;

        public ReportColumns(ITextOnDocument documentText, IRepository repository, ISettings settings)
        {
            this.settings = settings;
            this.documentText = documentText;
            this.repository = repository;
            this.reportSettings = settings.ReportSettings;
        }

        /// <summary>
        /// Month and Code both read the RowName field of an item, but they have separate visibility
        /// entries because their ColumnName values differ.
        /// </summary>
        public ReportColumn Month
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Month",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Month"),
                    TextAllignment = TextAlignment.Left
                }, 
                RowItemName = "RowName", Width = 8
            }; }
        }
        /// <summary>
        /// Date and InvoiceDate both read IssueDate. Only the caption key and the visibility entry
        /// differ.
        /// </summary>
        public ReportColumn Date
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Date",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Date"),
                    TextAllignment = TextAlignment.Left
                }, 
                RowItemName = "IssueDate", Width = 8
            }; }
        }
        /// <summary>
        /// Date values are formatted with the short date pattern and left-aligned by the converter.
        /// This matches the left-aligned caption.
        /// </summary>
        public ReportColumn InvoiceDate
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "InvoiceDate",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("InvoiceDate"),
                    TextAllignment = TextAlignment.Left
                }, 
                RowItemName = "IssueDate", Width = 8
            }; }
        }
        /// <summary>
        /// DueDate and PaymentDate read fields of the same name, so an item without that field
        /// yields an empty cell.
        /// </summary>
        public ReportColumn DueDate
        {
            get
            {
                return new ReportColumn(settings, reportSettings)
                {
                    ColumnName = "DueDate",
                    Caption = new ColumnCaption
                    {
                        Name = documentText.GetString("DueDate"),
                        TextAllignment = TextAlignment.Left
                    }, 
                    RowItemName = "DueDate", Width = 8
                };
            }
        }
        /// <summary>
        /// Same layout as DueDate: left-aligned caption, a width of 8, and a row field that matches
        /// ColumnName.
        /// </summary>
        public ReportColumn PaymentDate
        {
            get
            {
                return new ReportColumn(settings, reportSettings)
                {
                    ColumnName = "PaymentDate",
                    Caption = new ColumnCaption
                    {
                        Name = documentText.GetString("PaymentDate"),
                        TextAllignment = TextAlignment.Left
                    }, 
                    RowItemName = "PaymentDate", Width = 8
                };
            }
        }
        /// <summary>
        /// Code uses the smallest width here, 5, and reads the same RowName field as Month.
        /// </summary>
        public ReportColumn Code
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Code",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Code"),
                    TextAllignment = TextAlignment.Left
                }, 
                RowItemName = "RowName", Width = 5
            }; }
        }
        /// <summary>
        /// Note, CategoryName and SalesmanName share a width of 12 and hold strings, so their cells
        /// are left-aligned by the string converter.
        /// </summary>
        public ReportColumn Note
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Note",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Note"),
                    TextAllignment = TextAlignment.Left
                }, 
                RowItemName = "Note", Width = 12
            }; }
        }
        /// <summary>
        /// The caption key is "Category", not the ColumnName, so the visibility key and the text
        /// key differ.
        /// </summary>
        public ReportColumn CategoryName
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "CategoryName",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Category"),
                    TextAllignment = TextAlignment.Left
                }, 
                RowItemName = "CategoryName", Width = 12
            }; }
        }
        /// <summary>
        /// ProductName is the widest column, at 16. Its caption key is "Item".
        /// </summary>
        public ReportColumn ProductName
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "ProductName",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Item"),
                    TextAllignment = TextAlignment.Left
                }, 
                RowItemName = "ProductName", Width = 16
            }; }
        }
        /// <summary>
        /// The caption key "Salesperson" differs from both ColumnName and RowItemName.
        /// </summary>
        public ReportColumn SalesmanName
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "SalesmanName",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Salesperson"),
                    TextAllignment = TextAlignment.Left
                }, 
                RowItemName = "SalesmanName", Width = 12
            }; }
        }
        /// <summary>
        /// useCustomAlign keeps the cell at the default CustomTextAlignment of Center, whatever
        /// type the invoice number value has.
        /// </summary>
        public ReportColumn Number
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Number",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Number"),
                    TextAllignment = TextAlignment.Center
                }, 
                RowItemName = "InvoiceNumber", Width = 6, useCustomAlign = true
            }; }
        }
        /// <summary>
        /// Centered the same way as Number; without useCustomAlign, a string value would be
        /// left-aligned.
        /// </summary>
        public ReportColumn PaymentMethod
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "PaymentMethod",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("PaymentMethod"),
                    TextAllignment = TextAlignment.Center
                }, 
                RowItemName = "PaymentMethod", Width = 8, useCustomAlign = true
            }; }
        }
        /// <summary>
        /// The caption key is "Customer" and the cells are left-aligned strings; its width of 13 is
        /// the only 13 here.
        /// </summary>
        public ReportColumn CustomerName
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "CustomerName",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Customer"),
                    TextAllignment = TextAlignment.Left
                }, 
                RowItemName = "CustomerName", Width = 13
            }; }
        }
        /// <summary>
        /// No custom alignment is set, so an int count is centered by ConvertCenter and a decimal
        /// would go right.
        /// </summary>
        public ReportColumn Invoices
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Invoices",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Invoices"),
                    TextAllignment = TextAlignment.Center
                }, 
                RowItemName = "Invoices", Width = 6
            }; }
        }
        /// <summary>
        /// Money columns leave Format empty, so they use the currency or number format picked in
        /// ReportColumn.Format, with right-aligned cells.
        /// </summary>
        public ReportColumn Amount
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Amount",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Amount"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "Amount", Width = 10
            }; }
        }
        /// <summary>
        /// Reads SubTotal. TotalIncome reads the same field under a different caption and
        /// visibility key.
        /// </summary>
        public ReportColumn SubTotal
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "SubTotal",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("SubTotal"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "SubTotal", Width = 10
            }; }
        }
        /// <summary>
        /// The caption is the name of the tax rate whose Id matches TaxRate1ID, or the TaxRate
        /// resource text if no rate matches. The repository is queried on every read of this
        /// property.
        /// </summary>
        public ReportColumn TaxRate
        {
            get
            {
                var tr = repository.TaxRateRepository.Collection.Where(s => s.Id == settings.Configuration.TaxRate1ID).FirstOrDefault();
                string name = Resources.TaxRate;
                if (tr != null)
                    name = tr.Name;

                return new ReportColumn(settings, reportSettings)
                {
                    ColumnName = "TaxRate",
                    Caption = new ColumnCaption
                    {
                        Name = name,
                        TextAllignment = TextAlignment.Right
                    }, 
                    RowItemName = "Tax", Width = 7
                };
            }
        }
        /// <summary>
        /// Same lookup as TaxRate, but with TaxRate2ID, the TaxRate2 fallback text and the Tax2 row
        /// field.
        /// </summary>
        public ReportColumn TaxRate2
        {
            get
            {
                var tr = repository.TaxRateRepository.Collection.Where(s => s.Id == settings.Configuration.TaxRate2ID).FirstOrDefault();
                string name = Resources.TaxRate2;
                if (tr != null)
                    name = tr.Name;

                return new ReportColumn(settings, reportSettings)
                {
                    ColumnName = "TaxRate2",
                    Caption = new ColumnCaption
                    {
                        Name = name,
                        TextAllignment = TextAlignment.Right
                    }, 
                    RowItemName = "Tax2", Width = 7
                };
            }
        }
        /// <summary>
        /// Same lookup with TaxRate3ID, the TaxRate3 fallback text and the Tax3 row field.
        /// </summary>
        public ReportColumn TaxRate3
        {
            get
            {
                var tr = repository.TaxRateRepository.Collection.Where(s => s.Id == settings.Configuration.TaxRate3ID).FirstOrDefault();
                string name = Resources.TaxRate3;
                if (tr != null)
                    name = tr.Name;

                return new ReportColumn(settings, reportSettings)
                {
                    ColumnName = "TaxRate3",
                    Caption = new ColumnCaption
                    {
                        Name = name,
                        TextAllignment = TextAlignment.Right
                    }, 
                    RowItemName = "Tax3", Width = 7
                };
            }
        }
        /// <summary>
        /// Total, Cost, TotalCost and Profit are right-aligned money columns whose row fields match
        /// their ColumnName.
        /// </summary>
        public ReportColumn Total
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Total",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Total"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "Total", Width = 10
            }; }
        }
        /// <summary>
        /// Cost is narrower than TotalCost, at 7 against 9.
        /// </summary>
        public ReportColumn Cost
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Cost",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Cost"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "Cost", Width = 7
            }; }
        }
        public ReportColumn TotalCost
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "TotalCost",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("TotalCost"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "TotalCost", Width = 9
            }; }
        }
        /// <summary>
        /// Profit uses the same width of 9 as TotalCost, and its caption comes from the "Profit"
        /// key.
        /// </summary>
        public ReportColumn Profit
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Profit",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Profit"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "Profit", Width = 9
            }; }
        }
        /// <summary>
        /// The quantity number format replaces the money format, and useCustomAlign centers the
        /// cells, so decimal stock values are not moved to the right.
        /// </summary>
        public ReportColumn Stock
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Stock",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Stock"),
                    TextAllignment = TextAlignment.Center
                }, 
                RowItemName = "Stock", Width = 7,
                Format = settings.Configuration.QuantityNumberFormat, 
                useCustomAlign = true
            }; }
        }
        /// <summary>
        /// Payments is a money column with the same width of 10 as Amount and Balance.
        /// </summary>
        public ReportColumn Payments
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Payments",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Payments"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "Payments", Width = 10
            }; }
        }
        /// <summary>
        /// Price and its variants share one caption key; each variant appends its number to the
        /// localized text.
        /// </summary>
        public ReportColumn Price
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Price",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Price"),
                    TextAllignment = TextAlignment.Right
                }, RowItemName = "Price", Width = 7
            }; }
        }
        /// <summary>
        /// The caption is the localized "Price" text plus " 2". The row field is Price2.
        /// </summary>
        public ReportColumn Price2
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Price2",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Price") + " 2",
                    TextAllignment = TextAlignment.Right
                }, RowItemName = "Price2", Width = 7
            }; }
        }
        /// <summary>
        /// The caption ends in " 3" and the row field is Price3.
        /// </summary>
        public ReportColumn Price3
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Price3",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Price") + " 3",
                    TextAllignment = TextAlignment.Right
                }, RowItemName = "Price3", Width = 7
            }; }
        }
        /// <summary>
        /// The caption ends in " 4" and the row field is Price4.
        /// </summary>
        public ReportColumn Price4
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Price4",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Price") + " 4",
                    TextAllignment = TextAlignment.Right
                }, RowItemName = "Price4", Width = 7
            }; }
        }
        /// <summary>
        /// TotalPrice is wider than the single price columns, at 9 against 7.
        /// </summary>
        public ReportColumn TotalPrice
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "TotalPrice",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("TotalPrice"),
                    TextAllignment = TextAlignment.Right
                }, RowItemName = "TotalPrice", Width = 9
            }; }
        }
        /// <summary>
        /// Balance is a right-aligned money column that reads the Balance field.
        /// </summary>
        public ReportColumn Balance
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Balance",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Balance"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "Balance", Width = 10
            }; }
        }
        /// <summary>
        /// The row field is spelled "Quantinty", so items must expose that exact key for this
        /// column to get a value. Like Stock, it uses the quantity format and centered cells.
        /// </summary>
        public ReportColumn Quantity
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "Quantity",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("Quantity"),
                    TextAllignment = TextAlignment.Center
                }, 
                RowItemName = "Quantinty", Width = 6,
                Format = settings.Configuration.QuantityNumberFormat, 
                useCustomAlign = true
            }; }
        }
        /// <summary>
        /// Centered through useCustomAlign, so any value type is shown in the middle of the cell.
        /// </summary>
        public ReportColumn OverdueDays
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "OverdueDays",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("OverdueDays"),
                    TextAllignment = TextAlignment.Center
                }, 
                RowItemName = "OverdueDays", Width = 8,
                useCustomAlign = true
            }; }
        }
        /// <summary>
        /// Shows the SubTotal field under the TotalIncome caption and visibility key.
        /// </summary>
        public ReportColumn TotalIncome
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "TotalIncome",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("TotalIncome"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "SubTotal", Width = 10
            }; }
        }
        /// <summary>
        /// Shows the Amount field under the TotalExpense caption and visibility key.
        /// </summary>
        public ReportColumn TotalExpense
        {
            get { return new ReportColumn(settings, reportSettings)
            {
                ColumnName = "TotalExpense",
                Caption = new ColumnCaption
                {
                    Name = documentText.GetString("TotalExpense"),
                    TextAllignment = TextAlignment.Right
                }, 
                RowItemName = "Amount", Width = 10
            }; }
        }
        /// <summary>
        /// useCustomAlign is set together with CustomTextAlignment Right, so every cell is
        /// right-aligned, even for ints, which would otherwise be centered.
        /// </summary>
        public ReportColumn Percentage
        {
            get
            {
                return new ReportColumn(settings, reportSettings)
                {
                    ColumnName = "Percentage",
                    Caption = new ColumnCaption
                    {
                        Name = documentText.GetString("Percentage"),
                        TextAllignment = TextAlignment.Right
                    }, 
                    RowItemName = "Percentage", Width = 10,
                    useCustomAlign = true, CustomTextAlignment = TextAlignment.Right
                };
            }
        }
    } 
}
