/*
 * Builds a printable stock list of products with stock control switched on, optionally narrowed to
 * one supplier and to products at a low stock level. The constructor hooks CreateFlowReport onto
 * the base class's CreateReport delegate. When that runs, ReportQuerry first fills ReportItems
 * from FakturaModel.Products. A first table then gets one row per product, and a second table
 * holds the grand totals of cost, price and profit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FakturaMVVM.Model;
using System.Windows.Documents;
using FakturaMVVM.Print;
using System.Windows;
using System.Windows.Media;

namespace FakturaMVVM.Reports
{
    public class InventoryReport: ReportBase
    {
        public override PrintTemplate PrintTemplate
        { get
            {
                return PrintTemplate.InventoryReport;
            } }

        public override string ReportTitle
        {
            get { return documentText.GetString("InventoryReport"); }
        }

        public InventoryReport() 
        {
            this.CreateReport += new Func<FlowDocument, FlowDocument>(this.CreateFlowReport);
            // The list is a stock snapshot rather than a period, so the base class's date-range
            // flag is turned off.
            addDateRangeToReport = false;
        }

        /// <summary>
        /// Refilled by ReportQuerry on every run and read by CreateFlowReport for both the item
        /// rows and the totals.
        /// </summary>
        private List<StockItem> ReportItems;

        private void ReportQuerry()
        {
            var list = FakturaModel.Products.Collection.Where(p => {
                // A product qualifies only as a Product type whose StockControl is true; a null
                // filter Contractor admits every supplier, and with ShowStockLowLevel off every
                // stock level passes.
                if (p.Type == ProductType.Product &&
                    (p.StockControl != null && p.StockControl.Value)
                    && ((filter.Contractor != null && p.SupplierName == filter.Contractor.Name)|| filter.Contractor == null)
                    && ((!filter.ShowStockLowLevel) || (filter.ShowStockLowLevel && p.IsStockLowLevel))
                    )
                {
                    return true;
                }
                return false;
            }).Select(p => new StockItem { ProductName = p.Name, Stock = p.Stock, Cost = p.CostPrice, Price = p.Price1, TotalCost = p.TotalCost, TotalPrice = p.TotalPrice, TotalProfit = p.TotalProfit, SupplierName = p.SupplierName });

            // Progress is split into two equal steps: 100 / 2 gives 50 per step.
            StepsQuantity = 2;
            StepValue = 100 / StepsQuantity;
            

            // ToList runs the deferred filter once and fixes the rows in product-name order.
            ReportItems = list.OrderBy(s => s.ProductName).ToList();
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();

            Table table = new Table { TextAlignment = TextAlignment.Center, CellSpacing = 0 };
            DrawTable dt = new DrawTable(table);

            dt.AddColumn(documentText.GetString("Name"), 20, TextAlignment.Left);
            dt.AddColumn(documentText.GetString("Supplier"), 20, TextAlignment.Left);
            dt.AddColumn(documentText.GetString("Stock"), 7, TextAlignment.Center);
            dt.AddColumn(documentText.GetString("Cost"), 10, TextAlignment.Right);
            dt.AddColumn(documentText.GetString("UnitPrice"), 10, TextAlignment.Right);
            dt.AddColumn(documentText.GetString("TotalCost"), 11, TextAlignment.Right);
            dt.AddColumn(documentText.GetString("TotalPrice"), 11, TextAlignment.Right);
            dt.AddColumn(documentText.GetString("TotalProfit"), 11, TextAlignment.Right);

            dt.AddNewRow();

            dt.BorderThickness = ItemBorder;
            dt.FontWeight = FontWeights.Normal;

            foreach (var item in ReportItems)
            {
                dt.AddRowCell(item.ProductName, TextAlignment.Left);
                dt.AddRowCell(item.SupplierName, TextAlignment.Left);
                // Null values print as empty cells rather than zero, and money columns use the
                // shared Format in the configured culture.
                dt.AddRowCell(item.Stock.HasValue ? item.Stock.ToString() : string.Empty, TextAlignment.Center);
                dt.AddRowCell(item.Cost.HasValue ? item.Cost.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                dt.AddRowCell(item.Price.HasValue ? item.Price.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                dt.AddRowCell(item.TotalCost.HasValue ? item.TotalCost.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                dt.AddRowCell(item.TotalPrice.HasValue ? item.TotalPrice.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                dt.AddRowCell(item.TotalProfit.HasValue ? item.TotalProfit.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                dt.AddNewRow();
            }
            fd.Blocks.Add(table);
			
            // Totals go into a separate table whose header cells form its only row. Its widths 20,
            // 20, 7, 10, 10, 11, 11, 11 repeat the item table's, so each total lines up under its
            // column.
            Table summaryTable = new Table { TextAlignment = TextAlignment.Center, CellSpacing = 0 };
            DrawTable summary = new DrawTable(summaryTable);

            summary.BorderThickness = new Thickness(0, 1, 0, 0);
            summary.FontSize = 12;
            summary.FontFamily = new FontFamily("Segoe UI");
            summary.FontWeight = FontWeights.Bold;

            summary.AddColumn("", 20, TextAlignment.Center);
            summary.AddColumn("", 20, TextAlignment.Center);
            summary.AddColumn("", 7, TextAlignment.Center);
            summary.AddColumn("", 10, TextAlignment.Center);
            summary.AddColumn(string.Format("{0}:", documentText.GetString("GrandTotal")), 10, TextAlignment.Right);
            // Products with a null total are skipped in the sum, and an empty report prints 0 in
            // the configured format.
            summary.AddColumn(ReportItems.Where(s => s.TotalCost != null).Sum(s => s.TotalCost.Value).ToString(Format, Configuration.GetCultureInfo), 11, TextAlignment.Right);
            summary.AddColumn(ReportItems.Where(s => s.TotalPrice != null).Sum(s => s.TotalPrice.Value).ToString(Format, Configuration.GetCultureInfo), 11, TextAlignment.Right);
            summary.AddColumn(ReportItems.Where(s => s.TotalProfit != null).Sum(s => s.TotalProfit.Value).ToString(Format, Configuration.GetCultureInfo), 11, TextAlignment.Right);
            summary.AddNewRow();

            fd.Blocks.Add(summaryTable);

            // Advances progress once the document is complete.
            PerformStep();
            return fd;

        }

        public class StockItem
        {
            public string ProductName { get; set; }
            public decimal? Stock { get; set; }
            public decimal? Cost { get; set; }
            public decimal? Price { get; set; }
            public decimal? TotalCost { get; set; }
            public decimal? TotalPrice { get; set; }
            public decimal? TotalProfit { get; set; }
            public string SupplierName { get; set; }
        }
    }
}
