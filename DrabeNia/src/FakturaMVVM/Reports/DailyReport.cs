/*
 * Builds a report of invoice totals by calendar month, with one row per issue day inside each
 * month. The constructor groups the base class's BaseTotals by year and month, fills each month's
 * Details by calling GetDetailItems, and keeps the result as a deferred query in ReportItems. It
 * also subscribes CreateFlowReport to the base CreateReport event. When that handler runs, it
 * appends a heading and table for each month to the FlowDocument, followed by a single grand-total
 * table, and reports progress from 5 to 100.
 */
namespace FakturaMVVM.Reports
{
    using FakturaMVVM.Interfaces;
    using FakturaMVVM.Model;
    using FakturaMVVM.Print;
    using FakturaMVVM.Properties;
    using Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Month rows and their day rows carry the same set of amounts, so the same eight columns
    /// render both levels.
    /// </summary>
    public class DailyReport : ReportBase
    {
        /// <summary>
        /// Holds an unevaluated LINQ query rather than a list, so every foreach or Sum over it
        /// groups BaseTotals again and calls GetDetailItems again for each month.
        /// </summary>
        private IEnumerable<ReportItem> ReportItems;

        /// <summary>
        /// Reuses the customers report print template.
        /// </summary>
        public override PrintTemplate PrintTemplate
        {
            get { return PrintTemplate.CustomersReport; }
        }

        public override string ReportTitle
        {
            get
            {
                return this.documentText.GetString("DailyReport");
            }
        }

        public string FileDialogFileName
        {
            get
            {
                return Resources.Daily;
            }
        }

        /// <summary>
        /// The grouping key carries Year and Month as numbers next to the display text, so months
        /// are separated by calendar value and GetDetailItems can filter on them. The month name is
        /// formatted in the culture named by TextOnDocumentsLanguage, so a month might display as
        /// "March" followed by its year. InvoicesCount counts distinct document IDs, so several
        /// entries for one document count as one invoice. Balance is the summed document totals
        /// minus summed payments: with totals of 500 and payments of 200, the balance is 300.
        /// </summary>
        public DailyReport(IFilter filter) : base(filter)
        {
            var reportItem = this.BaseTotals.GroupBy(
                    c => new
                    {
                        MonthYear = string.Format(
                            "{0} {1}",
                            c.Document.IssueDate.ToString("MMMM", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage)),
                            c.Document.IssueDate.Year),
                        Year = c.Document.IssueDate.Year,
                        Month = c.Document.IssueDate.Month
                    })
                .Select(g => new ReportItem
                {
                    RowName = g.Key.MonthYear,
                    Month = g.Key.Month,
                    Year = g.Key.Year,
                    InvoicesCount = g.Select(s => s.Document.ID).Distinct().Count(),
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Total = g.Sum(s => s.Document.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.Sum(s => s.Document.Total) - g.Sum(s => s.Payments),
                    Shipment = g.Sum(s => s.Shipment),
                    Details = this.GetDetailItems(g.Key.Year, g.Key.Month)
                });

            this.ReportItems = reportItem;

            // The report body is built only when the base raises CreateReport, not in the
            // constructor.
            this.CreateReport += this.CreateFlowReport;
        }

        /// <summary>
        /// Filters BaseTotals to one year and month, then groups by the issue date's short date
        /// string ("d", current culture), so entries from the same day share one row. The amounts
        /// are computed the same way as the month row, and ToList materialises the rows when the
        /// month item is built.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year, int month)
        {
            return this.BaseTotals
                .Where(c => c.Document.IssueDate.Year == year && c.Document.IssueDate.Month == month)
                .GroupBy(c => new { IssueDate = c.Document.IssueDate.ToString("d") })
                .Select(g => new DetailItem
                {
                    RowName = g.Key.IssueDate,
                    InvoicesCount = g.Select(s => s.Document.ID).Distinct().Count(),
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Total = g.Sum(s => s.Document.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.Sum(s => s.Document.Total) - g.Sum(s => s.Payments),
                    Shipment = g.Sum(s => s.Shipment)
                })
                .ToList();
        }

        /// <summary>
        /// Appends blocks to the supplied document and returns the same document. Each month gets a
        /// heading paragraph, then an eight-column table made of a header row, one row per day, and
        /// a summary row for the month.
        /// </summary>
        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            this.Progress(5);
            foreach (var monthItem in this.ReportItems)
            {
                var table = new Table
                {
                    TextAlignment = TextAlignment.Center,
                    CellSpacing = 0
                };

                // The month heading text is the RowName built from the grouping key.
                var p = new Paragraph(new Run(string.Format("{0}", monthItem.RowName))
                {
                    FontFamily = new FontFamily("Thaoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14,
                });
                fd.Blocks.Add(p);

                // Column widths 8, 6, 10, 10, 10, 10, 10, 10 are repeated in the grand-total
                // table, so its values line up under the monthly columns.
                var tbl = new DrawTable(table);
                tbl.AddColumn(this.documentText.GetString("Day"), 8, TextAlignment.Left);
                tbl.AddColumn(this.documentText.GetString("Invoices"), 6, TextAlignment.Center);
                tbl.AddColumn(this.documentText.GetString("SubTotal"), 10, TextAlignment.Right);
                tbl.AddColumn(this.documentText.GetString("Shipment"), 10, TextAlignment.Right);
                // The tax column header is the name of the default (or first) tax rate, not a text
                // resource.
                tbl.AddColumn(Model.FakturaModel.TaxRates.DefaultOrFirst().Name, 10, TextAlignment.Right);
                tbl.AddColumn(this.documentText.GetString("Total"), 10, TextAlignment.Right);
                tbl.AddColumn(this.documentText.GetString("Payments"), 10, TextAlignment.Right);
                tbl.AddColumn(this.documentText.GetString("Balance"), 10, TextAlignment.Right);

                tbl.AddNewRow();

                // Border and weight are switched to item styling after the header row; the summary
                // row below switches them again.
                tbl.BorderThickness = ItemBorder;
                tbl.FontWeight = FontWeights.Normal;
                // Each day row adds exactly eight cells before AddNewRow, matching the eight
                // columns.
                foreach (var dayItem in monthItem.Details)
                {
                    tbl.AddRowCell(dayItem.RowName, TextAlignment.Left);
                    tbl.AddRowCell(dayItem.InvoicesCount.ToString(), TextAlignment.Center);
                    tbl.AddRowCell(dayItem.SubTotal.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                    tbl.AddRowCell(dayItem.Shipment.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                    tbl.AddRowCell(dayItem.Tax.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                    tbl.AddRowCell(dayItem.Total.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                    tbl.AddRowCell(dayItem.Payments.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                    tbl.AddRowCell(dayItem.Balance.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);

                    tbl.AddNewRow();
                }

                // The month summary row takes its figures from the month item, not from summing
                // the day rows.
                tbl.BorderThickness = SummaryBorder;
                tbl.FontWeight = FontWeights.SemiBold;
                tbl.AddRowCell(string.Format("{0}:", this.documentText.GetString("Total")), TextAlignment.Right);
                tbl.AddRowCell(monthItem.InvoicesCount.ToString(), TextAlignment.Center);
                tbl.AddRowCell(monthItem.SubTotal.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                tbl.AddRowCell(monthItem.Shipment.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                tbl.AddRowCell(monthItem.Tax.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                tbl.AddRowCell(monthItem.Total.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                tbl.AddRowCell(monthItem.Payments.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                tbl.AddRowCell(monthItem.Balance.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);

                tbl.AddNewRow();
                fd.Blocks.Add(table);
            }

            // Grand totals go in a separate table whose only row is its header row.
            this.Progress(10);
            var ttable = new Table
            {
                TextAlignment = TextAlignment.Center,
                CellSpacing = 0
            };

            // The top border visually separates the grand totals from the last monthly table.
            var round = new DrawTable(ttable)
            {
                BorderThickness = new Thickness(0, 1, 0, 0),
                FontSize = 12,
                FontFamily = new FontFamily("Segoe UI"),
                FontWeight = FontWeights.Bold
            };

            // The grand-total figures are passed as column headers, one AddColumn per figure, with
            // widths matching the monthly tables.
            round.AddColumn(string.Format("{0}:", this.documentText.GetString("GrandTotal")), 8, TextAlignment.Right);
            this.Progress(20);

            // Each Sum enumerates ReportItems again, which reruns the month grouping.
            round.AddColumn(this.ReportItems.Sum(s => s.InvoicesCount).ToString(), 6, TextAlignment.Center);
            this.Progress(30);

            round.AddColumn(this.ReportItems.Sum(s => s.SubTotal).ToString(this.format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            this.Progress(40);

            round.AddColumn(this.ReportItems.Sum(s => s.Shipment).ToString(this.format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            this.Progress(50);

            round.AddColumn(this.ReportItems.Sum(s => s.Tax).ToString(this.format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            this.Progress(60);

            round.AddColumn(this.ReportItems.Sum(s => s.Total).ToString(this.format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            this.Progress(70);

            round.AddColumn(this.ReportItems.Sum(s => s.Payments).ToString(this.format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            this.Progress(80);

            round.AddColumn(this.ReportItems.Sum(s => s.Balance).ToString(this.format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            this.Progress(90);

            round.AddNewRow();
            this.Progress(100);
            fd.Blocks.Add(ttable);

            return fd;
        }
    }
}
