/*
 * Builds a printable sales report grouped by month. The constructor turns the filtered document
 * lines into one item per month, holding totals and a per-product breakdown from GetDetailItems,
 * and registers CreateFlowReport on CreateReport. That handler writes, for each month, a heading
 * and a seven-column product table closed by the month's totals. It then adds a one-row table of
 * grand totals summed over all months. At both levels, invoices are counted by distinct document
 * ID and tax is derived as gross minus net.
 */
using FakturaMVVM.ExtensionMethods;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;
using FakturaMVVM.Print;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FakturaMVVM.Reports
{
    public class SalesReport : ReportBase
    {
        /// <summary>
        /// Holds the unevaluated month query. Each enumeration, including every Sum in the grand
        /// total, regroups BaseQuerry and calls GetDetailItems again for each month.
        /// </summary>
        IEnumerable<ReportItem> ReportItems;
        public override PrintTemplate PrintTemplate => PrintTemplate.SalesReport;
        public override string ReportTitle => documentText.GetString("SalesReport");
        public SalesReport(IFilter filter) : base(filter)
        {
            // The key keeps Year and Month beside the label so that GetDetailItems can filter by
            // number. The label is the year followed by the month name in the language set for
            // document text, e.g. month 3 with English gives the year and "March". No ordering is
            // applied, so months come in the order the grouping yields them.
            var monthQuerry = from b in BaseQuerry
                              group b by new { MonthYear = string.Format("{0} {1}", b.IssueDate.Year, b.IssueDate.ToString("MMMM", System.Globalization.CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))), b.IssueDate.Year, b.IssueDate.Month } into g
                              select new ReportItem()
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
                              };
            ReportItems = monthQuerry;
            CreateReport += CreateFlowReport;
        }
        /// <summary>
        /// Rebuilds the product breakdown for one month by filtering BaseQuerry again on the year
        /// and month numbers. Lines are grouped by code and name together, so one code that appears
        /// under two names gives two rows.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year, int month)
        {
            var query = from c in BaseQuerry.Where(w => w.IssueDate.Year == year && w.IssueDate.Month == month)
                        group c by new { c.ProductCode, c.ProductName } into g
                        select (new DetailItem()
                        {
                            RowName = g.Key.ProductCode,
                            ProductName = g.Key.ProductName,
                            InvoicesCount = g.Select(s => s.ID).Distinct().Count(),
                            Quantinty = g.Sum(s => s.ProductsQuantity),
                            SubTotal = g.Sum(s => s.NetAmount),
                            Tax = g.Sum(s => s.GrossAmount) - g.Sum(s => s.NetAmount),
                            Total = g.Sum(s => s.GrossAmount)
                        });
            // Sorted by quantity, largest first, and materialized so the month item keeps a fixed
            // list.
            return query.OrderByDescending(s=>s.Quantinty).ToList();
        }
        /// <summary>
        /// Appends each month's heading directly followed by its table, in month order, then the
        /// grand-total table last.
        /// </summary>
        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            Progress(5);
            foreach (var reportItem in ReportItems)
            {
                Table Table1 = new Table { TextAlignment = TextAlignment.Center, CellSpacing = 0 };
                Paragraph p = new Paragraph(new Run(string.Format("{0}", reportItem.RowName))
                {
                    FontFamily = new FontFamily("Tahoma"),
                    FontWeight = System.Windows.FontWeights.SemiBold,
                    FontSize = 14
                });
                fd.Blocks.Add(p);
                var report = new DrawTable(Table1);
                report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("Code"), width: 5, alignment: TextAlignment.Left);
                report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("Name"), width: 18, alignment: TextAlignment.Left);
                report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("Quantity"), width: 6, alignment: TextAlignment.Center);
                report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("Invoices"), width: 6, alignment: TextAlignment.Center);
                report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("SubTotal"), width: 8, alignment: TextAlignment.Right);
                // The tax column header comes from the name of the rate DefaultOrFirst returns,
                // not from documentText.
                report.AddColumn(setting: GridUnitType.Star, columnName: FakturaModel.TaxRates.DefaultOrFirst().Name, width: 8, alignment: TextAlignment.Right);
                report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("Total"), width: 8, alignment: TextAlignment.Right);
                report.AddNewRow();
                // These are set before the detail loop so the product rows get item borders and
                // normal weight; the summary row below switches both.
                report.BorderThickness = ItemBorder;
                report.FontWeight = FontWeights.Normal;
                foreach (var item in reportItem.Details)
                {
                    report.AddRowCell(text: item.RowName, alignment: TextAlignment.Left);
                    report.AddRowCell(text: item.ProductName, alignment: TextAlignment.Left);
                    report.AddRowCell(text: item.Quantinty.ToString(), alignment: TextAlignment.Center);
                    report.AddRowCell(text: item.InvoicesCount.ToString(), alignment: TextAlignment.Center);
                    report.AddRowCell(text: item.SubTotal.ToString(format, Configuration.GetCultureInfo), alignment: TextAlignment.Right);
                    report.AddRowCell(text: item.Tax.ToString(format, Configuration.GetCultureInfo), alignment: TextAlignment.Right);
                    report.AddRowCell(text: item.Total.ToString(format, Configuration.GetCultureInfo), alignment: TextAlignment.Right);
                    report.AddNewRow();
                }

                report.BorderThickness = SummaryBorder;
                report.FontWeight = FontWeights.SemiBold;
                // The month summary row fills all seven columns: a blank under Code, the label
                // under Name, then the month-level aggregates in column order.
                report.AddRowCell(text: "", alignment: TextAlignment.Center);
                report.AddRowCell(text: string.Format("{0}:", documentText.GetString("Total")), alignment: TextAlignment.Right);
                report.AddRowCell(text: reportItem.Quantinty.ToString(), alignment: TextAlignment.Center);
                report.AddRowCell(text: reportItem.InvoicesCount.ToString(), alignment: TextAlignment.Center);
                report.AddRowCell(text: reportItem.SubTotal.ToString(format, Configuration.GetCultureInfo), alignment: TextAlignment.Right);
                report.AddRowCell(text: reportItem.Tax.ToString(format, Configuration.GetCultureInfo), alignment: TextAlignment.Right);
                report.AddRowCell(text: reportItem.Total.ToString(format, Configuration.GetCultureInfo), alignment: TextAlignment.Right);
                report.AddNewRow();
                fd.Blocks.Add(Table1);
            }

            // Progress jumps from 5 to 10 only after all months are written; the remaining steps
            // cover just the grand total.
            Progress(10);
            Table Summary = new Table { TextAlignment = TextAlignment.Center, CellSpacing = 0 };
            // The grand total is drawn as a table that has only a header row. Each figure is
            // passed as a column name, with the same star widths as the month tables so the values
            // line up under their columns, and only a top border is drawn.
            var lastReport = new DrawTable(Summary) { BorderThickness = new Thickness(0, 1, 0, 0), FontSize = 12, FontFamily = new FontFamily("Segoe UI"), FontWeight = FontWeights.Bold };
            lastReport.AddColumn(setting: GridUnitType.Star, columnName: "", width: 5, alignment: TextAlignment.Center);
            Progress(20);
            lastReport.AddColumn(setting: GridUnitType.Star, columnName: string.Format("{0}:", documentText.GetString("GrandTotal")), width: 18, alignment: TextAlignment.Right);
            Progress(30);
            // Each Sum enumerates ReportItems again. With no months, every figure is 0.
            lastReport.AddColumn(setting: GridUnitType.Star, columnName: ReportItems.Sum(s => s.Quantinty).ToString(), width: 6, alignment: TextAlignment.Center);
            Progress(40);
            lastReport.AddColumn(setting: GridUnitType.Star, columnName: ReportItems.Sum(s => s.InvoicesCount).ToString(), width: 6, alignment: TextAlignment.Center);
            Progress(50);
            lastReport.AddColumn(setting: GridUnitType.Star, columnName: ReportItems.Sum(s => s.SubTotal).ToString(format, Configuration.GetCultureInfo), width: 8, alignment: TextAlignment.Right);
            Progress(60);
            lastReport.AddColumn(setting: GridUnitType.Star, columnName: ReportItems.Sum(s => s.Tax).ToString(format, Configuration.GetCultureInfo), width: 8, alignment: TextAlignment.Right);
            Progress(70);
            lastReport.AddColumn(setting: GridUnitType.Star, columnName: ReportItems.Sum(s => s.Total).ToString(format, Configuration.GetCultureInfo), width: 8, alignment: TextAlignment.Right);
            Progress(80);
            lastReport.AddNewRow();
            Progress(90);
            fd.Blocks.Add(Summary);
            Progress(100);
            return fd;
        }
    }
}
