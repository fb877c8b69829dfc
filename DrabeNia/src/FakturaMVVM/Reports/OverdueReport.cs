/*
 * Lists overdue invoices with customer, outstanding balance, dates, days overdue and invoice
 * total, then adds a summary row with the summed balance. The constructor builds a deferred query
 * that left-joins documents to payments, inner-joins them to contractors, keeps overdue documents,
 * and regroups the rows to one item per invoice. CreateFlowReport is attached to the base
 * CreateReport event and renders those items as one seven-column table.
 */
namespace FakturaMVVM.Reports
{
    using FakturaMVVM.Interfaces;
    using FakturaMVVM.Model;
    using FakturaMVVM.Print;
    using Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;

    public class OverdueReport : ReportBase
    {
        /// <summary>
        /// One rendered row; the dates and overdue days are already converted to strings when the
        /// item is built.
        /// </summary>
        public class OverdueItem
        {
            public string CustoemrName { get; set; }

            public decimal Balance { get; set; }

            public string InvoiceNumber { get; set; }

            public string InvoiceDate { get; set; }

            public string DueDate { get; set; }

            public string OverdueDays { get; set; }

            public decimal Total { get; set; }
        }

        /// <summary>
        /// Deferred query; enumerated once for the rows and again for the balance total.
        /// </summary>
        private IEnumerable<OverdueItem> ReportItems;

        private FlowDocument FlowReport
        {
            get;
            set;
        }

        public override PrintTemplate PrintTemplate
        {
            get { return PrintTemplate.OverdueReport; }
        }

        public override string ReportTitle
        {
            get
            {
                return this.documentText.GetString("OverdueReport");
            }
        }

        /// <summary>
        /// GroupJoin pairs each document with its payments; the Join then drops documents whose
        /// ContractorID has no matching contractor. DefaultIfEmpty yields a single null payment for
        /// an unpaid document, so it still appears. The key's Balance field is 0 when the payment
        /// is null and 1 otherwise, and every row of one document shares that value. For an unpaid
        /// document the balance is its Total. Otherwise it is Total minus the payment amounts: 1000
        /// minus 300 and 200 gives 500. OverdueDays is the TotalDays from DueDate to today, so a
        /// due date that carries a time of day gives a fractional value.
        /// </summary>
        public OverdueReport(IFilter filter) : base(filter)
        {
            var overdueItems = this.BaseDocuments.GroupJoin(
                FakturaModel.Payments.Collection,
                d => d.ID,
                p => p.DocumentID,
                (d, ps) => new
                {
                    d,
                    ps
                })
                .Join(FakturaModel.Contractors.Collection,
                    d => d.d.ContractorID,
                    c => c.ID,
                    (a, c) => new
                    {
                        a,
                        c,
                    })
                .SelectMany(
                    a => a.a.ps.DefaultIfEmpty(),
                    (a, p) => new
                    {
                        a,
                        p,
                    })
                .Where(a => a.a.a.d.IsOverdue)
                .GroupBy(
                    a => new
                    {
                        CustomerName = a.a.c.Name,
                        InvoiceNumber = a.a.a.d.NumberFormatted,
                        InvoiceDate = a.a.a.d.IssueDate.ToString("d"),
                        DueDate = a.a.a.d.DueDate.ToString("d"),
                        OvedueDays = (DateTime.Today - a.a.a.d.DueDate).TotalDays,
                        Balance = (a.p == null) ? 0 : 1,
                        Total = a.a.a.d.Total
                    },
                    a => a.p)
                .Select(g => new OverdueItem
                {
                    CustoemrName = g.Key.CustomerName,
                    Balance = (g.Key.Balance == 0) ? g.Key.Total : g.Key.Total - g.Sum(s => s.Amount),
                    InvoiceNumber = g.Key.InvoiceNumber,
                    InvoiceDate = g.Key.InvoiceDate,
                    DueDate = g.Key.DueDate,
                    OverdueDays = g.Key.OvedueDays.ToString(),
                    Total = g.Key.Total
                });

            this.ReportItems = overdueItems;

            this.CreateReport += this.CreateFlowReport;
        }

        /// <summary>
        /// Writes a header row, one row per overdue item, and a summary row into one table, then
        /// appends it to the document.
        /// </summary>
        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            this.Progress(10);
            var docTable = new Table
            {
                TextAlignment = TextAlignment.Center,
                CellSpacing = 0
            };

            var round = new DrawTable(docTable);
            round.AddColumn(this.documentText.GetString("Customer"), 14, TextAlignment.Left);
            round.AddColumn(this.documentText.GetString("Balance"), 6, TextAlignment.Right);
            round.AddColumn(this.documentText.GetString("InvoiceNumber"), 6, TextAlignment.Center);
            round.AddColumn(this.documentText.GetString("InvoiceDate"), 6, TextAlignment.Center);
            round.AddColumn(this.documentText.GetString("DueDate"), 6, TextAlignment.Center);
            round.AddColumn(this.documentText.GetString("OverdueDays"), 6, TextAlignment.Center);
            round.AddColumn(this.documentText.GetString("InvoiceTotal"), 6, TextAlignment.Right);

            round.AddNewRow();

            // Item styling applies from here on; the summary row switches to SummaryBorder and
            // semibold.
            round.BorderThickness = ItemBorder;
            round.FontWeight = FontWeights.Normal;
            this.Progress(20);
            // Each row adds seven cells, matching the seven columns declared above.
            foreach (var hri in this.ReportItems)
            {
                round.AddRowCell(hri.CustoemrName, TextAlignment.Left);
                round.AddRowCell(hri.Balance.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                round.AddRowCell(hri.InvoiceNumber, TextAlignment.Center);
                round.AddRowCell(hri.InvoiceDate, TextAlignment.Center);
                round.AddRowCell(hri.DueDate, TextAlignment.Center);
                round.AddRowCell(hri.OverdueDays, TextAlignment.Center);
                round.AddRowCell(hri.Total.ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
                round.AddNewRow();
            }

            this.Progress(50);
            round.BorderThickness = SummaryBorder;
            round.FontWeight = FontWeights.SemiBold;
            round.AddRowCell(string.Format("{0}:", this.documentText.GetString("Total")), TextAlignment.Right);
            // Only Balance is totalled; the five empty cells that follow complete the seven-cell
            // row, leaving the invoice total column blank.
            round.AddRowCell(this.ReportItems.Sum(s => s.Balance).ToString(this.format, Configuration.GetCultureInfo), TextAlignment.Right);
            this.Progress(80);
            round.AddRowCell(string.Empty, TextAlignment.Center);
            round.AddRowCell(string.Empty, TextAlignment.Center);
            round.AddRowCell(string.Empty, TextAlignment.Center);
            round.AddRowCell(string.Empty, TextAlignment.Center);
            round.AddRowCell(string.Empty, TextAlignment.Center);

            round.AddNewRow();
            
            this.Progress(90);
            fd.Blocks.Add(docTable);
            this.Progress(100);

            return fd;
        }
    }
}
