/*
 * Builds a month-by-month sales report from per-document totals, listing each document with its
 * net, tax, gross, payments and outstanding balance, and writes it into a WPF FlowDocument.
 * CreateFlowReport, attached to CreateReport in the constructor, first runs ReportQuerry.
 * ReportQuerry groups BaseTotals by the document's issue year and month and calls GetDetailItems
 * for each month to list the documents in it. The handler then adds a heading and an eight-column
 * table per month, closed by a month total row, followed by a grand-total table. PerformStep
 * advances progress against a step count set before the grouped query is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using FakturaMVVM.Model;
using FakturaMVVM.Print;
using System.Windows.Media;
using System.Globalization;

namespace FakturaMVVM.Reports
{
    public class SalesByInvoiceNumberReport : ReportBase
    {
        /// <summary>
        /// Filled by ReportQuerry and read by CreateFlowReport for both the month tables and the
        /// grand totals.
        /// </summary>
        List<ReportItem> ReportItems;

        public override PrintTemplate PrintTemplate
        {
            get { return PrintTemplate.SalesByInvoiceNoReport; }
        }
        public override string ReportTitle
        {
            get { return documentText.GetString("SalesByInvoiceNo"); }
        }

        public SalesByInvoiceNumberReport()
            : base()
        {
            // CreateFlowReport queries on its own, so ReportItems is rebuilt each time the handler
            // runs.
            CreateReport += CreateFlowReport;
        }

        private void ReportQuerry()
        {
            // Year and Month stay in the key, so equal month names from different years do not
            // merge; the label puts the month name first, in the TextOnDocumentsLanguage culture,
            // then the year. Balance is summed document totals minus summed payments, so a total
            // of 500 with 200 paid gives 300, and overpayment gives a negative balance.
            var querry = BaseTotals.GroupBy(c => new
            {
                MonthYear = string.Format("{0} {1}", c.Document.IssueDate.ToString("MMMM", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage)), c.Document.IssueDate.Year),
                Year = c.Document.IssueDate.Year,
                Month = c.Document.IssueDate.Month
            }).Select(g =>
                new ReportItem
                {
                    RowName = g.Key.MonthYear,
                    Month = g.Key.Month,
                    Year = g.Key.Year,
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Total = g.Sum(s => s.Document.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.Sum(s => s.Document.Total) - g.Sum(s => s.Payments),
                    Details = GetDetailItems(g.Key.Year, g.Key.Month)
                });

            // One step per month from GetDetailItems plus three fixed ones: the one below, the one
            // after ReportQuerry in CreateFlowReport, and the one at its end. For 5 months that is
            // 8 steps of 12.5 each; the float cast keeps the fraction.
            StepsQuantity = Months.Count() + 3;
            StepValue = (float)100 / StepsQuantity;
            PerformStep();

            // The grouped query is deferred, so each month's GetDetailItems call, and its
            // PerformStep, runs during this ToList.
            ReportItems = querry.ToList();
        }

        private List<DetailItem> GetDetailItems(int year, int month)
        {
            // This is the per-month step budgeted in ReportQuerry.
            PerformStep();

            // Rows merge when printed date, displayed number and customer match. When
            // CreditNumerationLinkedToInvoice is on, a credit invoice's number gets a "(C)"
            // suffix, so number 15 shows as "15 (C)" and does not merge with invoice 15 of the
            // same customer and day. Balance is derived as in the month totals.
            var items = BaseTotals.Where(c => c.Document.IssueDate.Year == year && c.Document.IssueDate.Month == month).GroupBy(c => new
            {
                IssueDate = c.Document.IssueDate.ToString("d"),
                InvoiceNumber = c.Document.Type == DocumentType.CreditInvoice && Configuration.DocumentSettings.CreditNumerationLinkedToInvoice ? string.Format("{0} ({1})", c.Document.NumberFormatted, "C") : c.Document.NumberFormatted,
                CustomerName = c.Document.CustomerName
            }).Select(g =>
                new DetailItem
                {
                    RowName = g.Key.IssueDate,
                    InvoiceNumber = g.Key.InvoiceNumber,
                    CustomerName = g.Key.CustomerName,
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Total = g.Sum(s => s.Document.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.Sum(s => s.Document.Total) - g.Sum(s => s.Payments),
                });

            return items.ToList();
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            // Fills ReportItems and must precede the loop and the footer, which both read it.
            ReportQuerry();

            PerformStep();

            foreach (var ri in ReportItems)
            {
                Table tb = new Table()
                {
                    TextAlignment = System.Windows.TextAlignment.Center,
                    CellSpacing = 0
                };

                Paragraph p = new Paragraph();
                Run r = new Run(string.Format("{0}", ri.RowName));
                r.FontFamily = new System.Windows.Media.FontFamily("Thaoma");
                r.FontWeight = FontWeights.SemiBold;
                r.FontSize = 14;
                p.Inlines.Add(r);
                fd.Blocks.Add(p);

                // Eight columns with widths 6, 6, 15, 6, 6, 7, 6, 6, repeated by the footer for
                // alignment. The tax header is the name of the default or first tax rate, and the
                // first column shows the full short date held in RowName.
                DrawTable dt = new DrawTable(tb);
                dt.AddColumn(documentText.GetString("Day"), 6, TextAlignment.Left);
                dt.AddColumn(documentText.GetString("Number"), 6, TextAlignment.Center);
                dt.AddColumn(documentText.GetString("Customer"), 15, TextAlignment.Left);
                dt.AddColumn(documentText.GetString("SubTotal"), 6, TextAlignment.Right);
                dt.AddColumn(FakturaModel.TaxRates.DefaultOrFirst().Name, 6, TextAlignment.Right);
                dt.AddColumn(documentText.GetString("Total"), 7, TextAlignment.Right);
                dt.AddColumn(documentText.GetString("Payments"), 6, TextAlignment.Right);
                dt.AddColumn(documentText.GetString("Balance"), 6, TextAlignment.Right);
                dt.AddNewRow();
                // Changed after the header row and again before the total row, so detail and total
                // rows get distinct border and weight.
                dt.BorderThickness = ItemBorder;
                dt.FontWeight = FontWeights.Normal;

                foreach (var di in ri.Details)
                {
                    dt.AddRowCell(di.RowName, TextAlignment.Left);
                    dt.AddRowCell(di.InvoiceNumber, TextAlignment.Center);
                    dt.AddRowCell(di.CustomerName, TextAlignment.Left);
                    dt.AddRowCell(di.SubTotal.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(di.Tax.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(di.Total.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(di.Payments.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(di.Balance.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddNewRow();
                }

                dt.BorderThickness = SummaryBorder;
                dt.FontWeight = FontWeights.SemiBold;

                // Two blank cells, then the label in the Customer column, then five values: eight
                // cells, matching the eight columns.
                dt.AddRowCell("", TextAlignment.Center);
                dt.AddRowCell("", TextAlignment.Center);
                dt.AddRowCell(string.Format("{0}:", documentText.GetString("Total")), TextAlignment.Right);
                dt.AddRowCell(ri.SubTotal.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(ri.Tax.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(ri.Total.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(ri.Payments.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(ri.Balance.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddNewRow();

                fd.Blocks.Add(tb);
            }

            Progress(10);

            // The grand totals are the headers of a separate top-bordered table, summing per-month
            // values, which are zero when there are no months.
            Table tbFooter = new Table()
            {
                TextAlignment = System.Windows.TextAlignment.Center,
                CellSpacing = 0
            };

            DrawTable dtFooter = new DrawTable(tbFooter);
            dtFooter.BorderThickness = new Thickness(0, 1, 0, 0);
            dtFooter.FontSize = 12;
            dtFooter.FontFamily = new FontFamily("Segoe UI");
            dtFooter.FontWeight = FontWeights.Bold;

            dtFooter.AddColumn("", 6, TextAlignment.Center);
            dtFooter.AddColumn("", 6, TextAlignment.Center);
            // The label sits in the 15-wide Customer column so the five sums fall under their
            // month columns.
            dtFooter.AddColumn(string.Format("{0}:", documentText.GetString("GrandTotal")), 15, TextAlignment.Right);
            dtFooter.AddColumn(ReportItems.Sum(s => s.SubTotal).ToString(Format, Configuration.GetCultureInfo), 6, TextAlignment.Right);
            dtFooter.AddColumn(ReportItems.Sum(s => s.Tax).ToString(Format, Configuration.GetCultureInfo), 6, TextAlignment.Right);
            dtFooter.AddColumn(ReportItems.Sum(s => s.Total).ToString(Format, Configuration.GetCultureInfo), 7, TextAlignment.Right);
            dtFooter.AddColumn(ReportItems.Sum(s => s.Payments).ToString(Format, Configuration.GetCultureInfo), 6, TextAlignment.Right);
            dtFooter.AddColumn(ReportItems.Sum(s => s.Balance).ToString(Format, Configuration.GetCultureInfo), 6, TextAlignment.Right);
            dtFooter.AddNewRow();
            fd.Blocks.Add(tbFooter);

            // The final fixed step of the budget set in ReportQuerry.
            PerformStep();
            return fd;
        }
    }
}
