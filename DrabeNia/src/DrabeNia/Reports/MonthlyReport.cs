using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Reports.Columns;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;

namespace DrabeNia.Reports
{
    public class MonthlyReport : ReportBase
    {
        public override bool DisplayAccountingMethod { get; } = true;
        private IDrawTable draw;
        private Report report;
        private List<ReportItem> ReportItems;

        public MonthlyReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable)
            : base(repository, settings, documentText)
        {
            draw = drawTable;
            CreateReport += CreateFlowReport;
        }

        public override string ReportTitle => documentText.GetString(resourceName: "MonthlyReport");

        private void ReportQuerry()
        {
            IEnumerable<DrabeNia.Reports.ReportItem> d = BaseTotals.GroupBy(c => new
            {
                RowName = filter.GroupBy == GroupByReport.Quarter ? GetMonthOrQuarter(c.IssueDate) : c.IssueDate.Year.ToString(),
                Year = c.IssueDate.Year,
                Quarter = filter.GroupBy == GroupByReport.Quarter ? c.IssueDate.GetQuarter() : 0
            })
            .Select(g => new ReportItem
            {
                RowName = g.Key.RowName,
                Invoices = g.Sum(s => s.Count),
                SubTotal = g.Sum(s => s.SubTotal),
                Tax = g.Sum(s => s.Tax),
                Tax2 = g.Sum(s => s.Tax2),
                Tax3 = g.Sum(s => s.Tax3),
                Payments = g.Sum(s => s.Payments),
                Total = g.Sum(s => s.Total),
                Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments),
                Details = GetDetailItems(g.Key.Year, g.Key.Quarter)
            });

            StepsQuantity = Years.Count() + 3;
            StepValue = 100f / StepsQuantity;

            PerformStep();

            ReportItems = d.ToList();
        }

        private List<DrabeNia.Reports.DetailItem> GetDetailItems(int year, int quarter)
        {
            PerformStep();

            IEnumerable<DrabeNia.Reports.DetailItem> d = BaseTotals
                .Where(c =>
                        c.IssueDate.Year == year &&
                        (filter.GroupBy == GroupByReport.Quarter && c.IssueDate.GetQuarter() == quarter ||
                        filter.GroupBy == GroupByReport.NoGropuing ||
                        filter.GroupBy == GroupByReport.Month))
                .GroupBy(c => new
                {
                    Month = c.IssueDate.ToString(format: "MMMM", provider: CultureInfo.GetCultureInfo(settings.Configuration.TextOnDocumentsLanguage)),
                    MonthNumber = c.IssueDate.Month
                })
                .Select(g => new DetailItem
                {
                    Month = g.Key.MonthNumber,
                    RowName = g.Key.Month,
                    Invoices = g.Sum(s => s.Count),
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Tax2 = g.Sum(s => s.Tax2),
                    Tax3 = g.Sum(s => s.Tax3),
                    Total = g.Sum(s => s.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments)
                });

            return GetOrderedDetailItems(items: d);
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();
            PerformStep();
            report.GenerateItems(items: ReportItems);

            int i = 0;

            foreach (Table item in report.TableItems)
            {
                Paragraph para = new Paragraph(new Run(text: $"{documentText.GetString(resourceName: "Year")} {ReportItems[i++].RowName}")
                {
                    FontFamily = new FontFamily(familyName: "Tahoma"),
                    FontWeight = System.Windows.FontWeights.SemiBold,
                    FontSize = 14
                });
                fd.Blocks.Add(para);
                fd.Blocks.Add(item);
                PerformStep();
            }

            int offset = 0;

            report.Columns[0].SetSummaryCell(value: $"{documentText.GetString(resourceName: "GrandTotal")}:", textAllignment: System.Windows.TextAlignment.Right);
            report.Columns[1].SetSummaryCell(value: ReportItems.Sum(s => s.Invoices).ToString());
            report.Columns[2].SetSummaryCell(value: ReportItems.Sum(s => s.SubTotal).ToString(format: Format, provider: settings.CultureInfo));
            report.Columns[3].SetSummaryCell(value: ReportItems.Sum(s => s.Tax).ToString(format: Format, provider: settings.CultureInfo));
            if (settings.Configuration.UseTaxRate2)
            {
                report.Columns[4].SetSummaryCell(value: ReportItems.Sum(s => s.Tax2).ToString(format: Format, provider: settings.CultureInfo));
                offset++;
            }
            if (settings.Configuration.UseTaxRate3)
            {
                report.Columns[4 + offset].SetSummaryCell(value: ReportItems.Sum(s => s.Tax3).ToString(format: Format, provider: settings.CultureInfo));
                offset++;
            }
            report.Columns[4 + offset].SetSummaryCell(value: ReportItems.Sum(s => s.Total).ToString(format: Format, provider: settings.CultureInfo));
            report.Columns[5 + offset].SetSummaryCell(value: ReportItems.Sum(s => s.Payments).ToString(format: Format, provider: settings.CultureInfo));
            report.Columns[6 + offset].SetSummaryCell(value: ReportItems.Sum(s => s.Balance).ToString(format: Format, provider: settings.CultureInfo));

            PerformStep();

            fd.Blocks.Add(report.GenerateSummaryRow(items: ReportItems));

            return fd;
        }

        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;
            report = new Report(draw, settings);

            ReportColumns c = new ReportColumns(documentText: documentText, repository: _repository, settings: settings);

            report.AddColumn(c.Month, new ReportCell { Value = $"{documentText.GetString(resourceName: "Total")}:", TextAlignment = System.Windows.TextAlignment.Right });
            report.AddColumn(c.Invoices);
            report.AddColumn(c.SubTotal);
            report.AddColumn(c.TaxRate);
            if (settings.Configuration.UseTaxRate2)
            {
                report.AddColumn(c.TaxRate2);
            }
            if (settings.Configuration.UseTaxRate3)
            {
                report.AddColumn(c.TaxRate3);
            }
            report.AddColumn(c.Total);
            report.AddColumn(c.Payments);
            report.AddColumn(c.Balance);

            columns = report.Columns;
        }
    }
}
