/*
 * Builds a sales-by-category report as a WPF FlowDocument. LoadReport stores the filter and builds
 * the column layout in a Report object, either the simple layout or the detailed one. Later, the
 * CreateReport handler runs the query and writes one heading and table per period, then a
 * grand-total row. The query joins sales to their detail lines and products, groups them by
 * period, and computes totals per period plus per-category or per-line detail rows. The summary
 * cells are addressed by column index, so they must follow the same layout, which shifts when the
 * second or third tax rate is enabled.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Reports.Columns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DrabeNia.Reports
{
    public class SalesByCategoryReport : ReportBase
    {
        /// <summary>
        /// Drawing helper handed to every Report built by the column-setup methods.
        /// </summary>
        private IDrawTable draw;
        /// <summary>
        /// Filled by ReportQuerry. The render methods read it by position, matching each entry to
        /// the table at the same index in report.TableItems.
        /// </summary>
        private List<ReportItem> ReportItems;
        /// <summary>
        /// Replaced each time SimpleReport() or DetailReport() builds a column layout, so
        /// LoadReport must run before the CreateReport handler uses it.
        /// </summary>
        private Report report;

        /// <summary>
        /// Read only in DetailReportItems, to decide whether credit-invoice numbers get a " (C)"
        /// suffix.
        /// </summary>
        private CreditInvoiceSettings creditInvoiceSettings;

        public SalesByCategoryReport(IRepository repository, ISettings settings, ITextOnDocument documentText, 
            IDrawTable drawTable, CreditInvoiceSettings creditInvoiceSettings) 
            : base(repository, settings, documentText)
        {
            draw = drawTable;
            // Rendering is driven through the base class event rather than called directly.
            CreateReport += GenerateReport;

            this.creditInvoiceSettings = creditInvoiceSettings;
        }

        public override string ReportTitle { get { return documentText.GetString("SalesByCategory"); } }

        public override bool DetailReportVisible { get { return true; } }

        private void ReportQuerry()
        {
            // Products without a category are dropped, and a null filter.Category keeps every
            // category. The group key's Month holds the month number when grouping by month, the
            // quarter when grouping by quarter, and 0 otherwise, so a May sale grouped by month
            // gets Month = 5. Each sum runs over the distinct detail lines of the group. The query
            // is deferred until ToList below, so filter values are read at that point.
            var queryReport = BaseDocuments.Join(_repository.SaleDetailRepository.Collection, d => d.Id, i => i.SaleId, (d, i) => new { d, i })
                .Join(_repository.ProductRepository.Collection, c => c.i.ProductId, r => r.Id, (c, r) => new { c, r })
                .Where(c => c.r.CategoryId.HasValue && (filter.Category == null || filter.Category.Id == c.r.CategoryId))
                .GroupBy(c => new { RowName = GetMonthOrQuarter(c.c.d.SaleDate),
                    Year = c.c.d.SaleDate.Year,
                    Month = filter.GroupBy == GroupByReport.Month ? c.c.d.SaleDate.Month: (filter.GroupBy == GroupByReport.Quarter ? c.c.d.SaleDate.GetQuarter() : 0) }, c => new { c.c.d, c.c.i, c.r })
                .Select(g => new ReportItem()
                {
                    RowName = g.Key.RowName,
                    Month = g.Key.Month,
                    Year = g.Key.Year,
                    Invoices = g.Select(s => s.i.SaleId).Distinct().Count(),
                    Quantinty = g.Select(s => s.i).Distinct().Sum(s => s.Quantity),
                    SubTotal = g.Select(s => s.i).Distinct().Sum(s => s.SubTotal),
                    Tax = g.Select(s => s.i).Distinct().Sum(s => s.TaxAmount),
                    Tax2 = g.Select(s => s.i).Distinct().Sum(s => s.Tax2Amount),
                    Tax3 = g.Select(s => s.i).Distinct().Sum(s => s.Tax3Amount),
                    Total = g.Select(s => s.i).Distinct().Sum(s => s.Total),
                    Profit = TotalProfit(g.Select(s => s.d).Distinct(), g.Select(s => s.i).Distinct(), g.Select(s => s.r).Distinct()),
                    Details = filter.DetailReport ? DetailReportItems(g.Select(s => s.d), g.Select(s => s.i).Distinct()) : SimpleReportItems(g.Select(s => s.d), g.Select(s => s.i).Distinct())
                });

            // Progress has one step per month plus three. For example, 12 months gives 15 steps,
            // and each step is worth 100 / 15 ≈ 6.67 percent.
            StepsQuantity = Months.Count() + 3;
            StepValue = 100f / StepsQuantity; //Calculate one step value
            PerformStep();
            ReportItems = queryReport.ToList();
        }

        /// <summary>
        /// Regroups one period's lines by category for the simple layout. The inner join with
        /// CategoryRepository drops any line whose product's CategoryId has no matching category.
        /// Profit is computed per category, the same way as for the whole period.
        /// </summary>
        public List<DetailItem> SimpleReportItems(IEnumerable<SaleModel> documents, IEnumerable<SaleDetailModel> items)
        {
            var queryDetail = documents.Join(items, d => d.Id, i => i.SaleId, (d, i) => new { d, i })
                .Join(_repository.ProductRepository.Collection, c => c.i.ProductId, r => r.Id, (c, r) => new { c, r })
                .Join(_repository.CategoryRepository.Collection, c => c.r.CategoryId, c => c.Id, (d,c) => new { d, c })
                .GroupBy(c => new { c.c.Id, CategoryName = c.c.Name }, c => new { c.d.c.d, c.d.c.i, c.d.r })
                .Select(g => new DetailItem()
                {
                    CategoryName = g.Key.CategoryName,
                    Invoices = g.Select(s => s.i.SaleId).Distinct().Count(),
                    Quantinty = g.Select(s => s.i).Distinct().Sum(s => s.Quantity),
                    SubTotal = g.Select(s => s.i).Distinct().Sum(s => s.SubTotal),
                    Tax = g.Select(s => s.i).Distinct().Sum(s => s.TaxAmount),
                    Tax2 = g.Select(s => s.i).Distinct().Sum(s => s.Tax2Amount),
                    Tax3 = g.Select(s => s.i).Distinct().Sum(s => s.Tax3Amount),
                    Total = g.Select(s => s.i).Distinct().Sum(s => s.Total),
                    Profit = TotalProfit(g.Select(s => s.d).Distinct(), g.Select(s => s.i).Distinct(), g.Select(s => s.r).Distinct())
                });
            return GetOrderedDetailItems(queryDetail);
        }

        /// <summary>
        /// Builds one row per category, sale date, display number, customer and product, so several
        /// lines of the same product on one invoice merge into a single row. The inner join on
        /// CustomerId drops sales whose customer is not found. These rows carry no profit, which
        /// matches the detailed layout having no profit column.
        /// </summary>
        public List<DetailItem> DetailReportItems(IEnumerable<SaleModel> documents, IEnumerable<SaleDetailModel> items)
        {
            var queryDetail = documents.Join(items, d => d.Id, i => i.SaleId, (d, i) => new { d, i })
                .Join(_repository.ProductRepository.Collection, c => c.i.ProductId, r => r.Id, (c, r) => new { c, r })
                .Join(_repository.CategoryRepository.Collection, c => c.r.CategoryId, t => t.Id, (c, t) => new { c, t })
                .Join(_repository.CustomerRepository.Collection, c => c.c.c.d.CustomerId, c => c.Id, (d, c) => new { d, c })
                .GroupBy(c => new { CategoryId = c.d.t.Id, CategoryName = c.d.t.Name, InvoiceDate = c.d.c.c.d.SaleDate, InvoiceNumber = c.d.c.c.d.TypeId == (int)DocumentType.CreditInvoice &&
                this.creditInvoiceSettings.CreditNumerationLinkedToInvoice ? $"{c.d.c.c.d.Number.ConvertToNumber()} (C)":c.d.c.c.d.Number.ConvertToNumber(), CustomerName = c.c.Name, ProductId = c.d.c.r.Id, ProductName = c.d.c.r.Name }, c => new { c.d.c.c.d, c.d.c.c.i })
                .Select(g => new DetailItem()
                {
                    CategoryName = g.Key.CategoryName,
                    ProductName = g.Key.ProductName,
                    Quantinty = g.Select(s => s.i).Distinct().Sum(s => s.Quantity),
                    IssueDate = g.Key.InvoiceDate,
                    InvoiceNumber = g.Key.InvoiceNumber,
                    CustomerName = g.Key.CustomerName,
                    SubTotal = g.Select(s => s.i).Distinct().Sum(s => s.SubTotal),
                    Tax = g.Select(s => s.i).Distinct().Sum(s => s.TaxAmount),
                    Tax2 = g.Select(s => s.i).Distinct().Sum(s => s.Tax2Amount),
                    Tax3 = g.Select(s => s.i).Distinct().Sum(s => s.Tax3Amount),
                    Total = g.Select(s => s.i).Distinct().Sum(s => s.Total)
                });
            return GetOrderedDetailItems(queryDetail);
        }

        /// <summary>
        /// The branch must match the layout LoadReport built from the same flag, because each
        /// renderer writes summary cells at fixed column indexes.
        /// </summary>
        private FlowDocument GenerateReport(FlowDocument fd)
        {
            if (filter.DetailReport)
                return DetailReport(fd);
            else
                return SimpleReport(fd);
        }

        private FlowDocument SimpleReport(FlowDocument fd)
        {
            // The query runs here, not in LoadReport, so the report data is read when the document
            // is generated.
            ReportQuerry();
            PerformStep();
            report.GenerateItems(ReportItems);
            int cnt = 0;
            // Each table is preceded by its period name. This relies on GenerateItems producing
            // exactly one table per ReportItem, in the same order.
            foreach (Table item in report.TableItems)
            {
                Paragraph p = new Paragraph(new Run(string.Format("{0}", ReportItems[cnt++].RowName))
                {
                    FontFamily = new FontFamily("Tahoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14,
                });
                fd.Blocks.Add(p);
                fd.Blocks.Add(item);
                PerformStep();
            }

            // Counts the optional tax columns that are present, so the later summary cells shift
            // right. With both enabled, Tax2 is column 5, Tax3 is 6, Total is 7 and Profit is 8.
            // With neither enabled, Total is 5 and Profit is 6.
            int index = 0;

            report.Columns[0].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", System.Windows.TextAlignment.Right);
            report.Columns[1].SetSummaryCell(ReportItems.Sum(s => s.Invoices).ToString());
            report.Columns[2].SetSummaryCell(ReportItems.Sum(s => s.Quantinty).ToString(QuantityFormat, settings.CultureInfo), System.Windows.TextAlignment.Center);
            report.Columns[3].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[4].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));
            if (settings.Configuration.UseTaxRate2)
            {
                report.Columns[5].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                index++;
            }

            if (settings.Configuration.UseTaxRate3)
            {
                report.Columns[5 + index].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                index++;
            }
                
            report.Columns[5 + index].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));
            // Periods with a null profit count as 0 in the grand total.
            report.Columns[6 + index].SetSummaryCell(ReportItems.Sum(s => s.Profit ?? 0).ToString(Format, settings.CultureInfo));

            PerformStep();
            // The grand-total row is added after all period tables, using the summary cells set
            // above.
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));
            return fd;
        }

        private FlowDocument DetailReport(FlowDocument fd)
        {
            ReportQuerry();
            PerformStep();
            report.GenerateItems(ReportItems);
            int cnt = 0;
            foreach (Table item in report.TableItems)
            {
                Paragraph p = new Paragraph(new Run(string.Format("{0}", ReportItems[cnt++].RowName))
                {
                    FontFamily = new FontFamily("Tahoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14,
                });
                fd.Blocks.Add(p);
                fd.Blocks.Add(item);
                PerformStep();
            }

            int index = 0;

            // The first four columns stay blank, and the "GrandTotal" label sits in the customer
            // column, just before the numbers.
            report.Columns[0].SetSummaryCell("");
            report.Columns[1].SetSummaryCell("");
            report.Columns[2].SetSummaryCell("");
            report.Columns[3].SetSummaryCell("");
            report.Columns[4].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", System.Windows.TextAlignment.Right);
            // Quantity here is formatted with "N2" and the current thread culture, not with
            // QuantityFormat and settings.CultureInfo as in the simple report.
            report.Columns[5].SetSummaryCell(ReportItems.Sum(s => s.Quantinty).ToString("N2"), System.Windows.TextAlignment.Center);
            report.Columns[6].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[7].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));
            if (settings.Configuration.UseTaxRate2)
            {
                // In the detailed layout the optional tax columns start at index 8, after the five
                // text columns, Quantity, SubTotal and Tax.
                report.Columns[8].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                index++;
            }
            if (settings.Configuration.UseTaxRate3)
            {
                report.Columns[8 + index].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                index++;
            }
            // The detailed layout ends with Total; it has no profit column.
            report.Columns[8 + index].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));

            PerformStep();
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));
            return fd;
        }

        /// <summary>
        /// Column order here defines the indexes SimpleReport(fd) writes summaries into: the
        /// category, invoices, quantity, subtotal and tax columns at 0–4, then the optional taxes,
        /// Total and Profit. Adding or reordering a column requires updating those indexes.
        /// </summary>
        public override void SimpleReport()
        {
            report = new Report(this.draw, settings);
            var categoryName = new ReportColumns(documentText, _repository, settings);
            // The category column gets a right-aligned "Total:" cell, so the label sits beside the
            // numeric columns.
            report.AddColumn(categoryName.CategoryName, new ReportCell() { Value = $"{documentText.GetString("Total")}:", TextAlignment = System.Windows.TextAlignment.Right });
            report.AddColumn(categoryName.Invoices);
            report.AddColumn(categoryName.Quantity);
            report.AddColumn(categoryName.SubTotal);
            report.AddColumn(categoryName.TaxRate);
            if (settings.Configuration.UseTaxRate2)
            {
                report.AddColumn(categoryName.TaxRate2);
            }
            if (settings.Configuration.UseTaxRate3)
            {
                report.AddColumn(categoryName.TaxRate3);
            }
            report.AddColumn(categoryName.Total);
            report.AddColumn(categoryName.Profit);

            // Publishes the layout to the base class.
            Columns = report.Columns;
        }

        public override void DetailReport()
        {
            report = new Report(this.draw, settings);
            var categoryName = new ReportColumns(documentText, _repository, settings);
            // Column order must match the fixed indexes in DetailReport(fd). The text columns get
            // blank cells except the customer column, which holds the "Total:" label.
            report.AddColumn(categoryName.CategoryName, new ReportCell() { Value = "" });
            report.AddColumn(categoryName.ProductName, new ReportCell() { Value = "" });
            report.AddColumn(categoryName.InvoiceDate, new ReportCell() { Value = "" });
            report.AddColumn(categoryName.Number, new ReportCell() { Value = "" });
            report.AddColumn(categoryName.CustomerName, new ReportCell() { Value = $"{documentText.GetString("Total")}:", TextAlignment = System.Windows.TextAlignment.Right });
            report.AddColumn(categoryName.Quantity);
            report.AddColumn(categoryName.SubTotal);
            report.AddColumn(categoryName.TaxRate);
            if (settings.Configuration.UseTaxRate2)
            {
                report.AddColumn(categoryName.TaxRate2);
            }
            if (settings.Configuration.UseTaxRate3)
            {
                report.AddColumn(categoryName.TaxRate3);
            }
            report.AddColumn(categoryName.Total);

            Columns = report.Columns;
        }

        /// <summary>
        /// The filter is stored first because the column layout, the later query and the choice of
        /// renderer all read it.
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
