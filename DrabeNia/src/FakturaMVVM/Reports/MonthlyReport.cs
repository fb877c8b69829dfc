/*
 * Builds a report of invoice totals per year, broken down by month, from the BaseTotals entries
 * supplied by the base report. The constructor groups the entries by issue year into a query of
 * ReportItem rows, each holding month rows from GetDetailItems. It then hooks CreateFlowReport to
 * CreateReport. When that handler runs, it appends to the given FlowDocument a heading and a table
 * for each year, and after each year it reports progress.
 */
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;
using FakturaMVVM.Print;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FakturaMVVM.Reports
{
    public class MonthlyReport : ReportBase
    {
        public override PrintTemplate PrintTemplate => PrintTemplate.MonthlyReport;

        public override string ReportTitle => documentText.GetString("MonthlyReport");

        /// <summary>
        /// This holds a deferred LINQ query, not a list. Each enumeration (the two Count calls and
        /// the foreach in CreateFlowReport) re-runs the grouping over BaseTotals and calls
        /// GetDetailItems again.
        /// </summary>
        IEnumerable<ReportItem> ReportItems;

        public MonthlyReport(IFilter filter) : base(filter)
        {
            var reportItems = (from items in BaseTotals
                               group items by new
                               {
                                   items.Document.IssueDate.Year
                               }
                              into g
                                 select new ReportItem
                                 {
                                     RowName = g.Key.Year.ToString(),
                                     InvoicesCount = g.Select(s => s.Document.ID).Distinct().Count(),
                                     SubTotal = g.Sum(s => s.SubTotal),
                                     Tax = g.Sum(s => s.Tax),
                                     Total = g.Sum(s => s.Document.Total),
                                     Payments = g.Sum(s => s.Payments),
                                     Balance = g.Sum(s => s.Document.Total) - g.Sum(s => s.Payments),
                                     Shipment = g.Sum(s => s.Shipment),
                                     Details = GetDetailItems(g.Key.Year)
                                 });
            ReportItems = reportItems;
            CreateReport += CreateFlowReport;
        }

        /// <summary>
        /// The month rows for one year use the same sums as the yearly rows, but over the entries
        /// whose issue date falls in that year.
        /// </summary>
        List<DetailItem> GetDetailItems(int year)
        {
            return (from items in BaseTotals
                    where items.Document.IssueDate.Year == year
                    group items by new
                    {
                        // The grouping key is the full month name in the language from the
                        // document text settings. Rows therefore follow the order in which each
                        // month first appears in BaseTotals, not calendar order.
                        Month = items.Document.IssueDate.ToString("MMMM", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))
                    }
                  into g
                    select new DetailItem
                    {
                        RowName = g.Key.Month,
                        InvoicesCount = g.Select(s => s.Document.ID).Distinct().Count(),
                        SubTotal = g.Sum(s => s.SubTotal),
                        Tax = g.Sum(s => s.Tax),
                        Total = g.Sum(s => s.Document.Total),
                        Payments = g.Sum(s => s.Payments),
                        Balance = g.Sum(s => s.Document.Total) - g.Sum(s => s.Payments),
                        Shipment = g.Sum(s => s.Shipment)
                    }).ToList();
        }

        FlowDocument CreateFlowReport(FlowDocument fd)
        {
            double progressStep = 0;
            // This guard avoids dividing by zero when there are no years, leaving the step at 0.
            if (ReportItems.Count() > 0)
            {
                // With 3 years the step is 33.33…, so the reported progress is 33, 67 and then 100
                // after rounding.
                progressStep = 100.0 / ReportItems.Count();
            }
            double Progressbar = 0;
            foreach (var reportItem in ReportItems)
            {
                var table = new Table
                {
                    TextAlignment = TextAlignment.Center,
                    CellSpacing = 0
                };
                var header = new Paragraph(
                    new Run($"{documentText.GetString("Year")} {reportItem.RowName}")
                    {
                        FontFamily = new FontFamily("Thaoma"),
                        FontWeight = FontWeights.SemiBold,
                        FontSize = 14,
                    });
                fd.Blocks.Add(header);
                var drawTable = new DrawTable(table);
                // The columns are added in the same order as the cells of every row below, so the
                // two lists must change together.
                drawTable.AddColumn(documentText.GetString("Month"), 8, TextAlignment.Left);
                drawTable.AddColumn(documentText.GetString("Invoices"), 6, TextAlignment.Center);
                drawTable.AddColumn(documentText.GetString("SubTotal"), 10, TextAlignment.Right);
                drawTable.AddColumn(documentText.GetString("Shipment"), 10, TextAlignment.Right);
                // The tax column is headed with the name of the default or first tax rate, not
                // with a fixed text.
                drawTable.AddColumn(FakturaModel.TaxRates.DefaultOrFirst().Name, 10, TextAlignment.Right);
                drawTable.AddColumn(documentText.GetString("Total"), 10, TextAlignment.Right);
                drawTable.AddColumn(documentText.GetString("Payments"), 10, TextAlignment.Right);
                drawTable.AddColumn(documentText.GetString("Balance"), 10, TextAlignment.Right);
                drawTable.AddNewRow();
                // The item border and normal weight are set here for the month rows. They are
                // switched at the total row below.
                drawTable.BorderThickness = ItemBorder;
                drawTable.FontWeight = FontWeights.Normal;
                foreach (var detail in reportItem.Details)
                {
                    drawTable.AddRowCell(detail.RowName, TextAlignment.Left);
                    drawTable.AddRowCell(detail.InvoicesCount.ToString(), TextAlignment.Center);
                    drawTable.AddRowCell(detail.SubTotal.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    drawTable.AddRowCell(detail.Shipment.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    drawTable.AddRowCell(detail.Tax.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    drawTable.AddRowCell(detail.Total.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    drawTable.AddRowCell(detail.Payments.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    drawTable.AddRowCell(detail.Balance.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    drawTable.AddNewRow();
                }
                drawTable.BorderThickness = SummaryBorder;
                drawTable.FontWeight = FontWeights.SemiBold;
                // The total row takes its figures from the year's own group sums rather than
                // adding up the month rows again.
                drawTable.AddRowCell($"{documentText.GetString("Total")}:", TextAlignment.Right);
                drawTable.AddRowCell(reportItem.InvoicesCount.ToString(), TextAlignment.Center);
                drawTable.AddRowCell(reportItem.SubTotal.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                drawTable.AddRowCell(reportItem.Shipment.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                drawTable.AddRowCell(reportItem.Tax.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                drawTable.AddRowCell(reportItem.Total.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                drawTable.AddRowCell(reportItem.Payments.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                drawTable.AddRowCell(reportItem.Balance.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                drawTable.AddNewRow();
                // The table is added after its heading paragraph, so each year's heading comes
                // directly before its table.
                fd.Blocks.Add(table);
                Progressbar += progressStep;
                // Progress gets the running value rounded to an integer after each year's table is
                // added.
                Progress(Convert.ToInt32(Progressbar));
            }
            // The same FlowDocument that was passed in is returned, with the year blocks appended.
            return fd;
        }
    }
}
