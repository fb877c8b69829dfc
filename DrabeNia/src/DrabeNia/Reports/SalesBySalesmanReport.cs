/*
 * Prints, for each period, a table of sales totals per salesman, with a grand total row at the
 * end. LoadReport must run first: it stores the filter and adds the columns in the order the
 * summary cells are indexed by. CreateFlowReport, hooked to CreateReport in the constructor, calls
 * ReportQuerry to group BaseTotals by period and GetDetailItems to split each period by salesman,
 * then writes a titled table per period. PerformStep is called throughout to advance progress.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Reports.Columns;
using FontWeights = System.Windows.FontWeights;
using DrabeNia.Print;

namespace DrabeNia.Reports
{
    /// <summary>
    /// Report that totals invoices, taxes, payments and balance per salesman, grouped by month,
    /// quarter or not at all, with a grand total row at the end. Sales without a salesman are
    /// left out.
    /// </summary>
    public class SalesBySalesmanReport : ReportBase
    {
        private IDrawTable draw;
        /// <summary>
        /// Built in LoadReport and null until then, so CreateFlowReport depends on LoadReport
        /// having run.
        /// </summary>
        private Columns.Report report;
        public SalesBySalesmanReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable) : base(repository, settings, documentText)
        {
            draw = drawTable;
            CreateReport += CreateFlowReport;
        }
        public override string ReportTitle => documentText.GetString("SalesBySalesman");
        /// <summary>
        /// One item per period; CreateFlowReport pairs each by position with report.TableItems.
        /// </summary>
        List<ReportItem> ReportItems;
        void ReportQuerry()
        {
            // The Month key holds the month with month grouping, the quarter from GetQuarter with
            // quarter grouping, and 0 otherwise, so with no grouping the Month key does not split
            // a year. Example: with month grouping, sales in March and April of one year form two
            // groups, keys 3 and 4.
            var data = BaseTotals.Where(d => d.Document.SalesmanId != null).GroupBy(d => new
            {
                RowName = GetMonthOrQuarter(d.Document.SaleDate),
                d.Document.SaleDate.Year,
                Month = filter.GroupBy == GroupByReport.Month ? d.Document.SaleDate.Month : filter.GroupBy == GroupByReport.Quarter ? d.Document.SaleDate.GetQuarter() : 0
            })
                    .Select(g => new ReportItem
                    {
                        RowName = g.Key.RowName,
                        Month = g.Key.Month,
                        Year = g.Key.Year,
                        Invoices = g.Select(s => s.Document.Id).Distinct().Count(),
                        SubTotal = g.Sum(s => s.SubTotal),
                        Tax = g.Sum(s => s.Tax),
                        Tax2 = g.Sum(s => s.Tax2),
                        Tax3 = g.Sum(s => s.Tax3),
                        Total = g.Sum(s => s.Total),
                        Payments = g.Sum(s => s.Payments),
                        Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments),
                        Details = GetDetailItems(g.Key.Year, g.Key.Month)
                    });

            // The Select is lazy, so GetDetailItems, with its PerformStep per group, runs only
            // during ToList below, after the step count is set. With 6 steps each one advances
            // progress by 100 / 6, about 16.7.
            StepsQuantity = Months.Count() + 3;
            StepValue = 100f / StepsQuantity;
            PerformStep();
            ReportItems = data.ToList();
        }
        /// <summary>
        /// Filters the same sales to the given year and, by grouping mode, to its month, its
        /// quarter or the whole year, then totals them per salesman id and name; Invoices counts
        /// distinct documents, and Balance is total minus payments, e.g. 500 total and 200 paid
        /// gives 300.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year, int month)
        {
            // One step per period, taken while ReportQuerry enumerates its groups.
            PerformStep();
            // The salesman comes from a left join, so a sale whose salesman was removed still
            // counts, under an empty name.
            var detailData = BaseTotals.Where(d => d.Document.SalesmanId != null)
                .GroupJoin(_repository.SalesmanRepository.Collection,
                    d => d.Document.SalesmanId,
                    s => (int?)s.Id,
                    (d, salesmen) => new { totalItem = d, salesman = salesmen.FirstOrDefault() })
                .Where(c => c.totalItem.Document.SaleDate.Year == year
                            && (
                                   (filter.GroupBy == GroupByReport.Month && c.totalItem.Document.SaleDate.Month == month) ||
                                   (filter.GroupBy == GroupByReport.Quarter && c.totalItem.Document.SaleDate.GetQuarter() == month) ||
                                   (filter.GroupBy == GroupByReport.NoGropuing)
                               ))
                .GroupBy(c => new
                {
                    c.totalItem.Document.SalesmanId,
                    SalesmanName = c.salesman?.Name
                }, c => c.totalItem)
                .Select(g => new DetailItem
                {
                    SalesmanName = g.Key.SalesmanName,
                    Invoices = g.Select(s => s.Document.Id).Distinct().Count(),
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Tax2 = g.Sum(s => s.Tax2),
                    Tax3 = g.Sum(s => s.Tax3),
                    Total = g.Sum(s => s.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments),
                });
            // Ordering is left to GetOrderedDetailItems.
            return GetOrderedDetailItems(detailData);
        }
        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            // The query must run before GenerateItems, which reads ReportItems.
            ReportQuerry();

            PerformStep();
            report.GenerateItems(ReportItems);

            // Titles are matched to tables by position, so GenerateItems must give one table per
            // ReportItem, in the same order.
            int counter = 0;
            foreach (Table t in report.TableItems)
            {
                var titleGroup = new Paragraph(new Run(string.Format("{0}", ReportItems[counter++].RowName))
                { FontFamily = new FontFamily("Thaoma"), FontWeight = FontWeights.SemiBold, FontSize = 14 });
                fd.Blocks.Add(titleGroup);
                fd.Blocks.Add(t);

                PerformStep();
            }

            // The column indexes follow the AddColumn order in LoadReport.
            int numberTaxColumns = 0;
            report.Columns[0].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", TextAlignment.Right);
            report.Columns[1].SetSummaryCell(ReportItems.Sum(s => s.Invoices).ToString());
            report.Columns[2].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[3].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));

            // Later columns shift with the optional tax columns: with both on, Total, Payments and
            // Balance sit at 6, 7 and 8; with neither, at 4, 5 and 6.
            if (settings.Configuration.UseTaxRate2)
            {
                report.Columns[4].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                numberTaxColumns++;
            }

            if (settings.Configuration.UseTaxRate3)
            {
                report.Columns[4 + numberTaxColumns].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                numberTaxColumns++;
            }

            report.Columns[4 + numberTaxColumns].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));
            report.Columns[5 + numberTaxColumns].SetSummaryCell(ReportItems.Sum(s => s.Payments).ToString(Format, settings.CultureInfo));
            report.Columns[6 + numberTaxColumns].SetSummaryCell(ReportItems.Sum(s => s.Balance).ToString(Format, settings.CultureInfo));

            PerformStep();
            // The grand total row follows all the period tables.
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));

            return fd;
        }
        public override void LoadReport(IReportsFilter filter)
        {
            // Kept for the queries, which read GroupBy when CreateFlowReport runs.
            this.filter = filter;
            report = new Columns.Report(draw, settings);
            var reportColumns = new ReportColumns(documentText, _repository, settings);
            report.AddColumn(reportColumns.SalesmanName, new ReportCell { Value = $"{documentText.GetString("Total")}:", TextAlignment = TextAlignment.Right });
            report.AddColumn(reportColumns.Invoices);
            report.AddColumn(reportColumns.SubTotal);
            report.AddColumn(reportColumns.TaxRate);

            // Tax 2 and 3 columns are added under the same configuration checks as in
            // CreateFlowReport, which keeps the summary indexes in line.
            if (settings.Configuration.UseTaxRate2)
                report.AddColumn(reportColumns.TaxRate2);
            if (settings.Configuration.UseTaxRate3)
                report.AddColumn(reportColumns.TaxRate3);

            report.AddColumn(reportColumns.Total);
            report.AddColumn(reportColumns.Payments);
            report.AddColumn(reportColumns.Balance);
            // Shares the built column list through columns.
            columns = report.Columns;
        }
    }
}
