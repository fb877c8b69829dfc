/*
 * Builds a payments report for sales invoices, credit invoices and return invoices, and renders it
 * into a FlowDocument. LoadReport must run first: it stores the filter and builds the seven-column
 * Report, both of which CreateFlowReport reads. CreateFlowReport is attached to the CreateReport
 * event. It runs ReportQuerry, which joins payments with their sale, customer and payment method,
 * filters them and groups them into ReportItems. It then writes a heading and a table for each
 * item, and a grand-total row when the report is grouped by month or quarter.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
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
    /// <summary>
    /// Shared state is the filter, the report columns and the ReportItems list, which are filled in
    /// call order.
    /// </summary>
    public class SalesPaymentsReport : ReportBase
    {
        private IDrawTable draw;
        private List<ReportItem> ReportItems;
        private Columns.Report report;

        private FlowDocument FlowReport { get; set; }

        public SalesPaymentsReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable)
            : base(repository, settings, documentText)
        {
            draw = drawTable;
            CreateReport += CreateFlowReport;
        }

        public override string ReportTitle => documentText.GetString("PaymentsReport");

        private void ReportQuerry()
        {
            // The GroupJoin with FirstOrDefault acts as a left join. A sale with no
            // PaymentMethodId, or no matching method, keeps its payment with PaymentMethod set to
            // null. The (int?) cast makes the key type match the nullable PaymentMethodId. The
            // date bounds are inclusive at both ends. The contractor is matched by name, not by
            // id.
            var items = _repository.SalePaymentRepository.Collection.Join(
                    _repository.SaleRepository.Collection,
                    p => p.SaleId,
                    d => d.Id,
                    (p, d) => new { p, d })
                .Join(_repository.CustomerRepository.Collection,
                    c => c.d.CustomerId,
                    c => c.Id,
                    (d, c) => new { d, c })
                .GroupJoin(_repository.PaymentMethodRepository.Collection,
                    c => c.d.d.PaymentMethodId,
                    m => (int?)m.Id,
                    (c, m) => new { c, m = m.FirstOrDefault() })
                .Where(c => ((c.c.d.d.Type == DocumentType.Invoice ||
                        c.c.d.d.Type == DocumentType.CreditInvoice ||
                        c.c.d.d.Type == DocumentType.ReturnInvoice) &&
                           (filter.DateFrom == null || c.c.d.p.PaymentDate.CompareTo(filter.DateFrom.Value) >= 0) &&
                           (filter.DateTo == null || c.c.d.p.PaymentDate.CompareTo(filter.DateTo.Value) <= 0) &&
                           ((filter.Contractor != null && c.c.c.Name == filter.Contractor.Name) || filter.Contractor == null)))
                .Select(c =>
                    new DetailItem()
                    {
                        CustomerName = c.c.c.Name,
                        InvoiceNumber = c.c.d.d.Number.ConvertToNumber(),
                        IssueDate = c.c.d.d.SaleDate,
                        PaymentDate = c.c.d.p.PaymentDate,
                        Note = c.c.d.p.Note,
                        Amount = c.c.d.p.Amount,
                        PaymentMethod = c.m?.Name
                    });

            // This local shadows the field. The field is only assigned through GetOrderedItems.
            IEnumerable<ReportItem> ReportItems;

            if (filter.GroupBy == GroupByReport.Month || filter.GroupBy == GroupByReport.Quarter)
            {
                // The key's Month holds the month number for Month grouping, or the GetQuarter
                // value for Quarter grouping. Payments in different years therefore stay in
                // separate groups.
                ReportItems = items.GroupBy(p => new { RowName = GetMonthOrQuarter(p.PaymentDate), Year = p.PaymentDate.Year, Month = filter.GroupBy == GroupByReport.Month ? p.PaymentDate.Month : filter.GroupBy == GroupByReport.Quarter ? p.PaymentDate.GetQuarter() : 0 })
                    .Select(g => new ReportItem
                    {
                        RowName = g.Key.RowName,
                        Amount = g.Sum(s => s.Amount),
                        Details = GetOrderedDetailItems(
                            items.Where(s => s.PaymentDate.Year == g.Key.Year && ((filter.GroupBy == GroupByReport.Month && s.PaymentDate.Month == g.Key.Month) || (filter.GroupBy == GroupByReport.Quarter && s.PaymentDate.GetQuarter() == g.Key.Month))))
                    });

                this.ReportItems = GetOrderedItems(ReportItems);
            }
            else
            {
                var detailItems = GetOrderedDetailItems(items);
                // When not grouped by month or quarter, every payment goes into one item with no
                // RowName. Its Amount is the sum of all payment amounts.
                ReportItems = new List<ReportItem>()
                {
                    new ReportItem
                    {
                        Amount = detailItems.Sum(s => s.Amount),
                        Details = detailItems
                    }
                };

                this.ReportItems = GetOrderedItems(ReportItems);
            }

        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            Progress(10);
            ReportQuerry();
            report.GenerateItems(ReportItems);
            int idx = 0;
            // Headings are paired with tables by position. This relies on GenerateItems producing
            // one table per ReportItem, in the same order.
            foreach (Table t in report.TableItems)
            {
                var paragraph = new Paragraph(new Run(ReportItems[idx++].RowName) { FontFamily = new FontFamily("Tahoma"), FontWeight = FontWeights.SemiBold, FontSize = 14 });
                fd.Blocks.Add(paragraph);

                fd.Blocks.Add(t);
                PerformStep();
            }

            // Indexes 0 to 6 follow the column order added in LoadReport. Index 5 (Note) carries
            // the label and index 6 (Amount) carries the sum of the group amounts.
            if (filter.GroupBy == GroupByReport.Month || filter.GroupBy == GroupByReport.Quarter)
            {
                report.Columns[0].SetSummaryCell("");
                report.Columns[1].SetSummaryCell("");
                report.Columns[2].SetSummaryCell("");
                report.Columns[3].SetSummaryCell("");
                report.Columns[4].SetSummaryCell("");
                report.Columns[5].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", TextAlignment.Right);
                report.Columns[6].SetSummaryCell(ReportItems.Sum(s => s.Amount).ToString(Format, settings.CultureInfo));

                fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));
            }
            // Each table adds one progress step, and this line adds a final step after the
            // summary.
            PerformStep();

            return fd;
        }

        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;
            report = new Columns.Report(draw, settings);
            var columnsHandler = new ReportColumns(documentText, _repository, settings);
            report.AddColumn(columnsHandler.CustomerName, new ReportCell());
            report.AddColumn(columnsHandler.Number, new ReportCell());
            report.AddColumn(columnsHandler.InvoiceDate, new ReportCell());
            report.AddColumn(columnsHandler.PaymentDate, new ReportCell());
            report.AddColumn(columnsHandler.PaymentMethod, new ReportCell());
            // The Note column gets a preset cell holding the localized Total label, right aligned.
            // The Amount column is added without a cell.
            report.AddColumn(columnsHandler.Note, new ReportCell(){Value = $"{documentText.GetString("Total")}:", TextAlignment = TextAlignment.Right});
            report.AddColumn(columnsHandler.Amount);
            // Exposes the same column list to the base class.
            columns = report.Columns;
        }
    }
}
