/*
 * Builds a sales report that splits invoice lines into periods (month, quarter, or one group per
 * year when ungrouped). Under each period it lists every customer with their invoice count,
 * subtotal, taxes, total, payments and balance. LoadReport must run first: it stores the filter
 * and builds the column layout that CreateFlowReport later fills. The constructor attaches
 * CreateFlowReport to the base CreateReport event. That method runs the grouping query, lets the
 * column Report render the items as tables, heads each table with its period name and ends with a
 * grand-total row. Progress is reported through PerformStep while the query runs and the tables
 * are added.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Data.Model;
using System;
using DrabeNia.Reports.Columns;
using FontWeights = System.Windows.FontWeights;
using DrabeNia.Print;

namespace DrabeNia.Reports
{
    public class SalesByCustomersReport : ReportBase
    {
        private IDrawTable draw;
        /// <summary>
        /// Recreated on every LoadReport call; CreateFlowReport reads it, so LoadReport has to run
        /// first.
        /// </summary>
        private Columns.Report report;
        public SalesByCustomersReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable) : base(repository, settings, documentText)
        {
            draw = drawTable;
            // CreateFlowReport runs whenever the base class raises CreateReport.
            CreateReport += CreateFlowReport;
        }
        public override string ReportTitle => documentText.GetString("SalesByCustomers");
        /// <summary>
        /// Period rows filled by ReportQuerry; CreateFlowReport indexes this list in step with
        /// report.TableItems and sums it for the grand totals.
        /// </summary>
        List<ReportItem> ReportItems;
        void ReportQuerry()
        {
            // The period key puts the month number, the quarter number or 0 (no grouping) in
            // Month, so ungrouped rows of one year share a key. Under quarter grouping a May sale
            // gets Month 2. Invoices counts distinct document ids, so a document contributing
            // several rows counts once. Balance is Total minus Payments, e.g. 120 minus 50 gives
            // 70.
            var data = BaseTotals.GroupBy(d => new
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

            // Progress is split into Months.Count() + 3 equal steps, e.g. 4 months give 7 steps of
            // about 14.3. This is set before ToList because GetDetailItems, which also calls
            // PerformStep, runs only when the query is enumerated.
            StepsQuantity = Months.Count() + 3;
            StepValue = 100f / StepsQuantity;
            PerformStep();
            // Enumerating here runs the projection, so GetDetailItems is called once per period
            // group at this point.
            ReportItems = data.ToList();
        }
        /// <summary>
        /// Per-customer breakdown of one period; month is the key value, so it is a quarter number
        /// under quarter grouping and is not checked when ungrouped.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year, int month)
        {
            PerformStep();
            // Each row is paired with its customer by id, and First throws if a CustomerId has no
            // match. Rows are then kept for the given year and period and grouped by customer id
            // and name, with the same sums as the period row.
            var detailData = BaseTotals.Select(d => new
            {
                totalItem = d,
                customerModel = _repository.CustomerRepository.Collection.Where(s => s.Id == d.Document.CustomerId).First()
            })
                .Where(c => c.totalItem.Document.SaleDate.Year == year
                            && (
                                   (filter.GroupBy == GroupByReport.Month && c.totalItem.Document.SaleDate.Month == month) ||
                                   (filter.GroupBy == GroupByReport.Quarter && c.totalItem.Document.SaleDate.GetQuarter() == month) ||
                                   (filter.GroupBy == GroupByReport.NoGropuing)
                               ))
                .GroupBy(c => new
                {
                    c.totalItem.Document.CustomerId,
                    CustomerName = c.customerModel.Name
                }, c => c.totalItem)
                .Select(g => new DetailItem
                {
                    CustomerName = g.Key.CustomerName,
                    Invoices = g.Select(s => s.Document.Id).Distinct().Count(),
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Tax2 = g.Sum(s => s.Tax2),
                    Tax3 = g.Sum(s => s.Tax3),
                    Total = g.Sum(s => s.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments),
                });
            // Row order within the period comes from the shared GetOrderedDetailItems.
            return GetOrderedDetailItems(detailData);
        }
        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();

            PerformStep();
            // Fills report.TableItems from the period items in the same order as ReportItems.
            report.GenerateItems(ReportItems);

            int counter = 0;
            foreach (Table t in report.TableItems)
            {
                // counter pairs each table with the ReportItems entry at the same index to take
                // its period name as heading.
                var titleGroup = new Paragraph(new Run(string.Format("{0}", ReportItems[counter++].RowName))
                { FontFamily = new FontFamily("Thaoma"), FontWeight = FontWeights.SemiBold, FontSize = 14 });
                fd.Blocks.Add(titleGroup);
                fd.Blocks.Add(t);

                PerformStep();
            }

            // Counts the optional tax columns present so the later summary cells shift right,
            // matching the order LoadReport added columns. With both optional rates on, Total,
            // Payments and Balance are at 6, 7 and 8; with neither, at 4, 5 and 6.
            int numberTaxColumns = 0;
            // Grand totals are sums over all period rows, formatted with the shared Format and the
            // configured culture.
            report.Columns[0].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", TextAlignment.Right);
            report.Columns[1].SetSummaryCell(ReportItems.Sum(s => s.Invoices).ToString());
            report.Columns[2].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[3].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));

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
            // The grand-total row goes after all period tables.
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));

            return fd;
        }
        /// <summary>
        /// Stores the filter and rebuilds the column layout; the extra cell on CustomerName holds
        /// the right-aligned Total label for that column.
        /// </summary>
        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;
            report = new Columns.Report(draw, settings);
            var reportColumns = new ReportColumns(documentText, _repository, settings);
            report.AddColumn(reportColumns.CustomerName, new ReportCell { Value = $"{documentText.GetString("Total")}:", TextAlignment = TextAlignment.Right });
            report.AddColumn(reportColumns.Invoices);
            report.AddColumn(reportColumns.SubTotal);
            report.AddColumn(reportColumns.TaxRate);

            // Optional tax columns sit between TaxRate and Total, which is why CreateFlowReport
            // offsets the later summary indexes.
            if (settings.Configuration.UseTaxRate2)
                report.AddColumn(reportColumns.TaxRate2);
            if (settings.Configuration.UseTaxRate3)
                report.AddColumn(reportColumns.TaxRate3);

            report.AddColumn(reportColumns.Total);
            report.AddColumn(reportColumns.Payments);
            report.AddColumn(reportColumns.Balance);
            // Hands the same column list to the base class.
            columns = report.Columns;
        }
    }
}
