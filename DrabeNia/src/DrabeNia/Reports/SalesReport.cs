/*
 * Turns sale lines into a flow document of per-period tables and a closing grand total row.
 * LoadReport must run first: it stores the filter and builds the column set, and the CreateReport
 * event then calls CreateFlowReport. CreateFlowReport groups the lines by period, builds
 * per-product detail rows for each group, and writes a heading and a table for each period. It
 * then fills the grand total cells by column index, so the column order set in LoadReport,
 * including the optional tax columns, must match the indexes used there. Progress moves through
 * PerformStep calls in the grouping, in each detail query and after each table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Reports.Columns;

namespace DrabeNia.Reports
{
    /// <summary>
    /// Sales report over all line types, grouped per period, with one detail row per product code
    /// and name.
    /// </summary>
    public class SalesReport : ReportBase
    {
        private IDrawTable draw;
        private List<ReportItem> ReportItems;
        private DrabeNia.Reports.Columns.Report report;
        public override bool DisplayProductOrService => true;

        /// <summary>
        /// Hooks CreateFlowReport to the CreateReport event; unlike the profit report, stockControl
        /// is not set here.
        /// </summary>
        public SalesReport(IRepository repository, ISettings settings, ITextOnDocument documentText,
            IDrawTable drawTable)
            : base(repository, settings, documentText)
        {
            draw = drawTable;
            CreateReport += CreateFlowReport;
        }

        public override string ReportTitle
        {
            get
            {
                return documentText.GetString("SalesReport");
            }
        }

        /// <summary>
        /// The lines the report counts: every sale line here.
        /// </summary>
        protected virtual IEnumerable<BaseQuerryItem> ReportLines => BaseQuerry;

        /// <summary>
        /// The period key holds the month under month grouping and 0 with no grouping, so an
        /// invoice in May gets key 5 or 0 and, ungrouped, every line of a year lands in one group.
        /// </summary>
        private void ReportQuerry()
        {
            // Unlike the profit report, no product type filter is applied here.
            var groupedResult = ReportLines.GroupBy(d => new
            {
                RowName = GetMonthOrQuarter(d.InvoiceDate),
                year = d.InvoiceDate.Year,
                month = filter.GroupBy == GroupByReport.Month
                   ? d.InvoiceDate.Month
                   : filter.GroupBy == GroupByReport.Quarter ? d.InvoiceDate.GetQuarter() : 0
            })
                .Select(g => new ReportItem
                {
                    RowName = g.Key.RowName,
                    Month = g.Key.month,
                    Year = g.Key.year,
                    Invoices = g.Select(s => s.DocumentID).Distinct().Count(),
                    Quantinty = g.Sum(s => s.ProductsQuantity),
                    SubTotal = g.Sum(s => s.Subtotal),
                    Tax = g.Sum(s => s.Tax),
                    Tax2 = g.Sum(s => s.Tax2),
                    Tax3 = g.Sum(s => s.Tax3),
                    Total = g.Sum(s => s.Total),
                    Details = GetDetailItems(g.Key.year, g.Key.month)
                });
            // Same step budget as the profit report: months plus three fixed steps.
            StepsQuantity = Months.Count() + 3;
            // With 12 months the budget is 15 steps, so each PerformStep adds 100 / 15, about 6.67
            // percent.
            StepValue = 100f / StepsQuantity;
            PerformStep();

            // Items keep the grouping order; unlike the profit report, GetOrderedItems is not
            // applied.
            ReportItems = groupedResult.ToList();
        }

        /// <summary>
        /// Runs once per group when the lazy grouped query is enumerated by ToList, so its
        /// PerformStep counts one step per period.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year, int month)
        {
            PerformStep();
            // With no grouping only the year is compared, so the details cover every line of that
            // year; detail rows group on the code and name pair, so one code under two names gives
            // two rows.
            var detailsResult = ReportLines.Where(d => d.InvoiceDate.Year == year && (filter.GroupBy == GroupByReport.Month &&
                   d.InvoiceDate.Month == month ||
                   (filter.GroupBy == GroupByReport.Quarter && d.InvoiceDate.GetQuarter() == month) || (filter.GroupBy == GroupByReport.NoGropuing)))
                   .GroupBy(d => new { d.ProductCode, d.ProductName })
                   .Select(g => new DetailItem
                   {
                       RowName = g.Key.ProductCode,
                       ProductName = g.Key.ProductName,
                       Invoices = g.Select(s => s.DocumentID).Distinct().Count(),
                       Quantinty = g.Sum(s => s.ProductsQuantity),
                       SubTotal = g.Sum(s => s.Subtotal),
                       Tax = g.Sum(s => s.Tax),
                       Tax2 = g.Sum(s => s.Tax2),
                       Tax3 = g.Sum(s => s.Tax3),
                       Total = g.Sum(s => s.Total)
                   });

            // GetOrderedDetailItems runs the detail query, so these sums are computed here and not
            // when the table is drawn.
            return GetOrderedDetailItems(detailsResult);
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            // filter and report must already be set by LoadReport, or the grouping and the table
            // build both lack their inputs.
            ReportQuerry();
            PerformStep();
            report.GenerateItems(ReportItems);

            // GenerateItems gives one table per ReportItem in list order, so index walks
            // ReportItems to pick each table's period heading.
            int index = 0;
            foreach (Table t in report.TableItems)
            {
                var header = new Paragraph(new Run(string.Format("{0}", ReportItems[index++].RowName))
                {
                    FontFamily = new FontFamily("Thaoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14
                });
                fd.Blocks.Add(header);
                fd.Blocks.Add(t);
                PerformStep();
            }
            // Tax 2 and Tax 3 columns exist only when enabled, so the Total column index moves: 6
            // with neither, 8 with both.
            int taxrateadded = 0;
            // Indexes follow LoadReport: code, name, quantity, invoices, subtotal, tax, optional
            // taxes, total.
            report.Columns[0].SetSummaryCell("");
            // The label goes in the name column, since the code column's summary cell is left
            // blank.
            report.Columns[1].SetSummaryCell(string.Format("{0}:", documentText.GetString("GrandTotal")), TextAlignment.Right);
            report.Columns[2].SetSummaryCell(ReportItems.Sum(s => s.Quantinty).ToString(QuantityFormat, settings.CultureInfo), TextAlignment.Center);
            report.Columns[3].SetSummaryCell(ReportItems.Sum(s => s.Invoices).ToString());
            report.Columns[4].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[5].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));

            if (settings.Configuration.UseTaxRate2)
            {
                // Tax 2, when enabled, always sits right after the first tax column at index 6.
                report.Columns[(6)].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                taxrateadded += 1;
            }

            if (settings.Configuration.UseTaxRate3)
            {
                // Tax 3 lands at 7 when Tax 2 is on and at 6 when it is off.
                report.Columns[(6+taxrateadded)].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                taxrateadded += 1;
            }

            // With both optional taxes enabled taxrateadded is 2, so Total goes to column 8; with
            // neither it is 6.
            report.Columns[(6+taxrateadded)].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));


            PerformStep();

            // The grand total row is added after all period tables, so it closes the document.
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));

            return fd;
        }

        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;
            report = new DrabeNia.Reports.Columns.Report(draw, settings);
            var reportColumns = new ReportColumns(documentText, _repository, settings);
            // The code column's per-period total cell is empty, so the Total label shows only in
            // the name column beside it.
            report.AddColumn(reportColumns.Code,
                new ReportCell { Value = "" });
            report.AddColumn(reportColumns.ProductName,
                new ReportCell { Value = string.Format("{0}:", documentText.GetString("Total")), TextAlignment = TextAlignment.Right });
         
            report.AddColumn(reportColumns.Quantity);
            report.AddColumn(reportColumns.Invoices);
        
            report.AddColumn(reportColumns.SubTotal);
            report.AddColumn(reportColumns.TaxRate);
            // These conditions must match those in CreateFlowReport, or summary values land in the
            // wrong column.
            if (settings.Configuration.UseTaxRate2)
            {
                report.AddColumn(reportColumns.TaxRate2);
            }
                
            if (settings.Configuration.UseTaxRate3)
            {
                report.AddColumn(reportColumns.TaxRate3);
            }
          
            report.AddColumn(reportColumns.Total);
            columns = report.Columns;
        }
    }
}
