/*
 * Builds a purchase report as a WPF FlowDocument with one table per month or quarter, or a single
 * table when there is no grouping, and one row per purchase date inside each table. LoadReport
 * must run first because it stores the filter and builds the column layout that the grand-total
 * code indexes into. CreateReport then calls CreateFlowReport. That method runs the grouping
 * query, has the Report turn the items into tables, heads each table with its group name and ends
 * with a grand-total row. PerformStep calls in both the query and the rendering advance progress
 * by StepValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Properties;
using DrabeNia.Reports.Columns;

namespace DrabeNia.Reports
{
    using Report = Columns.Report;
    public class PurchaseDailyReport : ReportBase
    {
        /// <summary>
        /// Table drawer handed to each Report built in LoadReport.
        /// </summary>
        IDrawTable draw;
        /// <summary>
        /// Group totals from the latest query; CreateFlowReport reads them by the same index as
        /// report.TableItems, so both must keep the same order and count.
        /// </summary>
        List<ReportItem> ReportItems;
        /// <summary>
        /// Null until LoadReport runs, so CreateFlowReport cannot be called before it.
        /// </summary>
        Report report;

        public PurchaseDailyReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable) :
            base(repository, settings, documentText)
        {
            draw = drawTable;
            // Hooks rendering to CreateReport; nothing is drawn until that delegate is invoked.
            this.CreateReport += this.CreateFlowReport;
        }

        public override string ReportTitle => documentText.GetString(nameof(Resources.PurchaseDailyReport));

        public string FileDialogFileName => Resources.Daily;

        /// <summary>
        /// Groups every purchase total by year and by month number, quarter number or 0, according
        /// to filter.GroupBy, then sums the amounts per group. Invoices counts distinct purchase
        /// Ids, so a purchase spread over several total rows counts once. Balance is Total minus
        /// Payments: 500 billed and 320 paid gives 180. The Select is deferred, so GetDetailItems
        /// and its PerformStep run only when GetOrderedItems builds the list, which happens after
        /// the step size is set below.
        /// </summary>
        void ReportQuerry()
        {
            var query = PurchaseTotals.GroupBy(c => new
                {
                    RowName = GetMonthOrQuarter(c.Purchase.PurchaseDate),
                    c.Purchase.PurchaseDate.Year,
                    Month = filter.GroupBy == GroupByReport.Month ? c.Purchase.PurchaseDate.Month :
                        filter.GroupBy == GroupByReport.Quarter ? c.Purchase.PurchaseDate.GetQuarter() : 0
                })
                    .Select(g => new ReportItem
                    {
                        RowName = g.Key.RowName,
                        Month = g.Key.Month,
                        Year = g.Key.Year,
                        Invoices = g.Select(s => s.Purchase.Id).Distinct().Count(),
                        SubTotal = g.Sum(s => s.SubTotal),
                        Tax = g.Sum(s => s.Tax),
                        Tax2 = g.Sum(s => s.Tax2),
                        Tax3 = g.Sum(s => s.Tax3),
                        Total = g.Sum(s => s.Total),
                        Payments = g.Sum(s => s.Payments),
                        Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments),
                        Details = GetDetailItems(g.Key.Year, g.Key.Month),
                    });

            // Progress is split over one step per purchase month plus three; for example, 9 months
            // give 12 steps of about 8.33 percent each.
            StepsQuantity = PurchaseMonths.Count() + 3;
            StepValue = 100f / StepsQuantity;
            PerformStep();

            ReportItems = GetOrderedItems(query);
        }

        /// <summary>
        /// The month argument holds a month number, a quarter number or 0, matching the key
        /// ReportQuerry built for filter.GroupBy. Each detail row covers one distinct PurchaseDate
        /// in that year and period, and with no grouping every date in the year is included. For
        /// example, Quarter 2 of 2023 takes the dates from April to June.
        /// </summary>
        List<DetailItem> GetDetailItems(int year, int month)
        {
            PerformStep();

            var details = from c in PurchaseTotals
                          where c.Purchase.PurchaseDate.Year == year && ((filter.GroupBy == GroupByReport.Month && c.Purchase.PurchaseDate.Month == month)
                          || (filter.GroupBy == GroupByReport.Quarter && c.Purchase.PurchaseDate.GetQuarter() == month)
                          || filter.GroupBy == GroupByReport.NoGropuing)
                          group c by new
                          {
                              // The key is the full DateTime value, so two dates that differ only
                              // in time of day form separate rows.
                              c.Purchase.PurchaseDate
                          }
                            into g
                          select new DetailItem
                          {
                              IssueDate = g.Key.PurchaseDate,
                              Invoices = g.Select(s => s.Purchase.Id).Distinct().Count(),
                              SubTotal = g.Sum(s => s.SubTotal),
                              Tax = g.Sum(s => s.Tax),
                              Tax2 = g.Sum(s => s.Tax2),
                              Tax3 = g.Sum(s => s.Tax3),
                              Total = g.Sum(s => s.Total),
                              Payments = g.Sum(s => s.Payments),
                              Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments),
                          };

            return GetOrderedDetailItems(details);
        }

        /// <summary>
        /// Order matters here: the query must run before GenerateItems, and each table's heading is
        /// taken from ReportItems at that table's position.
        /// </summary>
        FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();
            PerformStep();

            report.GenerateItems(ReportItems);

            int reportIndex = 0;
            foreach (var item in report.TableItems)
            {
                var paragraph = new Paragraph(new Run($"{ReportItems[reportIndex++].RowName}")
                {
                    FontFamily = new FontFamily("Thaoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14,
                });

                fd.Blocks.Add(paragraph);
                fd.Blocks.Add(item);
                PerformStep();
            }

            // Grand totals go into summary cells by column index, following the order in
            // LoadReport: Date, Invoices, SubTotal, Tax, the optional Tax2 and Tax3, then Total,
            // Payments and Balance. additionalTaxes shifts the last columns. For example, with
            // only UseTaxRate3 on, Tax3 lands at 4 and Total, Payments and Balance at 5, 6 and 7.
            int additionalTaxes = 0;

            report.Columns[0].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", TextAlignment.Right);
            // Adding up the group counts gives the right total because each purchase has one date
            // and therefore falls into exactly one group.
            report.Columns[1].SetSummaryCell(ReportItems.Sum(s => s.Invoices).ToString());
            report.Columns[2].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[3].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));
            if (settings.Configuration.UseTaxRate2)
            {
                report.Columns[4].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                additionalTaxes++;
            }

            if (settings.Configuration.UseTaxRate3)
            {
                report.Columns[4 + additionalTaxes].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                additionalTaxes++;
            }
            report.Columns[4 + additionalTaxes].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));
            report.Columns[5 + additionalTaxes].SetSummaryCell(ReportItems.Sum(s => s.Payments).ToString(Format, settings.CultureInfo));
            report.Columns[6 + additionalTaxes].SetSummaryCell(ReportItems.Sum(s => s.Balance).ToString(Format, settings.CultureInfo));

            PerformStep();

            // The summary row is appended after all group tables, so it closes the document.
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));

            return fd;
        }

        /// <summary>
        /// Must run before CreateFlowReport because it sets the filter the queries read and builds
        /// a new report, replacing any earlier layout. Tax columns are added only when enabled in
        /// settings, which is why the grand-total indexes shift.
        /// </summary>
        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;

            report = new Report(draw, settings);
            var rc = new ReportColumns(documentText, _repository, settings);

            // The first column gets a right-aligned Total: cell alongside it; CreateFlowReport
            // later puts the grand-total label into this same column.
            report.AddColumn(rc.Date, new ReportCell { Value = $"{documentText.GetString("Total")}:", TextAlignment = TextAlignment.Right });
            report.AddColumn(rc.Invoices);
            report.AddColumn(rc.SubTotal);
            report.AddColumn(rc.TaxRate);
            if (settings.Configuration.UseTaxRate2) { report.AddColumn(rc.TaxRate2); }
            if (settings.Configuration.UseTaxRate3) { report.AddColumn(rc.TaxRate3); }
            report.AddColumn(rc.Total);
            report.AddColumn(rc.Payments);
            report.AddColumn(rc.Balance);
            // Exposes the built columns through the base class's Columns.
            Columns = report.Columns;
        }
    }
}
