/*
 * Produces the sales profit report as a flow document. It keeps only product and service lines
 * from the base query, groups them by the filter's period and attaches per-date details to each
 * group. LoadReport must run first, because it stores the filter and builds the column set.
 * CreateFlowReport, hooked to the base CreateReport event, then runs the query, renders one headed
 * table per group through the shared Report and appends a grand total table, reporting progress
 * through PerformStep along the way.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Reports.Columns;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DrabeNia.Reports
{
    /// <summary>
    /// Sales profit report: product and service lines only, grouped per period, with one detail
    /// row per invoice date and a grand total row.
    /// </summary>
    public class SalesProfitReport : ReportBase
    {
        private IDrawTable draw;
        /// <summary>
        /// Ordered period groups; CreateFlowReport relies on them being in the same order as
        /// report.TableItems.
        /// </summary>
        private List<ReportItem> ReportItems;
        private DrabeNia.Reports.Columns.Report report;

        public SalesProfitReport(IRepository repository, ISettings settings, ITextOnDocument documentText,
            IDrawTable drawTable)
            : base(repository, settings, documentText)
        {
            draw = drawTable;
            CreateReport += CreateFlowReport;
            stockControl = true;
        }

        public override string ReportTitle
        {
            get { return documentText.GetString("SalesProfit"); }
        }

        private void ReportQuerry()
        {
            // The key's month field holds the month number for monthly grouping, the GetQuarter
            // value for quarterly grouping and 0 otherwise, and GetDetailItems receives it to
            // select the same rows. For example, with monthly grouping a line invoiced in month 3
            // of year Y falls under key (Y, 3). Invoices counts distinct DocumentID values, so an
            // invoice with several lines counts once.
            var groupedResult = BaseQuerry.Where(d => d.ProductType == (int)ProductType.Product ||
            d.ProductType == (int)ProductType.Service).GroupBy(d => new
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
                   Cost = g.Sum(s => s.Cost),
                   Total = g.Sum(s => s.Subtotal),
                   Profit = g.Sum(s => s.Profit),
                   Details = GetDetailItems(g.Key.year, g.Key.month)
               });
            StepsQuantity = Months.Count() + 3;
            StepValue = 100f / StepsQuantity;
            PerformStep();

            // GetDetailItems sits inside the projection, so it runs once per group whenever that
            // projection is enumerated, and each run performs a progress step.
            ReportItems = GetOrderedItems(groupedResult);
        }
        
        private List<DetailItem> GetDetailItems(int year,int month)
        {
            PerformStep();
            // Repeats the product and service filter, then limits rows to the group's year and
            // period; with no grouping every date in the year matches. The remaining lines are
            // summed per invoice date.
            var detailsResult = BaseQuerry.Where(d =>
            (d.ProductType == (int)ProductType.Product ||
             d.ProductType == (int)ProductType.Service)
            && d.InvoiceDate.Year == year &&
            (filter.GroupBy == GroupByReport.Month && d.InvoiceDate.Month == month ||
             (filter.GroupBy == GroupByReport.Quarter && d.InvoiceDate.GetQuarter() == month) ||
            (filter.GroupBy == GroupByReport.NoGropuing)))
            .GroupBy(d => new { d.InvoiceDate})
            .Select(g => new DetailItem
            {
                IssueDate = g.Key.InvoiceDate,
                Invoices = g.Select(s => s.DocumentID).Distinct().Count(),
                Quantinty = g.Sum(s => s.ProductsQuantity),
                Cost = g.Sum(s => s.Cost),
                Total = g.Sum(s => s.Subtotal),
                Profit = g.Sum(s => s.Profit),
            });

            return GetOrderedDetailItems(detailsResult); 
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();
            PerformStep();
            // Builds report.TableItems in the same order as ReportItems.
            report.GenerateItems(ReportItems);

            int index = 0;
            foreach (Table t in report.TableItems)
            {
                // index walks ReportItems alongside TableItems, so each table is preceded by its
                // group's RowName heading.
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

            // The indexes follow the column order set in LoadReport: date, invoices, quantity,
            // cost, total, profit. Null Cost and Profit values are skipped when summing. These
            // values are assigned before GenerateSummaryRow builds the grand total table.
            report.Columns[0].SetSummaryCell(string.Format("{0}:", documentText.GetString("GrandTotal")), TextAlignment.Right);
            report.Columns[1].SetSummaryCell(ReportItems.Sum(s => s.Invoices).ToString());            
            report.Columns[2].SetSummaryCell(ReportItems.Sum(s => s.Quantinty).ToString(QuantityFormat, settings.CultureInfo), TextAlignment.Center);
            report.Columns[3].SetSummaryCell(ReportItems.Where(s => s.Cost != null).Sum(s => s.Cost.Value).ToString(Format, settings.CultureInfo));
            report.Columns[4].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));
            report.Columns[5].SetSummaryCell(ReportItems.Where(s => s.Profit != null).Sum(s => s.Profit.Value).ToString(Format, settings.CultureInfo));

            PerformStep();

            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));

            return fd;
        }

        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;
            // A new Report is made on each load, so columns don't pile up across reloads; the date
            // column carries the Total label as its per-group summary cell.
            report = new DrabeNia.Reports.Columns.Report(draw, settings);
            var reportColumns = new ReportColumns(documentText, _repository, settings);
            report.AddColumn(reportColumns.Date,
                new ReportCell { Value = string.Format("{0}:", documentText.GetString("Total")), TextAlignment = TextAlignment.Right });                                             
            report.AddColumn(reportColumns.Invoices);
            report.AddColumn(reportColumns.Quantity);            
            report.AddColumn(reportColumns.Cost);
            report.AddColumn(reportColumns.Total);
            report.AddColumn(reportColumns.Profit);
            columns = report.Columns;
        }
    }
}
