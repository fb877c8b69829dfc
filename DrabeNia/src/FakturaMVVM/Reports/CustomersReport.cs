/*
 * Builds a report of invoice totals grouped by issue month, with each month broken down by
 * customer, and renders it into a WPF FlowDocument. The constructor groups the inherited
 * BaseTotals rows into one ReportItem per year and month, each holding per-customer DetailItems,
 * and attaches CreateFlowReport to CreateReport. CreateFlowReport writes a heading and a table for
 * each month, then a grand-total table summed across the months, reporting progress as it goes.
 * ReportItems is a deferred LINQ query without ToList, so the grouping is evaluated again each
 * time it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Print;

namespace FakturaMVVM.Reports
{
    public class CustomersReport : ReportBase
    {
        /// <summary>
        /// Enumerated once by the month loop and once by each grand-total Sum, so the grouping and
        /// its GetDetailItems calls are recomputed on every pass.
        /// </summary>
        private IEnumerable<ReportItem> ReportItems = null;

        public override PrintTemplate PrintTemplate { get { return PrintTemplate.CustomersReport; } }
        public override string ReportTitle { get { return (documentText.GetString("CustomersReport")); } }

        public CustomersReport(IFilter filter) : base(filter)
        {
            // The key's Name is the year followed by the month name, formatted in the culture
            // named by TextOnDocumentsLanguage. For example, a March invoice under an English
            // culture gets the year followed by "March". Year and Month are also in the key, so
            // two months stay separate even if their names format alike. InvoicesCount counts
            // distinct document IDs, so several rows for one document count once. Balance is the
            // summed document totals minus the summed payments.
            ReportItems = BaseTotals.GroupBy(c =>
            new
            {
                Name = string.Format("{0} {1}", c.Document.IssueDate.Year, c.Document.IssueDate.ToString("MMMM"
                , System.Globalization.CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))),
                Year = c.Document.IssueDate.Year,
                Month = c.Document.IssueDate.Month
            }).Select(
                g => new ReportItem
                {
                    RowName = g.Key.Name,
                    Month = g.Key.Month,
                    Year = g.Key.Year,
                    InvoicesCount = g.Select(s => s.Document.ID).Distinct().Count(),
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Total = g.Sum(s => s.Document.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.Sum(s => s.Document.Total) - g.Sum(s => s.Payments),
                    Details = GetDetailItems(g.Key.Year, g.Key.Month),
                });

            // Hooks the renderer into the base class's CreateReport delegate, so building the
            // report produces this month-by-customer layout.
            CreateReport += CreateFlowReport;
        }

        /// <summary>
        /// Filters BaseTotals again down to one year and month, then groups by contractor ID and
        /// customer name together, so one ID seen under two names yields two rows. The result is
        /// materialized with ToList.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year, int month)
        {
            return BaseTotals.Where(c => c.Document.IssueDate.Year == year && c.Document.IssueDate.Month == month)
                .GroupBy(c => new { c.Document.ContractorID, c.Document.CustomerName })
                .Select(g => new DetailItem
                {
                    CustomerName = g.Key.CustomerName,
                    InvoicesCount = g.Select(s => s.Document.ID).Distinct().Count(),
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Total = g.Sum(s => s.Document.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.Sum(s => s.Document.Total) - g.Sum(s => s.Payments)
                }).ToList();
        }

        /// <summary>
        /// Appends blocks to the FlowDocument it is given and returns that same instance.
        /// </summary>
        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            Progress(5);
            foreach (var item in ReportItems)
            {
                Table table = new Table()
                { TextAlignment = TextAlignment.Center, CellSpacing = 0 };

                // Month heading placed directly above that month's table.
                fd.Blocks.Add((Paragraph)new Paragraph(new Run("" + item.RowName + "")
                {
                    FontFamily = new System.Windows.Media.FontFamily("Tahoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14,
                }));

                DrawTable dt = new DrawTable(table);

                // Widths are star units summing to 76 (20 + 6 + 5×10), so the Name column takes
                // 20/76 of the width. The grand-total table reuses these widths so its columns
                // line up with the month tables.
                dt.AddColumn(documentText.GetString("Name"), 20, TextAlignment.Left, GridUnitType.Star);
                dt.AddColumn(documentText.GetString("Invoices"), 6, TextAlignment.Center, GridUnitType.Star);
                dt.AddColumn(documentText.GetString("SubTotal"), 10, TextAlignment.Right, GridUnitType.Star);
                // The tax column header is the name of the default or first tax rate, not a
                // localized label.
                dt.AddColumn(Model.FakturaModel.TaxRates.DefaultOrFirst().Name, 10, TextAlignment.Right, GridUnitType.Star);
                dt.AddColumn(documentText.GetString("Total"), 10, TextAlignment.Right, GridUnitType.Star);
                dt.AddColumn(documentText.GetString("Payments"), 10, TextAlignment.Right, GridUnitType.Star);
                dt.AddColumn(documentText.GetString("Balance"), 10, TextAlignment.Right, GridUnitType.Star);

                dt.AddNewRow();

                // Border and weight are set before the detail cells are added and switched again
                // before the summary row, so each row takes the style current when its cells are
                // added.
                dt.BorderThickness = ItemBorder;
                dt.FontWeight = FontWeights.Normal;

                foreach (var d in item.Details)
                {
                    dt.AddRowCell(d.CustomerName, TextAlignment.Left);
                    dt.AddRowCell(d.InvoicesCount.ToString(), TextAlignment.Center);
                    dt.AddRowCell(d.SubTotal.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(d.Tax.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(d.Total.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(d.Payments.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(d.Balance.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);

                    dt.AddNewRow();
                }

                dt.BorderThickness = SummaryBorder;
                dt.FontWeight = FontWeights.SemiBold;

                // The summary row shows the month's ReportItem figures, computed from the grouping
                // itself rather than by adding up the detail rows.
                dt.AddRowCell(string.Format("{0}:", documentText.GetString("Total")), TextAlignment.Right);
                dt.AddRowCell(item.InvoicesCount.ToString(), TextAlignment.Center);
                dt.AddRowCell(item.SubTotal.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Tax.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Total.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Payments.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Balance.ToString(format, Configuration.GetCultureInfo), TextAlignment.Right);

                dt.AddNewRow();

                fd.Blocks.Add((Table)table);
            }
            Progress(10);

            Table totalTable = new Table()
            { TextAlignment = TextAlignment.Center, CellSpacing = 0 };

            // Grand totals are passed as column header texts of a one-row table, with a top border
            // separating them from the last month table.
            DrawTable totals = new DrawTable(totalTable)
            {
                BorderThickness = new Thickness(0, 1, 0, 0),
                FontSize = 12,
                FontFamily = new System.Windows.Media.FontFamily("Segoe UI"),
                FontWeight = FontWeights.Bold
            };

            totals.AddColumn(documentText.GetString("GrandTotal"), 20, TextAlignment.Right, GridUnitType.Star);

            Progress(20);
            // Adds the per-month distinct invoice counts.
            totals.AddColumn(ReportItems.Sum(s => s.InvoicesCount).ToString(), 6, TextAlignment.Center, GridUnitType.Star);

            Progress(30);
            totals.AddColumn(ReportItems.Sum(s => s.SubTotal).ToString(format, Configuration.GetCultureInfo), 10, TextAlignment.Right, GridUnitType.Star);

            Progress(40);
            totals.AddColumn(ReportItems.Sum(s => s.Tax).ToString(format, Configuration.GetCultureInfo), 10, TextAlignment.Right, GridUnitType.Star);

            Progress(50);
            totals.AddColumn(ReportItems.Sum(s => s.Total).ToString(format, Configuration.GetCultureInfo), 10, TextAlignment.Right, GridUnitType.Star);

            Progress(60);
            totals.AddColumn(ReportItems.Sum(s => s.Payments).ToString(format, Configuration.GetCultureInfo), 10, TextAlignment.Right, GridUnitType.Star);

            Progress(70);
            totals.AddColumn(ReportItems.Sum(s => s.Balance).ToString(format, Configuration.GetCultureInfo), 10, TextAlignment.Right, GridUnitType.Star);

            Progress(80);

            totals.AddNewRow();
            Progress(90);

            // Appended after every month table, so it ends the document.
            fd.Blocks.Add(totalTable);

            Progress(100);
            return fd;
        }
    }
}
