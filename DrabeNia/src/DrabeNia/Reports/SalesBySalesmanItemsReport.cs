/*
 * Builds a sales report from sale lines that have a salesman. It groups them by period (month,
 * quarter or none), and within each period by salesman and product, optionally also by invoice and
 * customer. LoadReport stores the filter and lays out the columns; the CreateReport event, wired
 * in the constructor, later calls GenerateReport, which runs the query and fills a FlowDocument
 * with one heading and table per period plus a grand-total row. The summary-cell indexes must
 * match the column layout, so both follow the same order and the same tax-rate flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Reports.Columns;

namespace DrabeNia.Reports
{
    public class SalesBySalesmanItemsReport : ReportBase
    {
        /// <summary>
        /// Handed to every new Report built by the layout methods.
        /// </summary>
        IDrawTable draw;
        /// <summary>
        /// Filled by ReportQuerry, one item per period, and read by the table loop and the grand
        /// totals.
        /// </summary>
        List<ReportItem> ReportItems;
        /// <summary>
        /// Replaced by SimpleReport() or DetailReport() each time a layout is built, so it holds
        /// the columns of whichever layout ran last.
        /// </summary>
        Report report;
        /// <summary>
        /// Decides whether credit invoice numbers get a suffix in the detail breakdown.
        /// </summary>
        private CreditInvoiceSettings creditInvoiceSettings;
        private bool displayDetailReport;

        public SalesBySalesmanItemsReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable, CreditInvoiceSettings creditInvoiceSettings)
           : base(repository, settings, documentText)
        {
            this.draw = drawTable;
            // Generation runs only when the base raises CreateReport; a layout must already exist
            // through LoadReport or DisplayDetailReport, since the builders write into report.
            CreateReport += GenerateReport;
            this.creditInvoiceSettings = creditInvoiceSettings;
        }

        public override string ReportTitle
        {
            get { return documentText.GetString("SalesBySalesmanItems"); }
        }

        public override bool DetailReportVisible
        {
            // Always true, so the detail variant is available for this report.
            get { return true; }
        }

        public bool DisplayDetailReport
        {
            get { return displayDetailReport; }
            // Setting the flag rebuilds the column layout at once; it does not change
            // filter.DetailReport, which is what GenerateReport and ReportQuerry consult.
            set
            {
                displayDetailReport = value;
                if (value)
                    DetailReport();
                else
                    SimpleReport();
            }
        }

        private void ReportQuerry()
        {
            // Joins each base sale to its lines and then to their products, keeps only sales with
            // a salesman, and buckets them by period: the key holds the month or quarter label,
            // the year and a period number. A May sale gets 5 under month grouping, and every sale
            // gets 0 when grouping is by neither month nor quarter. Each bucket sums quantities,
            // amounts and taxes and builds its breakdown from its distinct sales and lines. Lines
            // without a matching product are dropped by the inner join.
            var query = BaseDocuments
                .Join(_repository.SaleDetailRepository.Collection,
                    d => d.Id,
                    i => i.SaleId,
                    (d, i) => new { d, i })
                    .Join(_repository.ProductRepository.Collection,
                    c => c.i.ProductId,
                    r => r.Id,
                    (c, r) => new { c, r })
                .Where(c => c.c.d.SalesmanId != null)
                .GroupBy(
                    c => new RowDocument(GetMonthOrQuarter(c.c.d.SaleDate), c.c.d.SaleDate.Year, filter.GroupBy == GroupByReport.Month ? c.c.d.SaleDate.Month : filter.GroupBy == GroupByReport.Quarter ? c.c.d.SaleDate.GetQuarter() : 0),
                    c => new { c.c.d, c.c.i, c.r })
                .Select(g => new ReportItem
                {
                    RowName = g.Key.RowName,
                    Month = g.Key.Month,
                    Year = g.Key.Year,
                    Quantinty = g.Sum(s => s.i.Quantity),
                    SubTotal = g.Select(s => s.i).Sum(s => s.SubTotal),
                    Tax = g.Select(s => s.i).Sum(s => s.TaxAmount),
                    Tax2 = g.Select(s => s.i).Sum(s => s.Tax2Amount),
                    Tax3 = g.Select(s => s.i).Sum(s => s.Tax3Amount),
                    Total = g.Select(s => s.i).Sum(s => s.Total),
                    Profit = TotalProfit(g.Select(s => s.d).Distinct(), g.Select(s => s.i).Distinct(), g.Select(s => s.r).Distinct()),
                    Details = filter.DetailReport ? DetailReportItems(g.Select(s => s.d).Distinct(), g.Select(s => s.i).Distinct()) : SimpleReportItems(g.Select(s => s.d).Distinct(), g.Select(s => s.i).Distinct()),
                });
            // Three fixed steps (here, after the query in a builder, and before the summary row)
            // plus one per period table drawn by the builders.
            StepsQuantity = Months.Count() + 3;
            StepValue = 100F / StepsQuantity;
            PerformStep();
            // The query is deferred, so the joins, grouping and breakdown queries actually run
            // here.
            ReportItems = query.ToList();
        }

        /// <summary>
        /// Breaks one period's sales down per salesman and product. The salesman lookup is a left
        /// join, so a salesman id with no record still yields a row with a null name; products use
        /// an inner join. The product name comes from the sale line, not the product record. Price
        /// is the plain average of line unit prices, so one line of 1 unit at 10 and one of 9 units
        /// at 20 show 15, not the weighted 19.
        /// </summary>
        public List<DetailItem> SimpleReportItems(IEnumerable<SaleModel> documents, IEnumerable<SaleDetailModel> items)
        {
            var query = documents.Join(items,
                    d => d.Id,
                    i => i.SaleId,
                    (d, i) => new { d, i })
                .GroupJoin(_repository.SalesmanRepository.Collection,
                    c => c.d.SalesmanId,
                    s => s.Id,
                    (c, salesmanTemp) => new { c, salesmanTemp })
                .SelectMany(c => c.salesmanTemp.DefaultIfEmpty(),
                    (c, s) => new { c, s })
                .Join(_repository.ProductRepository.Collection,
                    c => c.c.c.i.ProductId,
                    r => r.Id,
                    (c, r) => new { c, r })
                .GroupBy(
                    c => new { SalesmanId = c.c.c.c.d.SalesmanId, SalesmanName = c.c.s?.Name, ProductId = c.r.Id, ProductName = c.c.c.c.i.ProductName },
                    c => new { c.c.c.c.d, c.c.c.c.i, c.r })
                .Select(g => new DetailItem
                {
                    SalesmanName = g.Key.SalesmanName,
                    ProductName = g.Key.ProductName,
                    Quantinty = g.Sum(s => s.i.Quantity),
                    Price = g.Select(s => s.i).Average(s => s.UnitPrice),
                    SubTotal = g.Select(s => s.i).Sum(s => s.SubTotal),
                    Tax = g.Select(s => s.i).Sum(s => s.TaxAmount),
                    Tax2 = g.Select(s => s.i).Sum(s => s.Tax2Amount),
                    Tax3 = g.Select(s => s.i).Sum(s => s.Tax3Amount),
                    Total = g.Select(s => s.i).Sum(s => s.Total),
                    Profit = TotalProfit(g.Select(s => s.d), g.Select(s => s.i).Distinct(), g.Select(s => s.r).Distinct()),
                });
            return GetOrderedDetailItems(query);
        }

        /// <summary>
        /// Same breakdown with invoice and customer added to the key, so each row is one product on
        /// one invoice for one customer, named from the product record. Customers use an inner
        /// join: a sale whose customer record is missing is left out here but still counted in the
        /// period totals. No profit is computed for these rows.
        /// </summary>
        public List<DetailItem> DetailReportItems(IEnumerable<SaleModel> documents, IEnumerable<SaleDetailModel> items)
        {
            // For a credit invoice with numeration linked to invoices, the key's number gets a
            // marker, so a converted number of 15 becomes "15 (C)"; amounts sum distinct lines
            // only.
            var query = documents.Join(items,
                    d => d.Id,
                    i => i.SaleId,
                    (d, i) => new { d, i })
                .GroupJoin(_repository.SalesmanRepository.Collection,
                    c => c.d.SalesmanId,
                    s => s.Id,
                    (c, salesmanTemp) => new { c, salesmanTemp })
                .SelectMany(c => c.salesmanTemp.DefaultIfEmpty(),
                    (c, s) => new { c, s })
                .Join(_repository.CustomerRepository.Collection,
                    c => c.c.c.d.CustomerId,
                    c => c.Id,
                    (d, c) => new { d, c })
                .Join(_repository.ProductRepository.Collection,
                    c => c.d.c.c.i.ProductId,
                    r => r.Id,
                    (c, r) => new { c, r })
                .GroupBy(
                    c => new { SalesmanId = c.c.d.c.c.d.SalesmanId, SalesmanName = c.c.d.s?.Name, InvoiceNumber = (c.c.d.c.c.d.TypeId == (int)DocumentType.CreditInvoice && creditInvoiceSettings.CreditNumerationLinkedToInvoice) ? String.Format("{0} ({1})", c.c.d.c.c.d.Number.ConvertToNumber(), "C") : c.c.d.c.c.d.Number.ConvertToNumber(), CustomerName = c.c.c.Name, CustomerId = c.c.c.Id , ProductId = c.r.Id, ProductName = c.r.Name },
                    c => new { c.c.d.c.c.d, c.c.d.c.c.i })
                .Select(g => new DetailItem
                {
                    SalesmanName = g.Key.SalesmanName,
                    InvoiceNumber = g.Key.InvoiceNumber,
                    ProductName = g.Key.ProductName,
                    CustomerName = g.Key.CustomerName,
                    Quantinty = g.Select(s => s.i).Distinct().Sum(s => s.Quantity),
                    Price = g.Select(s => s.i).Average(s => s.UnitPrice),
                    SubTotal = g.Select(s => s.i).Distinct().Sum(s => s.SubTotal),
                    Tax = g.Select(s => s.i).Distinct().Sum(s => s.TaxAmount),
                    Tax2 = g.Select(s => s.i).Distinct().Sum(s => s.Tax2Amount),
                    Tax3 = g.Select(s => s.i).Distinct().Sum(s => s.Tax3Amount),
                    Total = g.Select(s => s.i).Distinct().Sum(s => s.Total),
                });
            return GetOrderedDetailItems(query);
        }

        /// <summary>
        /// Chooses the builder from filter.DetailReport, which must match the layout built last,
        /// because the builders index report.Columns by position.
        /// </summary>
        FlowDocument GenerateReport(FlowDocument fd)
        {
            if (filter.DetailReport)
                return DetailReport(fd);
            return SimpleReport(fd);
        }

        /// <summary>
        /// Runs the query, then writes a bold period heading and that period's table for each
        /// generated table, then fills the grand-total cells and appends the summary row.
        /// </summary>
        FlowDocument SimpleReport(FlowDocument fd)
        {
            ReportQuerry();
            PerformStep();

            report.GenerateItems(ReportItems);
            // i walks ReportItems in step with the tables to supply each heading's period name.
            var i = 0;
            foreach (var table in report.TableItems)
            {
                var paragraph = new Paragraph(new Run(String.Format("{0}", ReportItems[i++].RowName))
                {
                    FontFamily = new System.Windows.Media.FontFamily("Thaoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14
                });
                fd.Blocks.Add(paragraph);
                fd.Blocks.Add(table);
                PerformStep();
            }

            // Indexes mirror SimpleReport(): 0 to 3 are salesman, product, quantity and price, 4
            // is subtotal and 5 is tax; n counts the enabled optional tax columns, so Total lands
            // at 6+n and Profit at 7+n. With both extra rates on, n is 2, Total is column 8 and
            // Profit is column 9.
            var n = 0;
            report.Columns[0].SetSummaryCell("");
            report.Columns[1].SetSummaryCell("");
            report.Columns[2].SetSummaryCell("");
            report.Columns[3].SetSummaryCell(String.Format("{0}:", documentText.GetString("GrandTotal")), TextAlignment.Right);
            report.Columns[4].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[5].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));
            if (settings.Configuration.UseTaxRate2)
            {
                report.Columns[6].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                n++;
            }
            if (settings.Configuration.UseTaxRate3)
            {
                report.Columns[6 + n].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                n++;
            }
            report.Columns[6 + n].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));
            // Missing profits count as zero in the grand total.
            report.Columns[7 + n].SetSummaryCell(ReportItems.Sum(s => s.Profit.GetValueOrDefault()).ToString(Format, settings.CultureInfo));
            PerformStep();
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));
            return fd;
        }

        /// <summary>
        /// Same flow as SimpleReport(FlowDocument), using the detail layout, which has no profit
        /// column.
        /// </summary>
        FlowDocument DetailReport(FlowDocument fd)
        {
            ReportQuerry();
            PerformStep();

            report.GenerateItems(ReportItems);
            var i = 0;
            foreach (var table in report.TableItems)
            {
                var paragraph = new Paragraph(new Run(String.Format("{0}", ReportItems[i++].RowName))
                {
                    FontFamily = new System.Windows.Media.FontFamily("Thaoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14
                });
                fd.Blocks.Add(paragraph);
                fd.Blocks.Add(table);
                PerformStep();
            }
            // Indexes mirror DetailReport(): 0 to 5 are salesman, number, customer, product,
            // quantity and price, 6 is subtotal, 7 is tax, optional rates start at 8, and Total
            // sits at 8+n. With only the third rate enabled, Total is column 9.
            var n = 0;
            report.Columns[0].SetSummaryCell("");
            report.Columns[1].SetSummaryCell("");
            report.Columns[2].SetSummaryCell("");
            report.Columns[3].SetSummaryCell("");
            report.Columns[4].SetSummaryCell("");
            report.Columns[5].SetSummaryCell(String.Format("{0}:", documentText.GetString("GrandTotal")), TextAlignment.Right);
            report.Columns[6].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[7].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));
            if (settings.Configuration.UseTaxRate2)
            {
                report.Columns[8].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                n++;
            }
            if (settings.Configuration.UseTaxRate3)
            {
                report.Columns[8 + n].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                n++;
            }
            report.Columns[8 + n].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));
            PerformStep();
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));
            return fd;
        }

        /// <summary>
        /// Lays out the simple columns. The Price column's footer cell carries the "Total:" label,
        /// and the optional tax columns appear only when enabled, which shifts every later column.
        /// </summary>
        public override void SimpleReport()
        {
            report = new Report(draw, settings);
            var columns = new ReportColumns(documentText, _repository, settings);
            report.AddColumn(columns.SalesmanName, new ReportCell { Value = "" });
            report.AddColumn(columns.ProductName, new ReportCell { Value = "" });
            report.AddColumn(columns.Quantity, new ReportCell { Value = "" });
            report.AddColumn(columns.Price, new ReportCell { Value = String.Format("{0}:", documentText.GetString("Total")), TextAlignment = TextAlignment.Right });
            report.AddColumn(columns.SubTotal);
            report.AddColumn(columns.TaxRate);
            if (settings.Configuration.UseTaxRate2)
                report.AddColumn(columns.TaxRate2);
            if (settings.Configuration.UseTaxRate3)
                report.AddColumn(columns.TaxRate3);
            report.AddColumn(columns.Total);
            report.AddColumn(columns.Profit);
            this.columns = report.Columns;
        }

        /// <summary>
        /// Detail layout: adds invoice number and customer columns and omits profit, in the order
        /// the detail builder's summary indexes expect.
        /// </summary>
        public override void DetailReport()
        {
            report = new Report(draw, settings);
            var columns = new ReportColumns(documentText, _repository, settings);
            report.AddColumn(columns.SalesmanName, new ReportCell { Value = "" });
            report.AddColumn(columns.Number, new ReportCell { Value = "" });
            report.AddColumn(columns.CustomerName, new ReportCell { Value = "" });
            report.AddColumn(columns.ProductName, new ReportCell { Value = "" });
            report.AddColumn(columns.Quantity, new ReportCell { Value = "" });
            report.AddColumn(columns.Price, new ReportCell { Value = String.Format("{0}:", documentText.GetString("Total")), TextAlignment = TextAlignment.Right });
            report.AddColumn(columns.SubTotal);
            report.AddColumn(columns.TaxRate);
            if (settings.Configuration.UseTaxRate2)
                report.AddColumn(columns.TaxRate2);
            if (settings.Configuration.UseTaxRate3)
                report.AddColumn(columns.TaxRate3);
            report.AddColumn(columns.Total);
            Columns = report.Columns;
        }

        /// <summary>
        /// The filter must be stored first, because generation reads it again later to choose the
        /// builder and the breakdown query.
        /// </summary>
        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;
            if (filter.DetailReport)
                DetailReport();
            else
                SimpleReport();
        }
    }
}
