/*
 * Builds a report of invoice lines grouped by period (month, quarter, or one group per year when
 * ungrouped). Within each period, lines with the same product, invoice date, invoice number,
 * customer and price are merged, with their quantities and amounts summed. LoadReport must run
 * first to store the filter and build the column layout. CreateFlowReport, attached to the base
 * CreateReport event, runs the query, renders one heading and table per period and appends a
 * grand-total row. Period order can be reversed through Descending, and progress is reported with
 * PerformStep.
 */
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Data.Model;
using DrabeNia.Reports.Columns;
using FontWeights = System.Windows.FontWeights;
using DrabeNia.Print;

namespace DrabeNia.Reports
{
    public class SalesByInvoiceItemsReport : ReportBase
    {
        private IDrawTable draw;
        /// <summary>
        /// Recreated on every LoadReport call; CreateFlowReport reads it, so LoadReport has to run
        /// first.
        /// </summary>
        private Columns.Report report;
        /// <summary>
        /// Tells the base class this report shows products or services.
        /// </summary>
        public override bool DisplayProductOrService => true;
        public SalesByInvoiceItemsReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable) : base(repository, settings, documentText)
        {
            draw = drawTable;
            CreateReport += CreateFlowReport;
        }
        public override string ReportTitle => documentText.GetString("SalesByInvoiceItems");
        /// <summary>
        /// Period rows filled by ReportQuerry, possibly reversed; headings and grand totals both
        /// read from it.
        /// </summary>
        List<ReportItem> ReportItems;
        void ReportQuerry()
        {
            // Month in the key is the month number, the quarter number or 0 with no grouping, so
            // under quarter grouping a May invoice gets Month 2. Invoices counts distinct
            // DocumentID values, so several lines of one invoice count once.
            var data = BaseQuerry.GroupBy(d => new
            {
                RowName = GetMonthOrQuarter(d.InvoiceDate),
                d.InvoiceDate.Year,
                Month = filter.GroupBy == GroupByReport.Month ? d.InvoiceDate.Month : filter.GroupBy == GroupByReport.Quarter ? d.InvoiceDate.GetQuarter() : 0
            })
                    .Select(g => new ReportItem
                    {
                        RowName = g.Key.RowName,
                        Month = g.Key.Month,
                        Year = g.Key.Year,
                        Invoices = g.Select(s => s.DocumentID).Distinct().Count(),
                        Quantinty = g.Sum(s => s.ProductsQuantity),
                        SubTotal = g.Sum(s => s.Subtotal),
                        Tax = g.Sum(s => s.Tax),
                        Tax2 = g.Sum(s => s.Tax2),
                        Tax3 = g.Sum(s => s.Tax3),
                        Total = g.Sum(s => s.Total),
                        Details = GetDetailItems(g.Key.Year, g.Key.Month)
                    });

            // Progress is split into Months.Count() + 3 equal steps, e.g. 3 months give 6 steps of
            // about 16.7. This is set before enumeration because each GetDetailItems call also
            // steps.
            StepsQuantity = Months.Count() + 3;
            StepValue = 100f / StepsQuantity;
            PerformStep();
            // With Descending the periods are reversed before materializing; tables and headings
            // later follow this same order.
            ReportItems = Descending ? data.Reverse().ToList() : data.ToList();
        }
        /// <summary>
        /// Lines of one period; month holds the key value, a quarter number under quarter grouping,
        /// and is not checked when ungrouped.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year, int month)
        {
            PerformStep();
            // Grouping on product, date, number, customer and price merges repeated lines of one
            // product at one price on the same invoice. For example, two lines of quantity 2 and 3
            // become one row of quantity 5 with summed amounts.
            var detailData = BaseQuerry.Where(d =>
                        d.InvoiceDate.Year == year && (
                           (filter.GroupBy == GroupByReport.Month && d.InvoiceDate.Month == month) ||
                           (filter.GroupBy == GroupByReport.Quarter && d.InvoiceDate.GetQuarter() == month) ||
                           (filter.GroupBy == GroupByReport.NoGropuing)
                       ))
                .GroupBy(d => new
                {
                    d.ProductName,
                    d.InvoiceDate,
                    d.InvoiceNumber,
                    d.CustomerName,
                    d.Price
                })
                .Select(g => new DetailItem
                {
                    IssueDate = g.Key.InvoiceDate,
                    InvoiceNumber = g.Key.InvoiceNumber,
                    CustomerName = g.Key.CustomerName,
                    ProductName = g.Key.ProductName,
                    Tax = g.Sum(s => s.Tax),
                    Tax2 = g.Sum(s => s.Tax2),
                    Tax3 = g.Sum(s => s.Tax3),
                    Quantinty = g.Sum(s => s.ProductsQuantity),
                    Price = g.Key.Price,
                    SubTotal = g.Sum(s => s.Subtotal),
                    Total = g.Sum(s => s.Total),
                });

            // Row order within the period comes from the shared GetOrderedDetailItems.
            return GetOrderedDetailItems(detailData);
        }
        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();

            PerformStep();
            // Fills report.TableItems from ReportItems in the same order, which the heading loop
            // relies on.
            report.GenerateItems(ReportItems);

            int counter = 0;
            foreach (Table t in report.TableItems)
            {
                // counter takes the period name from the ReportItems entry at the same index as
                // the table.
                var titleGroup = new Paragraph(new Run(string.Format("{0}", ReportItems[counter++].RowName))
                { FontFamily = new FontFamily("Thaoma"), FontWeight = FontWeights.SemiBold, FontSize = 14 });
                fd.Blocks.Add(titleGroup);
                fd.Blocks.Add(t);

                PerformStep();
            }

            var numberTaxColumns = 0;

            // The first five columns (date, number, customer, product, quantity) get empty summary
            // cells; the label sits under Price.
            report.Columns[0].SetSummaryCell("");
            report.Columns[1].SetSummaryCell("");
            report.Columns[2].SetSummaryCell("");
            report.Columns[3].SetSummaryCell("");
            report.Columns[4].SetSummaryCell("");
            report.Columns[5].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", TextAlignment.Right);
            report.Columns[6].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[7].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));

            // Optional tax columns shift Total right: with neither optional rate on it is at 8,
            // with both at 10, matching the order LoadReport adds columns.
            if (settings.Configuration.UseTaxRate2)
            {
                report.Columns[8].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                numberTaxColumns++;
            }
            if (settings.Configuration.UseTaxRate3)
            {
                report.Columns[8 + numberTaxColumns].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                numberTaxColumns++;
            }
            report.Columns[8 + numberTaxColumns].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));

            PerformStep();
            // The grand-total row goes after all period tables.
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));

            return fd;
        }
        /// <summary>
        /// Stores the filter and rebuilds the columns; the extra cells leave the first five empty
        /// and put a right-aligned Total label under Price.
        /// </summary>
        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;
            report = new Columns.Report(draw, settings);
            var reportColumns = new ReportColumns(documentText, _repository, settings);
            report.AddColumn(reportColumns.InvoiceDate, new ReportCell { Value = "" });
            report.AddColumn(reportColumns.Number, new ReportCell { Value = "" });
            report.AddColumn(reportColumns.CustomerName, new ReportCell { Value = "" });
            report.AddColumn(reportColumns.ProductName, new ReportCell { Value = "" });
            report.AddColumn(reportColumns.Quantity, new ReportCell { Value = "" });
            report.AddColumn(reportColumns.Price, new ReportCell { Value = $"{documentText.GetString("Total")}:", TextAlignment = TextAlignment.Right });
            report.AddColumn(reportColumns.SubTotal);
            report.AddColumn(reportColumns.TaxRate);

            // Optional tax columns sit between TaxRate and Total, so CreateFlowReport offsets the
            // Total summary index by their count.
            if (settings.Configuration.UseTaxRate2)
                report.AddColumn(reportColumns.TaxRate2);

            if (settings.Configuration.UseTaxRate3)
                report.AddColumn(reportColumns.TaxRate3);

            report.AddColumn(reportColumns.Total);

            // Hands the same column list to the base class.
            columns = report.Columns;
        }
    }
}
