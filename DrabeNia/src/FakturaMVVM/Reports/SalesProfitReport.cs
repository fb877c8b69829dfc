/*
 * Builds a sales-and-profit report as a WPF flow document, grouped by month and then by day. The
 * constructor hooks CreateFlowReport onto the base class's CreateReport event. When that handler
 * runs, ReportQuerry aggregates BaseQuerry into one ReportItem per month, each carrying per-day
 * DetailItems from GetDetailItems, and caches them in ReportItems. CreateFlowReport then writes a
 * heading and a six-column table for each month, ending in a month total row, and closes with a
 * grand-total table summed from ReportItems. Progress is reported through PerformStep calls spread
 * across all three methods.
 */
using FakturaMVVM.Print;
using FakturaMVVM.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FakturaMVVM.Reports
{
    public class SalesProfitReport : ReportBase
    {
        /// <summary>
        /// Monthly rows filled by ReportQuerry; CreateFlowReport reads it only after that call,
        /// both for the per-month tables and for the grand totals.
        /// </summary>
        private List<ReportItem> ReportItems;

        public override PrintTemplate PrintTemplate
        {
            get
            {
                return PrintTemplate.SalesProfitReport;
            }
        }

        public override string ReportTitle
        {
            get
            {
                return documentText.GetString("SalesProfit");
            }
        }

        public SalesProfitReport() : base()
        {
            CreateReport += CreateFlowReport;
            stockControl = true;
        }

        /// <summary>
        /// Hides the base ReportQuerry with new, so only this class's own call in CreateFlowReport
        /// reaches it. Each month group is keyed on the year and month numbers as well as the
        /// display string, whose month name is formatted in the documents' text language, so the
        /// row name is the year followed by that localized month name.
        /// </summary>
        private new void ReportQuerry()
        {
            filter.DisplayProducts = true;
            var groups = BaseQuerry.GroupBy(c => new { MonthYear = $"{c.IssueDate.Year} {c.IssueDate.ToString("MMMM", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))}", Year = c.IssueDate.Year, Month = c.IssueDate.Month });
            // InvoicesCount counts distinct invoice IDs, so an invoice that yields several rows in
            // BaseQuerry is counted once for its month.
            var result = groups.Select(g => new ReportItem()
            {
                RowName = g.Key.MonthYear,
                Month = g.Key.Month,
                Year = g.Key.Year,
                InvoicesCount = g.Select(s => s.ID).Distinct().Count(),
                Quantinty = g.Sum(s => s.ProductsQuantity),
                Cost = g.Sum(s => s.Cost),
                Total = g.Sum(s => s.NetAmount),
                Profit = g.Sum(s => s.Profit),
                Details = GetDetailItems(g.Key.Year, g.Key.Month)
            });
            // Select is deferred, so GetDetailItems and its PerformStep only run at ToList below,
            // which is why the step size must be set first. The steps are one here, one per
            // GetDetailItems call and two in CreateFlowReport; with three months StepsQuantity is
            // 6 and each step adds about 16.7 percent.
            StepsQuantity = Months.Count() + 3;
            StepValue = 100f / StepsQuantity;
            PerformStep();
            ReportItems = result.ToList();
        }

        /// <summary>
        /// Re-filters BaseQuerry to one month and groups it by the current culture's short-date
        /// string, so each distinct issue day becomes one DetailItem carrying the same kinds of
        /// sums as its month row.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year, int month)
        {
            PerformStep();
            var result = BaseQuerry
                .Where(c => c.IssueDate.Year == year && c.IssueDate.Month == month)
                .GroupBy(c => new { IssueDate = c.IssueDate.ToString("d") })
                .Select(g => new DetailItem()
                {
                    RowName = g.Key.IssueDate,
                    InvoicesCount = g.Select(s => s.ID).Distinct().Count(),
                    Quantinty = g.Sum(s => s.ProductsQuantity),
                    Cost = g.Sum(s => s.Cost),
                    Total = g.Sum(s => s.NetAmount),
                    Profit = g.Sum(s => s.Profit)
                })
                .OrderBy(s => s.IssueDate);

            return result.ToList();
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();
            PerformStep();
            // Each month gets a heading paragraph followed by its own table; the column widths 6,
            // 6, 6, 6, 8, 8 are repeated in the grand-total table so the columns line up.
            foreach (var item in ReportItems)
            {
                var table = new Table()
                {
                    TextAlignment = TextAlignment.Center,
                    CellSpacing = 0
                };

                var paragraph = new Paragraph(new Run($"{item.RowName}")
                {
                    FontFamily = new FontFamily("Tahoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14
                });

                fd.Blocks.Add(paragraph);

                var dTable = new DrawTable(table);

                dTable.AddColumn(documentText.GetString("Date"), 6);
                dTable.AddColumn(documentText.GetString("Invoices"), 6, TextAlignment.Center);
                dTable.AddColumn(documentText.GetString("ItemQuantity"), 6, TextAlignment.Center);
                dTable.AddColumn(documentText.GetString("TotalCost"), 6, TextAlignment.Right);
                dTable.AddColumn(documentText.GetString("TotalPrice"), 8, TextAlignment.Right);
                dTable.AddColumn(documentText.GetString("TotalProfit"), 8, TextAlignment.Right);
                // The header row is closed first; border and font weight are set before the detail
                // rows and changed again before the total row.
                dTable.AddNewRow();
                dTable.BorderThickness = ItemBorder;
                dTable.FontWeight = FontWeights.Normal;
                foreach (var detail in item.Details)
                {
                    dTable.AddRowCell(detail.RowName, TextAlignment.Left);
                    dTable.AddRowCell(detail.InvoicesCount.ToString());
                    dTable.AddRowCell(detail.Quantinty.ToString());
                    // Cost and Profit are nullable; a null leaves the cell empty instead of
                    // showing zero.
                    dTable.AddRowCell(detail.Cost.HasValue ? detail.Cost.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                    dTable.AddRowCell(detail.Total.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dTable.AddRowCell(detail.Profit.HasValue ? detail.Profit.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                    dTable.AddNewRow();
                }
                // The month total row uses the sums computed in ReportQuerry over the whole month,
                // not sums of the day rows drawn above.
                dTable.BorderThickness = SummaryBorder;
                dTable.FontWeight = FontWeights.SemiBold;
                dTable.AddRowCell($"{documentText.GetString("Total")}:", TextAlignment.Right);
                dTable.AddRowCell(item.InvoicesCount.ToString());
                dTable.AddRowCell(item.Quantinty.ToString());
                dTable.AddRowCell(item.Cost.HasValue ? item.Cost.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                dTable.AddRowCell(item.Total.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dTable.AddRowCell(item.Profit.HasValue ? item.Profit.Value.ToString(Format, Configuration.GetCultureInfo) : "", TextAlignment.Right);
                dTable.AddNewRow();
                fd.Blocks.Add(table);
            }
            var tableSummary = new Table()
            {
                TextAlignment = TextAlignment.Center,
                CellSpacing = 0
            };
            // The grand totals are written as the column headers of a single-row table. Months
            // whose Cost or Profit is null are left out of those sums, and with no months at all
            // every total shows zero.
            var sumTable = new DrawTable(tableSummary)
            {
                BorderThickness = new Thickness(0, 1, 0, 0),
                FontSize = 12,
                FontFamily = new FontFamily("Segoe UI"),
                FontWeight = FontWeights.Bold,
            };
            sumTable.AddColumn($"{ documentText.GetString("GrandTotal")}:", 6, TextAlignment.Right);
            sumTable.AddColumn($"{ ReportItems.Sum(s => s.InvoicesCount)}", 6, TextAlignment.Center);
            sumTable.AddColumn($"{ ReportItems.Sum(s => s.Quantinty)}", 6, TextAlignment.Center);
            sumTable.AddColumn($"{ReportItems.Where(s => s.Cost.HasValue).Sum(s => s.Cost.Value).ToString(Format, Configuration.GetCultureInfo)}", 6, TextAlignment.Right);
            sumTable.AddColumn($"{ ReportItems.Sum(s => s.Total).ToString(Format, Configuration.GetCultureInfo)}", 8, TextAlignment.Right);
            sumTable.AddColumn($"{ReportItems.Where(s => s.Profit.HasValue).Sum(s => s.Profit.Value).ToString(Format, Configuration.GetCultureInfo)}", 8, TextAlignment.Right);
            sumTable.AddNewRow();
            fd.Blocks.Add(tableSummary);
            // Final progress step, taken once the whole document is built.
            PerformStep();
            return fd;
        }
    }
}
