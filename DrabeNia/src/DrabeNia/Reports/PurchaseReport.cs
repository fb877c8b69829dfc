/*
 * Builds a purchase report as a WPF FlowDocument by grouping purchase rows by month, by quarter or
 * not at all, attaching per-product detail lines to each group, and writing each group as a
 * heading and a table, followed by a grand-total row. LoadReport must run first because it stores
 * the filter and builds the Report and columns that CreateFlowReport uses. CreateFlowReport is the
 * handler the constructor attaches to CreateReport. PerformStep calls spread over querying and
 * rendering advance progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;

using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Reports.Columns;

namespace DrabeNia.Reports
{
  public class PurchaseReport : ReportBase
  {
    private IDrawTable draw;
    private List<ReportItem> ReportItems;
    private Report report;

    public PurchaseReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable)
      : base(repository, settings, documentText)
    {
      this.draw = drawTable;
      // The base class calls CreateFlowReport through this event, passing in the document to fill.
      CreateReport += CreateFlowReport;
    }

    public override string ReportTitle
    {
      get
      {
        return documentText.GetString("PurchaseReport");
      }
    }

    #region Querry

    private void ReportQuerry()
    {
      // The Month key holds the month number, the quarter number, or 0 with no grouping, so
      // ungrouped rows form one group per year.
      IEnumerable<ReportItem> item = PurchaseQuerry.GroupBy(
        p => new { RowName = GetMonthOrQuarter(p.InvoiceDate),
                   Year = p.InvoiceDate.Year,
                   Month = filter.GroupBy == GroupByReport.Month ? p.InvoiceDate.Month : filter.GroupBy == GroupByReport.Quarter ? p.InvoiceDate.GetQuarter() : 0 }).
        Select(g => new ReportItem
        {
          RowName = g.Key.RowName,
          Month = g.Key.Month,
          Year = g.Key.Year,
          Invoices = g.Select(s => s.DocumentID).Distinct().Count(),
          Quantinty = g.Sum(s => s.ProductsQuantity),
          SubTotal = g.Sum(s => s.Subtotal),
          Tax = g.Sum(s => s.Tax),
          Tax2 = g.Sum(s => s.Tax2),
          Tax3 = g.Sum(s => s.Tax3),
          Total = g.Sum(s => s.Total),
          Details = GetDetailItems(g.Key.Year, g.Key.Month),
        });

      // The total of 100 is split evenly, so with 9 entries in PurchaseMonths there are 12 steps
      // of about 8.33 each.
      StepsQuantity = PurchaseMonths.Count() + 3;
      StepValue = 100f / StepsQuantity;
      PerformStep();

      // The Select is deferred, so GetDetailItems and its PerformStep run only here, after the
      // step size is set.
      ReportItems = item.ToList();
    }

    private List<DetailItem> GetDetailItems(int year, int month)
    {
      PerformStep();

      // With NoGropuing, every row of the year matches, which agrees with the Month key of 0 used
      // by ReportQuerry.
      IEnumerable<DetailItem> items = PurchaseQuerry.
        Where(p => p.InvoiceDate.Year == year && ((filter.GroupBy == GroupByReport.Month && p.InvoiceDate.Month == month) || (filter.GroupBy == GroupByReport.Quarter && p.InvoiceDate.GetQuarter() == month) || filter.GroupBy == GroupByReport.NoGropuing)).
        GroupBy(p => new { p.ProductCode, p.ProductName }).
        Select(g => new DetailItem
        {
          RowName = g.Key.ProductCode,
          ProductName = g.Key.ProductName,
          Invoices = g.Select(s => s.DocumentID).Distinct().Count(),
          Quantinty = g.Sum(s => s.ProductsQuantity),
          SubTotal = g.Sum(s => s.Subtotal),
          Tax = g.Sum(s => s.Tax),
          Tax2 = g.Sum(s => s.Tax2),
          Tax3 = g.Sum(s => s.Tax3),
          Total = g.Sum(s => s.Total),
        });


      return GetOrderedDetailItems(items);
    }

    #endregion

    private FlowDocument CreateFlowReport(FlowDocument fd)
    {
      ReportQuerry();

      PerformStep();

      report.GenerateItems(ReportItems);

      int ind = 0;
      // ind pairs each table with ReportItems by position, which relies on GenerateItems producing
      // tables in the same order as ReportItems.
      foreach (Table table in report.TableItems)
      {
        Paragraph p = new Paragraph(new Run(string.Format("{0}", ReportItems[ind++].RowName))
        {
          FontFamily = new System.Windows.Media.FontFamily("Tahoma"),
          FontWeight = System.Windows.FontWeights.SemiBold,
          FontSize = 14
        });

        fd.Blocks.Add(p);
        fd.Blocks.Add(table);
        PerformStep();
      }

      int empty = 0;
      // These indexes follow the AddColumn order in LoadReport. Enabled tax-rate columns shift
      // Total to the right. For example, with only rate 3 enabled, Tax3 lands in column 6 and
      // Total in column 7.
      report.Columns[0].SetSummaryCell(string.Empty);
      report.Columns[1].SetSummaryCell(string.Format("{0}:", documentText.GetString("GrandTotal")), TextAlignment.Right);
      report.Columns[2].SetSummaryCell(ReportItems.Sum(s => s.Quantinty).ToString(QuantityFormat, settings.CultureInfo), TextAlignment.Center);
      report.Columns[3].SetSummaryCell(ReportItems.Sum(s => s.Invoices).ToString());
      report.Columns[4].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
      report.Columns[5].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));
      if (settings.Configuration.UseTaxRate2)
      {
        report.Columns[6].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
        empty++;
      }
      if (settings.Configuration.UseTaxRate3)
      {
        report.Columns[6 + empty].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
        empty++;
      }
      report.Columns[6 + empty].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));

      PerformStep();
      fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));

      return fd;
    }

    public override void LoadReport(IReportsFilter filter)
    {
      this.filter = filter;
      report = new Report(draw, settings);
      ReportColumns column = new ReportColumns(documentText, _repository, settings);

      report.AddColumn(column.Code, new ReportCell { Value = "" });
      // The cell given here labels each table's summary with the localized text for Total,
      // right-aligned.
      report.AddColumn(column.ProductName, new ReportCell { Value = string.Format("{0}:", documentText.GetString("Total")), TextAlignment = TextAlignment.Right });
      report.AddColumn(column.Quantity);
      report.AddColumn(column.Invoices);
      report.AddColumn(column.SubTotal);
      report.AddColumn(column.TaxRate);
      if (settings.Configuration.UseTaxRate2) report.AddColumn(column.TaxRate2);
      if (settings.Configuration.UseTaxRate3) report.AddColumn(column.TaxRate3);
      report.AddColumn(column.Total);

      // Publishes the built columns to the base class through its columns field.
      columns = report.Columns;
      
    }
  }
}
