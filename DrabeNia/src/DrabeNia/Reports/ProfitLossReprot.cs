/*
 * Builds a profit-and-loss report from sales totals, purchase totals and expenses. Each source is
 * summed per year and merged into one row per year with profit and a percentage, and, when the
 * filter asks for grouping, each year also gets month or quarter detail rows. LoadReport must run
 * first, because it stores the filter and creates the Report and its columns. CreateFlowReport,
 * hooked to the base CreateReport event, then runs the query and adds one heading and table per
 * year. Purchases and expenses count with or without tax depending on IncludeTaxes, which reads
 * and writes a shared setting.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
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
    public class ProfitLossReprot : ReportBase
    {
        IDrawTable draw;

        public override bool DisplayIncludeTexes { get; } = true;

        /// <summary>
        /// Created in LoadReport; CreateFlowReport needs it to be set already.
        /// </summary>
        Report report;
        /// <summary>
        /// Filled by ReportQuerry, one item per year, and indexed by position in CreateFlowReport.
        /// </summary>
        List<ReportItem> ReportItems;

        public ProfitLossReprot(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable)
            : base(repository, settings, documentText)
        {
            draw = drawTable;
            // The table building runs only when the base class raises CreateReport, not when the
            // report is constructed.
            this.CreateReport += CreateFlowReport;
        }

        public override string ReportTitle => documentText.GetString("ProfitLossReport");

        public bool IncludeTaxes
        {
            // The queries below read this inside lazy LINQ, so the value at enumeration time is
            // the one used.
            get => settings.ReportSettings.IncludeTaxesToExpenses;
            set => settings.ReportSettings.IncludeTaxesToExpenses = value;
        }

        /// <summary>
        /// The expenses inside the chosen date range, for the yearly totals and their details alike.
        /// </summary>
        private IEnumerable<ExpenseModel> ExpensesInRange => _repository.ExpenseRepository.Collection
            .Where(e => !(filter.DateFrom.HasValue && e.Date.CompareTo(filter.DateFrom.Value) < 0 || filter.DateTo.HasValue && e.Date.CompareTo(filter.DateTo.Value) > 0));

        private void ReportQuerry()
        {
            // Sales only set SubTotal, so within a year SubTotal carries income while Amount
            // carries costs.
            var groupBaseDoc = BaseTotals.GroupBy(c => new { Year = c.Document.SaleDate.Year }).Select(g => 
                new ReportItem {
                    Year = g.Key.Year,
                    RowName = g.Key.Year.ToString(),
                    SubTotal = g.Sum(s => s.SubTotal)
                    }
                );

            // Amount re-filters all purchase totals by the group's year, which selects the same
            // rows as the group itself.
            var groupPurchaseDoc = PurchaseTotals.GroupBy(c => new { Year = c.Purchase.PurchaseDate.Year })
                .Select(g =>
                 new ReportItem
                 {
                     Year = g.Key.Year,
                     RowName = g.Key.Year.ToString(),
                     Amount = PurchaseTotals.Where(s => s.Purchase.PurchaseDate.Year == g.Key.Year).Sum(s => IncludeTaxes ? s.Total : s.SubTotal)
                 }
                );

            var expensesGroup =
                ExpensesInRange
                .GroupBy(e => new { Year = e.Date.Year })
                .Select(g =>
                 new ReportItem
                 {
                     Year = g.Key.Year,
                     RowName = g.Key.Year.ToString(),
                     Amount = g.Where(s => s.Date.Year == g.Key.Year).Sum(s => IncludeTaxes ? s.Total : s.SubTotal)
                 }
                );

            var concatAll = groupBaseDoc.Union(groupPurchaseDoc).Union(expensesGroup);

            // Regroups the merged sales and cost rows by year. For example, sales of 1000 and
            // costs of 800 give a profit of 200 and a percentage of 200 / 1000 * 100 = "20.00%".
            // Details are built only when some grouping is chosen.
            var finallGroup = concatAll.GroupBy(c => new { c.Year, c.RowName }).Select(g =>
            {
                var reportItem = new ReportItem { RowName = g.Key.RowName };
                reportItem.SubTotal = g.Sum(s => s.SubTotal);
                reportItem.Amount = g.Sum(s => s.Amount);
                reportItem.Details = filter.GroupBy != GroupByReport.NoGropuing ? GetDetailItems(g.Key.Year) : new List<DetailItem>();
                reportItem.Profit = g.Sum(s => s.SubTotal) - g.Sum(s => s.Amount);
                reportItem.Percentage = Percentage(g.Sum(s => s.SubTotal), g.Sum(s => s.Amount), g.Sum(s => s.SubTotal) - g.Sum(s => s.Amount));

                return reportItem;
            });

            // Two years give 5 steps of 20 each. finallGroup is lazy, so GetDetailItems and its
            // PerformStep calls run at the ToList below. That is after this step count is set.
            StepsQuantity = Years.Count() + 3;
            StepValue = 100f / StepsQuantity;
            PerformStep();

            ReportItems = finallGroup.ToList();
        }

        /// <summary>
        /// A loss is measured against costs: sales 500 and costs 800 give -300 / 800 * 100 =
        /// "-37.50%". Otherwise profit is divided by sales. Decimal division by zero throws, so
        /// zero sales with a non-negative profit returns "-100%".
        /// </summary>
        String Percentage(decimal sales, decimal purchases, decimal profit)
        {
            if (profit < 0)
            {
                var neg = profit / purchases * 100;
                return $"{neg.ToString("N")}%";
            }

            try
            {
                var pos = profit / sales * 100;
                return $"{pos.ToString("N")}%";
            }
            catch (DivideByZeroException)
            {
                return "-100%";
            }
        }

        /// <summary>
        /// Splits one year into periods keyed by month number, quarter number, or 0 when neither
        /// applies. Each call advances progress by one step.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year)
        {
            PerformStep();

            var groupBaseDoc = BaseTotals
                .Where(c => c.Document.SaleDate.Year == year)
                .GroupBy(c => new { RowName = GetMonthOrQuarter(c.Document.SaleDate), Month = filter.GroupBy == GroupByReport.Month ? c.Document.SaleDate.Month : filter.GroupBy == GroupByReport.Quarter ? c.Document.SaleDate.GetQuarter() : 0 })
                .Select(g => new DetailItem
                {
                    RowName = g.Key.RowName,
                    Month = g.Key.Month,
                    SubTotal = g.Sum(s => s.SubTotal)
                });

            var groupPurchaseDoc = PurchaseTotals
                .Where(c => c.Purchase.PurchaseDate.Year == year)
                .GroupBy(c => new { RowName = GetMonthOrQuarter(c.Purchase.PurchaseDate), Month = filter.GroupBy == GroupByReport.Month ? c.Purchase.PurchaseDate.Month : filter.GroupBy == GroupByReport.Quarter ? c.Purchase.PurchaseDate.GetQuarter() : 0 })
                .Select(g => new DetailItem
                {
                    RowName = g.Key.RowName,
                    Month = g.Key.Month,
                    Amount = IncludeTaxes ? g.Sum(s => s.Total) : g.Sum(s => s.SubTotal)
                });


            var groupExpense =
                ExpensesInRange
                .Where(e => e.Date.Year == year)
                .GroupBy(e => new { RowName = GetMonthOrQuarter(e.Date), Month = filter.GroupBy == GroupByReport.Month ? e.Date.Month : filter.GroupBy == GroupByReport.Quarter ? e.Date.GetQuarter() : 0 })
                .Select(g =>
                    new DetailItem
                    {
                        RowName = g.Key.RowName,
                        Month = g.Key.Month,
                        Amount = IncludeTaxes ? g.Sum(s => s.Total) : g.Sum(s => s.SubTotal)
                    }
                );

            var concatAll = groupPurchaseDoc.Union(groupExpense).Union(groupBaseDoc);
 
            // Sales and cost rows of the same period meet here and are summed the same way as the
            // yearly rows.
            var finallGroup = concatAll.GroupBy(c => new { c.Month, c.RowName }).Select(g =>
            {
                var detailItem = new DetailItem { Month= g.Key.Month, RowName = g.Key.RowName };
                detailItem.SubTotal = g.Sum(s => s.SubTotal);
                detailItem.Amount = g.Sum(s => s.Amount);
                detailItem.Profit = g.Sum(s => s.SubTotal) - g.Sum(s => s.Amount);
                detailItem.Percentage = Percentage(g.Sum(s => s.SubTotal), g.Sum(s => s.Amount), g.Sum(s => s.SubTotal) - g.Sum(s => s.Amount));

                return detailItem;
            });

            // The period order comes from GetOrderedDetailItems rather than from the grouping
            // order.
            return GetOrderedDetailItems(finallGroup);
        }

        /// <summary>
        /// Pairs each generated table with ReportItems by index. This relies on GenerateItems
        /// yielding one table per item in the same order.
        /// </summary>
        FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();
            PerformStep();

            report.GenerateItems(ReportItems);

            int i = 0;
            foreach (var table in report.TableItems)
            {

                // Each year's table is preceded by a heading made of the localized "Year" text and
                // that year's row name.
                Paragraph paragraph = new Paragraph(new Run($"{documentText.GetString("Year")} {ReportItems[i++].RowName}"))
                {
                    FontFamily = new FontFamily("Thaoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14.0
                };
                fd.Blocks.Add(paragraph);
                fd.Blocks.Add(table);

                PerformStep();
            }
            
            
            return fd;
        }

        /// <summary>
        /// Must be called before the report is rendered, since it replaces the filter and the
        /// Report that CreateFlowReport uses.
        /// </summary>
        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;

            report = new Report(draw, settings);

            ReportColumns repCollumns = new ReportColumns(documentText, _repository, settings);
      

            // The month column gets a right-aligned "Total:" cell. The other four columns are
            // added without one.
            report.AddColumn(repCollumns.Month, new ReportCell
            {
                Value = $"{documentText.GetString("Total")}:",
                TextAlignment = TextAlignment.Right,
            });
            report.AddColumn(repCollumns.TotalIncome);
            report.AddColumn(repCollumns.TotalExpense);
            report.AddColumn(repCollumns.Profit);
            report.AddColumn(repCollumns.Percentage);

            // Exposes the built columns to the base class through its columns field.
            columns = report.Columns;

        }
    }
}
