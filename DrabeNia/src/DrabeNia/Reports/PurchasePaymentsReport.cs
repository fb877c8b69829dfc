/*
 * Builds a report of payments on purchase documents as a WPF FlowDocument. ReportQuerry joins the
 * payments to their purchases, suppliers and payment methods and applies the filter's date range
 * and contractor. With Month or Quarter grouping it yields one ReportItem per period of payment
 * date, each with its own payments as details. Otherwise it yields a single ReportItem that holds
 * every payment. CreateFlowReport writes a heading and a table per item, and adds a grand-total
 * row only when grouped.
 */
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Reports.Columns;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Windows.Media;

namespace DrabeNia.Reports
{
    /// <summary>
    /// Report of payments made on purchase invoices. LoadReport must run before the
    /// document is built, since it sets the filter and creates the column layout that
    /// CreateFlowReport fills.
    /// </summary>
    public class PurchasePaymentsReport : ReportBase
    {
		/// <summary>
		/// Table drawer passed to the Columns.Report created in LoadReport.
		/// </summary>
		private IDrawTable draw;
        private FlowDocument FlowReport { get; set; }
        /// <summary>
        /// Result of the latest ReportQuerry run, indexed in step with report.TableItems.
        /// </summary>
        private List<ReportItem> ReportItems;
        private Columns.Report report;


        /// <summary>
        /// Hooks CreateFlowReport to CreateReport, so the base class's build of the report produces
        /// this document.
        /// </summary>
        public PurchasePaymentsReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable) : base(repository, settings, documentText)
        {
            draw = drawTable;
            CreateReport += CreateFlowReport;
        }

        public override string ReportTitle => documentText.GetString("PurchasePaymentsReport");

        private void ReportQuerry()
        {
            // Each payment is joined to its purchase, supplier and payment method; a payment whose
            // purchase or supplier is not found is dropped by the inner joins, one with no method
            // is kept. A null date bound or null contractor disables that filter.
            var items = (from p in _repository.PurchasePaymentRepository.Collection
                         join d in _repository.PurchaseRepository.Collection on p.PurchaseId equals d.Id
                         join c in _repository.CustomerRepository.Collection on d.SupplierId equals c.Id
                         join pm in _repository.PaymentMethodRepository.Collection on d.PaymentMethodId equals pm.Id into methods
                         from m in methods.DefaultIfEmpty()
                         where d.TypeId == (int)DocumentType.Purchase
                         where filter.DateFrom == null || p.PaymentDate.CompareTo((DateTime)filter.DateFrom) >= 0
                         where filter.DateTo == null || p.PaymentDate.CompareTo((DateTime)filter.DateTo) <= 0
                         where (filter.Contractor != null && c.Id == filter.Contractor.Id) || filter.Contractor == null
                         select new DetailItem
                         {
                             CustomerName = c.Name,
                             InvoiceNumber = d.Number.ConvertToNumber(),
                             IssueDate = d.PurchaseDate,
                             PaymentDate = p.PaymentDate,
                             Note = p.Note,
                             Amount = p.Amount,
                             PaymentMethod = m?.Name
                         });

            // Only Month and Quarter grouping split the payments into periods; any other value
            // falls through to a single ungrouped item.
            if (filter.GroupBy == GroupByReport.Month || filter.GroupBy == GroupByReport.Quarter)
            {
                var querry = from p in items
                             group p by new
                             {
                                 RowName = GetMonthOrQuarter(p.PaymentDate),
                                 p.PaymentDate.Year,
                                 Month = filter.GroupBy == GroupByReport.Month
                                ? p.PaymentDate.Month
                                : filter.GroupBy == GroupByReport.Quarter
                                ? p.PaymentDate.GetQuarter()
                                : 0
                             }
						into g
						let details = items.Where(s => s.PaymentDate.Year == g.Key.Year &&
						(filter.GroupBy == GroupByReport.Month && s.PaymentDate.Month == g.Key.Month
						|| filter.GroupBy == GroupByReport.Quarter && s.PaymentDate.GetQuarter() == g.Key.Month))
						select new ReportItem
						{
							// Only RowName, Amount and Details are set; the per-item amount is the
							// sum of that period's payments.
							RowName = g.Key.RowName,
							Amount = g.Sum(s => s.Amount),
							Details = GetOrderedDetailItems(details)
						};

                ReportItems = GetOrderedItems(querry);
            }
			else
			{
				// The ungrouped item has no RowName, so its heading paragraph carries no period
				// name.
				var detailItems = GetOrderedDetailItems(items);
				var querry = new List<ReportItem> { new ReportItem { Amount = detailItems.Sum(s => s.Amount), Details = detailItems } };
				ReportItems = GetOrderedItems(querry);
			}
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
			// Reports an initial progress value of 10 before the query runs.
			Progress.Invoke(10);
			
			ReportQuerry();

            report.GenerateItems(ReportItems);

            var row = 0;
            foreach (var item in report.TableItems)
			{
				var p = new Paragraph(new Run(ReportItems[row++].RowName)
				{
					FontFamily = new FontFamily("Thaoma"),
					FontWeight = System.Windows.FontWeights.SemiBold,
					FontSize = 14,
				});

				fd.Blocks.Add(p);
				fd.Blocks.Add(item);

				PerformStep();
			}
            
            // Without grouping there is only one table, so the per-table total from the Note
            // column's cell already covers everything and no grand-total row is added.
            if (filter.GroupBy == GroupByReport.Month || filter.GroupBy == GroupByReport.Quarter)
            {
                // Columns 0–4 are left blank so that the label sits at 5 and the sum at 6,
                // matching the seven columns added in LoadReport.
                report.Columns[0].SetSummaryCell("");
                report.Columns[1].SetSummaryCell("");
                report.Columns[2].SetSummaryCell("");
                report.Columns[3].SetSummaryCell("");
                report.Columns[4].SetSummaryCell("");
                report.Columns[5].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", System.Windows.TextAlignment.Right);
				report.Columns[6].SetSummaryCell(ReportItems.Sum(s => s.Amount).ToString(Format, settings.CultureInfo));
                fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));
            }

			PerformStep();
			
			return fd;
        }

		/// <summary>
		/// Sets the filter and builds the column layout; the order here fixes the indexes used by
		/// the summary row in CreateFlowReport.
		/// </summary>
		public override void LoadReport(IReportsFilter filter)
        {
			this.filter = filter;
            report = new Columns.Report(draw, settings);

			var columns = new ReportColumns(documentText, _repository, settings);
			
			report.AddColumn(columns.CustomerName, new ReportCell());
			report.AddColumn(columns.Number, new ReportCell());
			report.AddColumn(columns.InvoiceDate, new ReportCell());
			report.AddColumn(columns.PaymentDate, new ReportCell());
			report.AddColumn(columns.PaymentMethod, new ReportCell());
			// The Note column's cell holds the right-aligned "Total:" label beside Amount, which
			// is the last column and is added without a cell.
			report.AddColumn(columns.Note, new ReportCell { Value = $"{documentText.GetString("Total")}:", TextAlignment = System.Windows.TextAlignment.Right });
			report.AddColumn(columns.Amount);

            // Exposes the layout through the columns member to code outside this class.
            this.columns = report.Columns;
		}
    }
}
