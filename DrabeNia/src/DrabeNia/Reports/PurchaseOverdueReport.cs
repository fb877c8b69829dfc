/*
 * Builds the report of overdue purchases. LoadReport stores the filter and sets up a Report with
 * seven columns. The constructor subscribes CreateFlowReport to the base CreateReport event. When
 * that handler runs, it queries the unpaid purchases that are past their due date, works out each
 * one's remaining balance and adds the generated tables to the flow document. LoadReport must be
 * called before the handler, because the handler uses the report and filter that LoadReport
 * assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using DrabeNia.Reports.Columns;
using DrabeNia.Data;
using DrabeNia.Print;
using DrabeNia.Abstract;
using DrabeNia.Modules.Settings.DocumentText;
using Report = DrabeNia.Reports.Columns.Report;

namespace DrabeNia.Reports
{
    public class PurchaseOverdueReport : ReportBase
    {
        private FlowDocument FlowReport { get; set; }

        private IDrawTable draw;

        private List<ReportItem> ReportItems;

        private Report report;

        public PurchaseOverdueReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable) 
               : base (repository, settings, documentText)
        {
            draw = drawTable;
            // The base class raises CreateReport, so it decides when the document content gets
            // built.
            this.CreateReport += CreateFlowReport;
        }

        public override string ReportTitle => documentText.GetString("PurchaseOverdueReport");

        public override bool DisplayThresholds => true;

        private void ReportQuerry()
        {
            // The left joins to payments and returns give one row per payment and return pair, so
            // a purchase with two payments and one return yields two rows. Only unpaid purchases
            // due before today are kept. When a threshold is selected, a purchase must also be at
            // least threshold Name days overdue.
            var detail = from d in BasePurchases
                         join c in _repository.CustomerRepository.Collection on d.SupplierId equals c.Id
                         join p in _repository.PurchasePaymentRepository.Collection on d.Id equals p.PurchaseId into payments
                         from p in payments.DefaultIfEmpty()
                         join r in _repository.SaleRepository.Collection on (int?)d.Id equals r.ParentId into returnInvoice
                         from r in returnInvoice.DefaultIfEmpty()
                         where (!d.Paid && d.DueDate < DateTime.Today
                                && (filter.SelectedThreshold != null && (DateTime.Today - d.DueDate).TotalDays >= filter.SelectedThreshold.Name
                                    || filter.SelectedThreshold == null))
                         group new { p, r } by new
                         {
                             InvoiceId = d.Id,
                             CustomerName = c.Name,
                             InvoiceNumber = d.Number,
                             InvoiceDate = d.PurchaseDate,
                             d.DueDate,
                             OvedueDays = (DateTime.Today - d.DueDate).TotalDays,
                             Payments = p != null ? 1 : 0,
                             Return = r != null ? 1 : 0,
                             d.TotalDue
                         } into g
                         select new DetailItem
                         {
                             Invoices = g.Key.InvoiceId,
                             CustomerName = g.Key.CustomerName,
                             InvoiceNumber = g.Key.InvoiceNumber,
                             IssueDate = g.Key.InvoiceDate,
                             DueDate = g.Key.DueDate,
                             OverdueDays = g.Key.OvedueDays.ToString(),
                             Total = g.Key.TotalDue,
                             Balance = g.Key.Payments == 1 ?
                                       g.Key.Return == 1 ? g.Key.TotalDue -
                                                           g.Select(s => s.p).Distinct().Sum(s => s.Amount) +
                                                           g.Select(s => s.r).Distinct().Sum(s => s.TotalDue) :
                                                           g.Key.TotalDue - g.Select(s => s.p).Distinct().Sum(s => s.Amount) :
                                       g.Key.Return == 1 ? g.Key.TotalDue + g.Select(s => s.r).Distinct().Sum(s => s.TotalDue) : g.Key.TotalDue
                         };

            // Purchases whose computed balance is exactly zero are left out.
            var detailItems = GetOrderedDetailItems(detail.Where(s => s.Balance != 0));

            // All details go into a single ReportItem whose Balance is the sum of the detail
            // balances.
            ReportItems = GetOrderedItems(new List<ReportItem>
            {
                new ReportItem
                {
                    Balance = detailItems.Sum(s => s.Balance),
                    Details = detailItems
                }
            });
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            // Reports initial progress before the query runs; each added table then advances it
            // one step.
            Progress.Invoke(10);

            ReportQuerry();

            // This uses the report created in LoadReport, so the handler fails if LoadReport has
            // not run first.
            report.GenerateItems(ReportItems);

            foreach (var table in report.TableItems)
            {
                fd.Blocks.Add(table);

                PerformStep();
            }

            PerformStep();

            return fd;
        }

        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;

            report = new Report(draw, settings);

            var cols = new ReportColumns(documentText, _repository, settings);

            // Customer gets a cell with an empty value. Total gets a cell with the localized Total
            // label, aligned right. Balance is added without a cell.
            report.AddColumn(cols.CustomerName, new ReportCell { Value = string.Empty });
            report.AddColumn(cols.Number, new ReportCell());
            report.AddColumn(cols.InvoiceDate, new ReportCell());
            report.AddColumn(cols.DueDate, new ReportCell());
            report.AddColumn(cols.OverdueDays, new ReportCell());
            report.AddColumn(cols.Total, new ReportCell { Value = $"{documentText.GetString("Total")}:", TextAlignment = TextAlignment.Right });
            report.AddColumn(cols.Balance);

            // Hands the configured columns to the base class.
            base.columns = report.Columns;
        }
    }
}
