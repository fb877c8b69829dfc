/*
 * Builds a daily sales totals report as a WPF FlowDocument. LoadReport stores the filter and lays
 * out the columns, adding the second and third tax columns only when the configuration enables
 * them. The constructor attaches CreateFlowReport to CreateReport. CreateFlowReport then runs
 * ReportQuerry over BaseTotals, which produces one ReportItem per month, quarter or year, each
 * holding per-issue-date details. It writes a heading and a table for each item, then adds a
 * grand-total row whose cell positions follow the same optional tax columns. LoadReport has to run
 * first, because it sets both filter and report.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentText;
using System;
using System.Linq;
using DrabeNia.Print;
using DrabeNia.Properties;
using DrabeNia.Reports.Columns;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Windows.Media;

namespace DrabeNia.Reports
{
    public class DailyReport : ReportBase
    {
		/// <summary>
		/// Table drawer handed to each Columns.Report that LoadReport creates.
		/// </summary>
		private IDrawTable draw;
        /// <summary>
        /// Grouped rows from the last ReportQuerry run, kept in the order that report.TableItems
        /// uses.
        /// </summary>
        private List<ReportItem> ReportItems;
        /// <summary>
        /// Column layout and table builder, rebuilt by each LoadReport call.
        /// </summary>
        private Columns.Report report;

        public DailyReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable) : base(repository, settings, documentText)
        {
			draw = drawTable;
			CreateReport += CreateFlowReport;
        }

		public override bool DisplayAccountingMethod => true;

		public override string ReportTitle => documentText.GetString("DailyReport");

        public string FileDialogFileName => Resources.Daily;

        /// <summary>
        /// For GroupBy values other than Month or Quarter, the Month key is 0, so rows are split
        /// only by RowName and year.
        /// </summary>
        private void ReportQuerry()
        {
			var querry = from c in BaseTotals
						 group c by new
						 {
							 RowName = GetMonthOrQuarter(c.IssueDate),
							 c.IssueDate.Year,
							 Month = filter.GroupBy == GroupByReport.Month
							? c.IssueDate.Month
							: filter.GroupBy == GroupByReport.Quarter
							? c.IssueDate.GetQuarter()
							: 0 
						 }
						 into g
						 select new ReportItem
						 {
							 RowName = g.Key.RowName,
							 Month = g.Key.Month,
							 Year = g.Key.Year,
							 Invoices = g.Sum(s => s.Count),
							 SubTotal = g.Sum(s => s.SubTotal),
							 Tax = g.Sum(s => s.Tax),
							 Tax2 = g.Sum(s => s.Tax2),
							 Tax3 = g.Sum(s => s.Tax3),
							 Total = g.Sum(s => s.Total),
							 Payments = g.Sum(s => s.Payments),
							 Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments),
							 Details = GetDetailItems(g.Key.Year, g.Key.Month)
						 };

			// Sets the progress scale as one step per entry in Months plus three extra steps; with
			// 12 months that is 15 steps of 100/15 ≈ 6.67 each.
			StepsQuantity = Months.Count() + 3;
			StepValue = 100f / StepsQuantity;

			PerformStep();
            
            ReportItems = GetOrderedItems(querry);
		}
		
		/// <summary>
		/// Here month is a month number or a quarter number, depending on GroupBy; under NoGropuing
		/// every row of the year matches, so month is ignored.
		/// </summary>
		private List<DetailItem> GetDetailItems(int year, int month)
		{
			PerformStep();
			
			var items = from c in BaseTotals
					where c.IssueDate.Year == year &&
					      (filter.GroupBy == GroupByReport.Month && c.IssueDate.Month == month ||
					       filter.GroupBy == GroupByReport.Quarter && c.IssueDate.GetQuarter() == month ||
					       filter.GroupBy == GroupByReport.NoGropuing)
					group c by new
					{
						// Gives one DetailItem per distinct issue date, summing all rows that
						// share that date.
						c.IssueDate
					}
					into g
					select new DetailItem
					{
						IssueDate = g.Key.IssueDate,
						Invoices = g.Sum(s => s.Count),
						SubTotal = g.Sum(s => s.SubTotal),
						Tax = g.Sum(s => s.Tax),
						Tax2 = g.Sum(s => s.Tax2),
						Tax3 = g.Sum(s => s.Tax3),
						Total = g.Sum(s => s.Total),
						Payments = g.Sum(s => s.Payments),
						Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments)
					};
			
            return GetOrderedDetailItems(items);
		}

        /// <summary>
        /// Pairs each table in report.TableItems with ReportItems by position, so both lists must
        /// keep the same order and count.
        /// </summary>
        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
			ReportQuerry();

			PerformStep();
			
			report.GenerateItems(ReportItems);

			var row = 0;
			foreach (var item in report.TableItems)
			{
				var p = new Paragraph(
					new Run($"{ReportItems[row++].RowName}")
					{
						FontFamily = new FontFamily("Thaoma"),
						FontWeight = System.Windows.FontWeights.SemiBold,
						FontSize = 14
					});
				fd.Blocks.Add(p);
				fd.Blocks.Add(item);

				PerformStep();
			}

			// The number of enabled optional tax columns shifts the Total, Payments and Balance
			// positions to the right.
			var tax3Offset = 0;
			// Summary indexes follow the column order set in LoadReport: label, invoices,
			// subtotal, tax.
			report.Columns[0].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", System.Windows.TextAlignment.Right);
			report.Columns[1].SetSummaryCell(ReportItems.Sum(s => s.Invoices).ToString());
			report.Columns[2].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
			report.Columns[3].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));

			if (settings.Configuration.UseTaxRate2)
			{
                report.Columns[4].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                tax3Offset++;
            }

			if (settings.Configuration.UseTaxRate3)
			{
                report.Columns[4 + tax3Offset].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                tax3Offset++;
            }

			// With both optional tax rates enabled, tax3Offset is 2, so Total lands at index 6,
			// Payments at 7 and Balance at 8.
			report.Columns[4 + tax3Offset].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));
			report.Columns[5 + tax3Offset].SetSummaryCell(ReportItems.Sum(s => s.Payments).ToString(Format, settings.CultureInfo));
			report.Columns[6 + tax3Offset].SetSummaryCell(ReportItems.Sum(s => s.Balance).ToString(Format, settings.CultureInfo));
			PerformStep();

			fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));
			return fd;
        }

        /// <summary>
        /// Columns must be added in the order that CreateFlowReport's summary indexes assume;
        /// reordering them here means changing those indexes too.
        /// </summary>
        public override void LoadReport(IReportsFilter filter)
        {
			this.filter = filter;
            report = new Columns.Report(draw, settings);

			var columns = new ReportColumns(documentText, _repository, settings);
			
			// The Date column's cell carries the right-aligned "Total:" label.
			report.AddColumn(columns.Date, new ReportCell { Value = $"{documentText.GetString("Total")}:", TextAlignment = System.Windows.TextAlignment.Right });
			report.AddColumn(columns.Invoices);
			report.AddColumn(columns.SubTotal);
			report.AddColumn(columns.TaxRate);
			if (settings.Configuration.UseTaxRate2)
				report.AddColumn(columns.TaxRate2);
			if (settings.Configuration.UseTaxRate3)
				report.AddColumn(columns.TaxRate3);
			report.AddColumn(columns.Total);
			report.AddColumn(columns.Payments);
			report.AddColumn(columns.Balance);

            this.Columns = report.Columns;
		}
    }
}
