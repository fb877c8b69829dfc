/*
 * Builds the overdue-invoice report. The constructor hooks CreateFlowReport onto the base
 * CreateReport event, LoadReport stores the filter and defines the table columns, and
 * CreateFlowReport runs ReportQuerry to compute an outstanding balance per overdue invoice before
 * appending the generated tables to the flow document. LoadReport must run before
 * CreateFlowReport, because it creates the report and sets the filter that the later steps read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Reports.Columns;

namespace DrabeNia.Reports
{
    public class OverdueReport: ReportBase
    {
        private FlowDocument FlowReport { get; set; }
        public override bool DisplayThresholds { get; } = true;
        private readonly IDrawTable draw;
        private List<ReportItem> ReportItems;

        /// <summary>
        /// Created in LoadReport, so it is null until LoadReport has run.
        /// </summary>
        private Report report;

        public OverdueReport(IRepository repository, ISettings settings,
            ITextOnDocument documentText, IDrawTable drawTable) : base(repository, settings, documentText)
        {
            draw = drawTable;
            CreateReport += CreateFlowReport;
        }

        public override string ReportTitle => documentText.GetString("OverdueReport");

        private void ReportQuerry()
        {
            // Left-joins payments and return sales (sales whose ParentId is the invoice) to each
            // overdue document. With a threshold selected, only documents at least that many days
            // past due are kept; without one, every overdue document passes.
            var details = (from d in BaseDocuments
                    join c in _repository.CustomerRepository.Collection on d.CustomerId equals c.Id
                    join p in _repository.SalePaymentRepository.Collection on d.Id equals p.SaleId
                    into payments    
                    from p in payments.DefaultIfEmpty()
                    join r in _repository.SaleRepository.Collection on d.Id equals r.ParentId
                    into returnInvoice
                    from r in returnInvoice.DefaultIfEmpty()
                    where d.IsOverdue && ((filter.SelectedThreshold != null && (DateTime.Today - d.DueDate).TotalDays >= filter.SelectedThreshold.Name) || filter.SelectedThreshold == null)
                    select new { d.Id, c.Name, InvoiceNumber = d.Number.ConvertToNumber(), InvoiceDate = d.SaleDate, d.DueDate,
                        OvedueDays = (DateTime.Today - d.DueDate).TotalDays,
                        Payments = p!= null ? 1 : 0,
                        Return = r!= null ? 1 : 0,
                        d.TotalDue,
                        p, r
                    } into dd
                group dd by new {    
                    // For one invoice, the Payments and Return flags are the same on every row,
                    // because DefaultIfEmpty yields null only when there are no matches at all, so
                    // each invoice forms a single group.
                    InvoiceId = dd.Id,
                    CustomerName = dd.Name,
                    dd.InvoiceNumber,
                    InvoiceDate = dd.InvoiceDate,
                    dd.DueDate,
                    dd.OvedueDays,
                    dd.Payments,
                    dd.Return,
                    dd.TotalDue
                } into g
                select new DetailItem
                {
                    // The joins yield one row per payment and return pair, so Distinct collapses
                    // the repeats before summing. For example, a total of 100 with payments of 30
                    // and 20 and one return whose TotalDue is 10 gives 2 rows and a balance of 100
                    // - 50 + 10 = 60.
                    Invoices = g.Key.InvoiceId,
                    CustomerName = g.Key.CustomerName,
                    InvoiceNumber = g.Key.InvoiceNumber,
                    IssueDate = g.Key.InvoiceDate,
                    DueDate = g.Key.DueDate,
                    OverdueDays = g.Key.OvedueDays.ToString(),
                    Total = g.Key.TotalDue,
                    Balance = g.Key.Payments == 1 ? (g.Key.Return == 1 ? g.Key.TotalDue - g.Select(s => s.p).Distinct().Sum(s => s.Amount) + g.Select(s => s.r).Distinct().Sum(s => s.TotalDue) : g.Key.TotalDue - g.Select(s => s.p).Distinct().Sum(s => s.Amount)) : (g.Key.Return == 1 ? g.Key.TotalDue + g.Select(s => s.r).Distinct().Sum(s => s.TotalDue): g.Key.TotalDue),
                });
            // Invoices whose computed balance is exactly zero are left out of the report.
            var detailItems = GetOrderedDetailItems(details.Where(s =>s.Balance != 0).ToList());

            // Everything goes into one ReportItem, whose Balance is the sum over all the listed
            // invoices.
            ReportItems = GetOrderedItems(new List<ReportItem>
            {
                new ReportItem
                {
                    Balance = detailItems.Sum(s => s.Balance),
                    Details = detailItems,
                },
            });
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            Progress.Invoke(10);
            
            ReportQuerry();

            // Builds its tables from the columns added in LoadReport.
            report.GenerateItems(ReportItems);
            foreach (var reportTableItem in report.TableItems)
            {
                fd.Blocks.Add(reportTableItem);
                // Advances progress once for each table added, plus once more after the loop.
                PerformStep();
            }
            PerformStep();

            return fd;
        }

        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;

            report = new Report(draw, settings);
            
            var columns = new ReportColumns(documentText, _repository, settings);

            // The second argument is the extra cell for each column; only Total gets visible text,
            // the localized "Total:" label right-aligned, and Balance gets none.
            report.AddColumn(columns.CustomerName, new ReportCell { Value = ""});
            report.AddColumn(columns.Number, new ReportCell());
            report.AddColumn(columns.InvoiceDate, new ReportCell());
            report.AddColumn(columns.DueDate, new ReportCell());
            report.AddColumn(columns.OverdueDays, new ReportCell());
            report.AddColumn(columns.Total, new ReportCell
            {
                Value = $"{documentText.GetString("Total")}:",
                TextAlignment = TextAlignment.Right
            });
            report.AddColumn(columns.Balance);

            // Exposes the configured columns to the base class.
            this.columns = report.Columns;
        }
    }
}
