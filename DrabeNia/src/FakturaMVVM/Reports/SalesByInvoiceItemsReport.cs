/*
 * Builds a month-by-month sales report from invoice item rows and writes it into a WPF
 * FlowDocument. The constructor attaches CreateFlowReport to CreateReport. That handler runs
 * ReportQuerry, which groups BaseQuerry rows by issue year and month; for each month,
 * GetDetailItems regroups the same rows by product, invoice, customer and price. CreateFlowReport
 * then adds, for each month, a heading paragraph and a DrawTable of detail rows closed by a month
 * total row, followed by one grand-total table over all months. Progress goes through PerformStep,
 * against a step count that ReportQuerry fixes before the grouped query is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using FakturaMVVM.Model;
using FakturaMVVM.Print;
using System.Windows.Media;
using System.Globalization;

namespace FakturaMVVM.Reports
{
    public class SalesByInvoiceItemsReport : ReportBase
    {
        /// <summary>
        /// Filled by ReportQuerry and read by CreateFlowReport, so it holds nothing until the
        /// handler has run.
        /// </summary>
        List<ReportItem> ReportItems;

        public override PrintTemplate PrintTemplate
        {
            get { return PrintTemplate.SalesByInvoiceItemsReport; }
        }
        public override string ReportTitle
        {
            get { return documentText.GetString("SalesByInvoiceItems"); }
        }

        public SalesByInvoiceItemsReport()
            : base()
        {
            // CreateFlowReport runs the query itself, so ReportItems is rebuilt each time this
            // handler runs.
            CreateReport += CreateFlowReport;
        }

        private void ReportQuerry()
        {
            // The key carries Year and Month beside the display text, so months with the same name
            // in different years stay separate; the label puts the year first and the month name
            // in the culture from TextOnDocumentsLanguage. Tax is summed gross minus summed net,
            // so gross 123 and net 100 give 23. InvoicesCount counts distinct invoice IDs, so
            // three item rows from two invoices count 2.
            var querry = BaseQuerry.GroupBy(c => new
            {
                MonthYear = string.Format("{0} {1}", c.IssueDate.Year, c.IssueDate.ToString("MMMM", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))),
                Year = c.IssueDate.Year,
                Month = c.IssueDate.Month
            }).Select(g =>
                new ReportItem
                {
                    RowName = g.Key.MonthYear,
                    Month = g.Key.Month,
                    Year = g.Key.Year,
                    InvoicesCount = g.Select(s => s.ID).Distinct().Count(),
                    Quantinty = g.Sum(s => s.ProductsQuantity),
                    SubTotal = g.Sum(s => s.NetAmount),
                    Tax = g.Sum(s => s.GrossAmount) - g.Sum(s => s.NetAmount),
                    Total = g.Sum(s => s.GrossAmount),
                    Details = GetDetailItems(g.Key.Year, g.Key.Month)
                });

            // The budget is one step per month, taken in GetDetailItems, plus three fixed steps:
            // the one below, the one after ReportQuerry in CreateFlowReport, and the one at its
            // end. With 9 months that makes 12 steps of 100/12 ≈ 8.33 each; the float cast keeps
            // the division from truncating to 8.
            StepsQuantity = Months.Count() + 3;
            StepValue = (float)100 / StepsQuantity;
            PerformStep();

            // GroupBy and Select are deferred, so GetDetailItems and its PerformStep run only
            // here, after StepsQuantity and StepValue are set.
            ReportItems = querry.ToList();
        }

        private List<DetailItem> GetDetailItems(int year, int month)
        {
            // This is the per-month step budgeted in ReportQuerry, taken once for each month
            // group.
            PerformStep();

            // Rows of one month merge only when product, printed date, invoice number, customer
            // and price all match; their quantities and amounts are then summed. The same product
            // at two prices on one invoice therefore gives two lines. The date uses the current
            // culture's "d" short pattern, and the list is ordered by invoice number.
            return BaseQuerry.Where(c => c.IssueDate.Year == year && c.IssueDate.Month == month).GroupBy(c => new
            {
                ProductName = c.ProductName,
                IssueDate = c.IssueDate.ToString("d"),
                InvoiceNumber = c.InvoiceNumber,
                CustomerName = c.CustomerName,
                Price = c.Price
            }).Select(g =>
                new DetailItem
                {
                    IssueDate = g.Key.IssueDate,
                    InvoiceNumber = g.Key.InvoiceNumber,
                    CustomerName = g.Key.CustomerName,
                    ProductName = g.Key.ProductName,
                    Tax = g.Sum(s => s.GrossAmount) - g.Sum(s => s.NetAmount),
                    Quantinty = g.Sum(s => s.ProductsQuantity),
                    Price = g.Key.Price,
                    SubTotal = g.Sum(s => s.NetAmount),
                    Total = g.Sum(s => s.GrossAmount)
                }).OrderBy(s => s.InvoiceNumber).ToList();
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            // Must run first, because it fills ReportItems, which both the loop and the footer
            // read.
            ReportQuerry();

            PerformStep();

            foreach(var ri in ReportItems)
            {
                // One table per month, each preceded by its heading paragraph.
                Table tb = new Table()
                {
                    TextAlignment = System.Windows.TextAlignment.Center,
                    CellSpacing = 0
                };

                Paragraph p = new Paragraph();
                Run r = new Run(string.Format("{0}", ri.RowName));
                r.FontFamily = new System.Windows.Media.FontFamily("Thaoma");
                r.FontWeight = FontWeights.SemiBold;
                r.FontSize = 14;
                p.Inlines.Add(r);

                fd.Blocks.Add(p);

                // Nine columns with widths 7, 6, 17, 17, 5, 6, 6, 6, 8, which the footer repeats
                // so the grand totals line up under the month columns. The tax column takes its
                // header from the name of the default or first tax rate.
                DrawTable dt = new DrawTable(tb);
                dt.AddColumn(documentText.GetString("InvoiceDate"), 7, TextAlignment.Left);
                dt.AddColumn(documentText.GetString("Number"), 6, TextAlignment.Center);
                dt.AddColumn(documentText.GetString("Customer"), 17, TextAlignment.Left);
                dt.AddColumn(documentText.GetString("Item"), 17, TextAlignment.Left);
                dt.AddColumn(documentText.GetString("Quantity"), 5, TextAlignment.Center);
                dt.AddColumn(documentText.GetString("Price"), 6, TextAlignment.Right);
                dt.AddColumn(documentText.GetString("SubTotal"), 6, TextAlignment.Right);
                dt.AddColumn(FakturaModel.TaxRates.DefaultOrFirst().Name, 6, TextAlignment.Right);
                dt.AddColumn(documentText.GetString("Total"), 8, TextAlignment.Right);
                dt.AddNewRow();
                // Set after the header row is added, and changed again before the total row, so
                // detail rows and the total row get their own border and weight.
                dt.BorderThickness = ItemBorder;
                dt.FontWeight = FontWeights.Normal;

                foreach (var di in ri.Details)
                {
                    dt.AddRowCell(di.IssueDate, TextAlignment.Left);
                    dt.AddRowCell(di.InvoiceNumber, TextAlignment.Center);
                    dt.AddRowCell(di.CustomerName, TextAlignment.Left);
                    dt.AddRowCell(di.ProductName, TextAlignment.Left);
                    dt.AddRowCell(di.Quantinty.ToString(), TextAlignment.Center);
                    // Price is nullable; a missing price prints an empty cell rather than zero.
                    dt.AddRowCell(di.Price.HasValue == true? di.Price.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                    dt.AddRowCell(di.SubTotal.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(di.Tax.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(di.Total.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddNewRow();
                }

                dt.BorderThickness = SummaryBorder;
                dt.FontWeight = FontWeights.SemiBold;
                
                // Five blank cells and the label fill the first six columns, so the three month
                // totals land under SubTotal, tax and Total; the row must keep nine cells to match
                // the nine columns.
                dt.AddRowCell("", TextAlignment.Center);
                dt.AddRowCell("", TextAlignment.Center);
                dt.AddRowCell("", TextAlignment.Center);
                dt.AddRowCell("", TextAlignment.Center);
                dt.AddRowCell("", TextAlignment.Center);
                dt.AddRowCell(string.Format("{0}:", documentText.GetString("Total")), TextAlignment.Right);
                dt.AddRowCell(ri.SubTotal.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(ri.Tax.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(ri.Total.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddNewRow();

                fd.Blocks.Add(tb);
            }

            // The grand totals go into the column headers of a separate table with only a top
            // border, summing the per-month values in ReportItems. With no months the loop adds
            // nothing and these sums are zero.
            Table tbFooter = new Table()
            {
                TextAlignment = System.Windows.TextAlignment.Center,
                CellSpacing = 0
            };

            DrawTable dtFooter = new DrawTable(tbFooter);
            dtFooter.BorderThickness = new Thickness(0, 1, 0, 0);
            dtFooter.FontSize = 12;
            dtFooter.FontFamily = new FontFamily("Segoe UI");
            dtFooter.FontWeight = FontWeights.Bold;

            dtFooter.AddColumn("", 7, TextAlignment.Center);
            dtFooter.AddColumn("", 6, TextAlignment.Center);
            dtFooter.AddColumn("", 17, TextAlignment.Center);
            dtFooter.AddColumn("", 17, TextAlignment.Center);
            dtFooter.AddColumn("", 5, TextAlignment.Center);
            dtFooter.AddColumn(string.Format("{0}:", documentText.GetString("GrandTotal")), 6, TextAlignment.Right);
            dtFooter.AddColumn(ReportItems.Sum(s => s.SubTotal).ToString(Format, Configuration.GetCultureInfo), 6, TextAlignment.Right);
            dtFooter.AddColumn(ReportItems.Sum(s => s.Tax).ToString(Format, Configuration.GetCultureInfo), 6, TextAlignment.Right);
            dtFooter.AddColumn(ReportItems.Sum(s => s.Total).ToString(Format, Configuration.GetCultureInfo), 8, TextAlignment.Right);
            dtFooter.AddNewRow();
            fd.Blocks.Add(tbFooter);

            // The last of the three fixed steps counted in ReportQuerry.
            PerformStep();
            return fd;
        }
    }
}
