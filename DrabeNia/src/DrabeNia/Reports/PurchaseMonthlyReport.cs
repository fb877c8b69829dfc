/*
 * Builds a purchase report as a WPF FlowDocument with one table per year, or per year and quarter,
 * and one row per calendar month inside each table. LoadReport must run first to store the filter
 * and lay out the columns. CreateReport then calls CreateFlowReport, which runs the query, has the
 * Report turn the items into tables and heads each table with its year. No grand-total row is
 * added.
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
    public class PurchaseMonthlyReport : ReportBase
    {
        IDrawTable draw;
        /// <summary>
        /// Null until LoadReport runs.
        /// </summary>
        Report report;
        /// <summary>
        /// Read by index in CreateFlowReport alongside report.TableItems, so both lists must line
        /// up.
        /// </summary>
        List<ReportItem> ReportItems;

        public PurchaseMonthlyReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable) :
            base(repository, settings, documentText)
        {
            draw = drawTable;
            CreateReport += CreateFlowReport;
        }

        public override string ReportTitle => documentText.GetString(nameof(Resources.PurchaseMonthlyReport));

        /// <summary>
        /// With Quarter grouping the key splits each year into quarters; otherwise Quarter is 0 and
        /// there is one group per year. Every item's RowName is the year alone, so the quarter
        /// sections of one year carry the same heading. ToList forces the deferred Select, which
        /// runs GetDetailItems once per group after the step size is set. The items keep the order
        /// GroupBy yields, with no further sort.
        /// </summary>
        void ReportQuerry()
        {
            var query = PurchaseTotals.GroupBy(c => new
            {
                RowName = filter.GroupBy == GroupByReport.Quarter ? GetMonthOrQuarter(c.Purchase.PurchaseDate) : c.Purchase.PurchaseDate.Year.ToString(),
                c.Purchase.PurchaseDate.Year,
                Quarter = filter.GroupBy == GroupByReport.Quarter ? c.Purchase.PurchaseDate.GetQuarter() : 0
            })
                .Select(g => new ReportItem
                {
                    RowName = g.Key.Year.ToString(),
                    Invoices = g.Select(s => s.Purchase.Id).Distinct().Count(),
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Tax2 = g.Sum(s => s.Tax2),
                    Tax3 = g.Sum(s => s.Tax3),
                    Payments = g.Sum(s => s.Payments),
                    Total = g.Sum(s => s.Total),
                    Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments),
                    Details = GetDetailItems(g.Key.Year, g.Key.Quarter),
                });

            // Progress is split over one step per purchase year plus three; for example, 2 years
            // give 5 steps of 20 percent each.
            StepsQuantity = PurchaseYears.Count() + 3;
            StepValue = 100f / StepsQuantity;
            PerformStep();

            ReportItems = query.ToList();
        }

        /// <summary>
        /// For Quarter grouping only the months of that quarter are taken; for Month grouping or no
        /// grouping the whole year is. Rows are grouped by month name and month number together,
        /// which map one to one, so each month gives one row. For example, purchases on 3 and 20
        /// March form a single row with Month 3.
        /// </summary>
        List<DetailItem> GetDetailItems(int year, int quarter)
        {
            PerformStep();

            var details = from c in PurchaseTotals
                          where c.Purchase.PurchaseDate.Year == year && ((filter.GroupBy == GroupByReport.Quarter && c.Purchase.PurchaseDate.GetQuarter() == quarter)
                          || filter.GroupBy == GroupByReport.NoGropuing || filter.GroupBy == GroupByReport.Month)
                          group c by new
                          {
                              // The month name comes from the configured document language, and
                              // GetCultureInfo throws CultureNotFoundException for an unknown
                              // culture name.
                              Month = c.Purchase.PurchaseDate.ToString("MMMM", System.Globalization.CultureInfo.GetCultureInfo(settings.Configuration.TextOnDocumentsLanguage)),
                              MonthNumber = c.Purchase.PurchaseDate.Month,
                          }
                            into g
                          select new DetailItem
                          {
                              Month = g.Key.MonthNumber,
                              RowName = g.Key.Month,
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
        /// The ReportItems index follows the table order from GenerateItems, so each table is
        /// headed by the localized word for year followed by its year.
        /// </summary>
        FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();
            PerformStep();

            report.GenerateItems(ReportItems);

            int reportIndex = 0;
            foreach (var item in report.TableItems)
            {
                var paragraph = new Paragraph(new Run($"{documentText.GetString("Year")} {ReportItems[reportIndex++].RowName}")
                {
                    FontFamily = new FontFamily("Thaoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14,
                });
                fd.Blocks.Add(paragraph);
                fd.Blocks.Add(item);
                PerformStep();
            }

            return fd;
        }

        /// <summary>
        /// Same column layout as the daily report except that the first column is Month. It must
        /// run before CreateFlowReport because report and filter are set here.
        /// </summary>
        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;

            report = new Report(draw, settings);
            var rc = new ReportColumns(documentText, _repository, settings);

            report.AddColumn(rc.Month, new ReportCell { Value = $"{documentText.GetString("Total")}:", TextAlignment = TextAlignment.Right });
            report.AddColumn(rc.Invoices);
            report.AddColumn(rc.SubTotal);
            report.AddColumn(rc.TaxRate);
            if (settings.Configuration.UseTaxRate2) { report.AddColumn(rc.TaxRate2); }
            if (settings.Configuration.UseTaxRate3) { report.AddColumn(rc.TaxRate3); }
            report.AddColumn(rc.Total);
            report.AddColumn(rc.Payments);
            report.AddColumn(rc.Balance);
            // Hands the built columns to the base class field.
            columns = report.Columns;
        }
    }
}
