/*
 * Builds a WPF flow document listing customer payments on sales, optionally grouped by month or
 * quarter. LoadReport must run first, because it stores the filter and builds the six-column
 * layout that the query and rendering use. Rendering goes through CreateFlowReport, wired to
 * CreateReport in the constructor. It calls ReportQuerry to turn payments into ReportItems, has
 * the column report generate one table per item, and adds each table under a heading with its row
 * name. Grouped reports end with a grand-total row; ungrouped ones do not.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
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
    public class PaymentsReport : ReportBase
    {
        private FlowDocument FlowReport { get; set; }
        private IDrawTable draw;
        private List<ReportItem> ReportItems;
        private Columns.Report report;
        public PaymentsReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable)
          : base(repository, settings, documentText)
        {
            this.draw = drawTable;
            // Subscribing here hands CreateFlowReport to the base class's CreateReport delegate;
            // the method appends blocks to the document it receives and returns that same
            // document.
            this.CreateReport += new Func<FlowDocument, FlowDocument>(this.CreateFlowReport);
        }
        public override string ReportTitle
        {
            get
            {
                return this.documentText.GetString("PaymentsReport");
            }
        }
        private void ReportQuerry()
        {
            // The inner joins drop payments whose sale or customer is missing. The group join with
            // DefaultIfEmpty keeps sales without a matching payment method and gives them an empty
            // method name. Both date bounds are optional and inclusive, and the contractor filter
            // matches by customer name, not by id.
            IEnumerable<DetailItem> items = from p in this._repository.SalePaymentRepository.Collection
                                            join d in this._repository.SaleRepository.Collection on p.SaleId equals d.Id
                                            join c in this._repository.CustomerRepository.Collection on d.CustomerId equals c.Id
                                            join pm in this._repository.PaymentMethodRepository.Collection on d.PaymentMethodId equals (int?)pm.Id into methods
                                            from m in methods.DefaultIfEmpty()
                                            where
                                            (!filter.DateFrom.HasValue || p.PaymentDate.CompareTo(filter.DateFrom.Value) >= 0) &&
                                            (!filter.DateTo.HasValue || p.PaymentDate.CompareTo(filter.DateTo.Value) <= 0) &&
                                            (filter.Contractor != null ? c.Name == filter.Contractor.Name : true)
                                            select new DetailItem()
                                            {
                                                CustomerName = c.Name,
                                                InvoiceNumber = d.Number.ConvertToNumber(),
                                                PaymentDate = p.PaymentDate,
                                                Note = p.Note,
                                                Amount = p.Amount,
                                                PaymentMethod = m != null ? m.Name : string.Empty
                                            };
            // For month grouping the key pairs the year with the month number; for quarter
            // grouping it pairs the year with the GetQuarter value. Payments from the same month
            // of different years therefore stay in separate groups. Each group's details come from
            // filtering the full item sequence again by the same year and period.
            if (filter.GroupBy == GroupByReport.Month || filter.GroupBy == GroupByReport.Quarter)
            {
                var groupedItems = from p in items
                        group p by new
                        {
                            RowName = this.GetMonthOrQuarter(p.PaymentDate),
                            p.PaymentDate.Year,
                            Month = filter.GroupBy == GroupByReport.Month ? p.PaymentDate.Month : filter.GroupBy == GroupByReport.Quarter ? p.PaymentDate.GetQuarter() : 0
                        } into g
                        select new ReportItem()
                        {
                            RowName = g.Key.RowName,
                            Amount = g.Sum(s => s.Amount),
                            Details = GetOrderedDetailItems(items.Where(s => s.PaymentDate.Year == g.Key.Year &&
                                                              ((filter.GroupBy == GroupByReport.Month && s.PaymentDate.Month == g.Key.Month) ||
                                                              (filter.GroupBy == GroupByReport.Quarter && s.PaymentDate.GetQuarter() == g.Key.Month))))
                        };
                this.ReportItems = this.GetOrderedItems(groupedItems);
                return;
            }
            // Without month or quarter grouping, every matching payment goes into a single
            // ReportItem whose amount is the sum of all payments and whose row name is left unset.
            var list = this.GetOrderedDetailItems(items);
            this.ReportItems = GetOrderedItems(new List<ReportItem>() { new ReportItem() { Amount = list.Sum(s => s.Amount), Details = list } });
        }
        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            base.Progress(10);
            this.ReportQuerry();
            // Tables are read back in ReportItems order, so heading num must belong to table num.
            // This depends on GenerateItems producing one table per item, in order.
            this.report.GenerateItems(this.ReportItems);
            int num = 0;
            using (IEnumerator<System.Windows.Documents.Table> enumerator = this.report.TableItems.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    System.Windows.Documents.Table current = enumerator.Current;
                    Paragraph value = new Paragraph(new Run(this.ReportItems[num++].RowName)
                    {
                        FontFamily = new System.Windows.Media.FontFamily("Thaoma"),
                        FontWeight = FontWeights.SemiBold,
                        FontSize = 14.0
                    });
                    fd.Blocks.Add(value);
                    fd.Blocks.Add(current);
                    // One progress step per table after the initial Progress(10), plus a final
                    // step below.
                    this.PerformStep();
                }
            }
            // The first four columns get empty summary cells. The Note column carries the
            // grand-total label, right-aligned, and the Amount column carries the sum of all group
            // amounts, formatted with the report format and culture.
            if (this.filter.GroupBy == GroupByReport.Month || this.filter.GroupBy == GroupByReport.Quarter)
            {
                this.report.Columns[0].SetSummaryCell("");
                this.report.Columns[1].SetSummaryCell("");
                this.report.Columns[2].SetSummaryCell("");
                this.report.Columns[3].SetSummaryCell("");
                this.report.Columns[4].SetSummaryCell(string.Format("{0}:", this.documentText.GetString("GrandTotal")), TextAlignment.Right);
                this.report.Columns[5].SetSummaryCell(this.ReportItems.Sum<ReportItem>(s => s.Amount).ToString(this.Format, this.settings.CultureInfo));
                fd.Blocks.Add(this.report.GenerateSummaryRow(this.ReportItems));
            }
            this.PerformStep();
            return fd;
        }
        /// <summary>
        /// Rebuilds the report on each call as a fresh Columns.Report with six columns in this
        /// order: name, number, payment date, method, note, amount. The summary cell indexes 0 to 5
        /// in CreateFlowReport depend on this order. The Note column's summary cell starts with the
        /// Total label, right-aligned.
        /// </summary>
        public override void LoadReport(Abstract.IReportsFilter filter)
        {
            this.filter = filter;
            this.report = new Columns.Report(this.draw, this.settings);
            ReportColumns reportColumns = new ReportColumns(this.documentText, this._repository, this.settings);
            this.report.AddColumn(reportColumns.CustomerName, new ReportCell());
            this.report.AddColumn(reportColumns.Number, new ReportCell());
            this.report.AddColumn(reportColumns.PaymentDate, new ReportCell());
            this.report.AddColumn(reportColumns.PaymentMethod, new ReportCell());
            this.report.AddColumn(reportColumns.Note, new ReportCell
            {
                Value = string.Format("{0}:", this.documentText.GetString("Total")),
                TextAlignment = TextAlignment.Right
            });
            this.report.AddColumn(reportColumns.Amount);
            this.columns = this.report.Columns;
        }
    }
}
