/*
 * Builds a month-by-month sales report from BaseTotals, rows that each belong to a document and
 * carry subtotal, tax and payments. ReportQuerry groups the rows by issue year and month, and for
 * each month GetDetailItems groups them again by customer. CreateFlowReport then prints a heading
 * and a table per month, with one row per customer and a month total row. It finishes with a
 * grand-total table summed over the months. PerformStep calls in all three methods advance the
 * progress as this runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using FakturaMVVM.Print;
using System.Windows;
using FakturaMVVM.Model;
using System.Windows.Media;
using System.Globalization;

namespace FakturaMVVM.Reports
{
    public class SalesByCustomersReport : ReportBase
    {
        public override PrintTemplate PrintTemplate
        {
            get
            {
                return  PrintTemplate.SalesByCustomerReport;
            }
        }

        public override string ReportTitle
        {
            get { return documentText.GetString("SalesByCustomers"); }
        }

        public SalesByCustomersReport()
        {
            this.CreateReport += new Func<FlowDocument, FlowDocument>(this.CreateFlowReport);
        }

        /// <summary>
        /// Month groups in the order their first row appears in BaseTotals; no sorting is applied.
        /// </summary>
        List<ReportItem> ReportItems;

        void ReportQuerry()
        {
            // The key carries the printed label, made of the year and the month name in the
            // configured document language. It also holds the numeric Year and Month, which
            // GetDetailItems filters on.
            var gr = BaseTotals.GroupBy(c => new { MonthYear = string.Format("{0} {1}", c.Document.IssueDate.Year, c.Document.IssueDate.ToString("MMMM", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))), Year = c.Document.IssueDate.Year, Month = c.Document.IssueDate.Month });


            // Subtotal, tax and payments are summed over every row, but Total takes each
            // document's total once from its first row, since several rows can share a document.
            // For example, two rows of one document totalling 120.00 add 120.00, not 240.00.
            // Invoices are counted as distinct document IDs, and Balance is that Total less
            // payments.
            var list = gr.Select(g => new ReportItem
            {
                RowName = g.Key.MonthYear,
                Month = g.Key.Month,
                Year = g.Key.Year,
                InvoicesCount = g.
                                 Select(s => s.Document.ID).
                                 Distinct().
                                 Count(),
                SubTotal = g.Sum(s => s.SubTotal),
                Tax = g.Sum(s => s.Tax),
                Total = g.GroupBy(s => s.Document.ID).Sum(d => d.First().Document.Total),
                Payments = g.Sum(s => s.Payments),
                Balance = g.GroupBy(s => s.Document.ID).Sum(d => d.First().Document.Total) - g.Sum(s => s.Payments),
                Details = GetDetailItems(g.Key.Year, g.Key.Month),

            });

            // Sized as the count of Months plus three: the step just below, the one
            // CreateFlowReport takes after this method returns and the final one. The rest come
            // from GetDetailItems, once per month group.
            StepsQuantity = Months.Count() + 3;
            StepValue = 100 / StepsQuantity;
            PerformStep();

            // The Select above is deferred, so GetDetailItems and its PerformStep run only here,
            // once per month, after the step already taken.
            ReportItems = list.ToList();

        }

        /// <summary>
        /// Re-filters BaseTotals to one year and month and groups by contractor ID and customer
        /// name together, so one contractor under two names gives two rows. The totals follow the
        /// same once-per-document rule as the month rows.
        /// </summary>
        List<DetailItem> GetDetailItems(int year, int month)
        {
            PerformStep();
            return BaseTotals.
                Where(c => c.Document.IssueDate.Year == year && c.Document.IssueDate.Month == month).
                GroupBy(c => new { ContractorID = c.Document.ContractorID, CustomerName = c.Document.CustomerName }).
                Select(g => new DetailItem
                {
                    CustomerName = g.Key.CustomerName,
                    InvoicesCount = g.
                                 Select(s => s.Document.ID).
                                 Distinct().
                                 Count(),
                    SubTotal = g.Sum(s => s.SubTotal),
                    Tax = g.Sum(s => s.Tax),
                    Total = g.GroupBy(s => s.Document.ID).Sum(d => d.First().Document.Total),
                    Payments = g.Sum(s => s.Payments),
                    Balance = g.GroupBy(s => s.Document.ID).Sum(d => d.First().Document.Total) - g.Sum(s => s.Payments)



                }).ToList();
        }

        FlowDocument CreateFlowReport(FlowDocument fd)
        {

            ReportQuerry();
            PerformStep();

            foreach (var item in ReportItems)
            {

                Table table = new Table { TextAlignment = TextAlignment.Center, CellSpacing = 0 };
              
                // Each month starts with its label as a heading paragraph above its table.
                Paragraph p = new Paragraph(new Run(string.Format("{0}", item.RowName)) { FontFamily = new FontFamily("Thaoma"), FontWeight = FontWeights.SemiBold, FontSize = 14 });
                fd.Blocks.Add(p);

    
                DrawTable dt = new DrawTable(table);
                dt.AddColumn(documentText.GetString("Name"), 20, TextAlignment.Left);
                dt.AddColumn(documentText.GetString("Invoices"), 6, TextAlignment.Center);
                dt.AddColumn(documentText.GetString("SubTotal"), 10, TextAlignment.Right);
                // The tax column is headed with the name of the default or first tax rate, while
                // its figures are the summed Tax of the rows.
                dt.AddColumn(FakturaModel.TaxRates.DefaultOrFirst().Name, 10, TextAlignment.Right);
                dt.AddColumn(documentText.GetString("Total"), 10, TextAlignment.Right);
                dt.AddColumn(documentText.GetString("Payments"), 10, TextAlignment.Right);
                dt.AddColumn(documentText.GetString("Balance"), 10, TextAlignment.Right);
                dt.AddNewRow();

                dt.BorderThickness = ItemBorder;
                dt.FontWeight = FontWeights.Normal;
                
                // One row per customer of the month, in the order GetDetailItems grouped them.
                foreach (var det in item.Details)
                {
                    dt.AddRowCell(det.CustomerName, TextAlignment.Left);
                    dt.AddRowCell(det.InvoicesCount.ToString(), TextAlignment.Center);
                    dt.AddRowCell(det.SubTotal.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(det.Tax.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(det.Total.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(det.Payments.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddRowCell(det.Balance.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                    dt.AddNewRow();
                }

                // The month total row switches to SummaryBorder and semibold and prints the
                // month-level figures computed in ReportQuerry.
                dt.BorderThickness = SummaryBorder;
                dt.FontWeight = FontWeights.SemiBold;
                dt.AddRowCell(string.Format("{0}:", documentText.GetString("Total")), TextAlignment.Right);
                dt.AddRowCell(item.InvoicesCount.ToString(), TextAlignment.Center);
                dt.AddRowCell(item.SubTotal.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Tax.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Total.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Payments.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddRowCell(item.Balance.ToString(Format, Configuration.GetCultureInfo), TextAlignment.Right);
                dt.AddNewRow();


                fd.Blocks.Add(table);
            }
            // Grand totals get their own table whose header cells form the single row. Its widths
            // 20, 6, 10, 10, 10, 10, 10 match the month tables, so the figures line up.
            Table summaryTable = new Table {TextAlignment = TextAlignment.Center, CellSpacing = 0 };
            DrawTable summary = new DrawTable(summaryTable);
                
            summary.BorderThickness = new Thickness(0, 1, 0, 0);
            summary.FontSize = 12;
            summary.FontFamily = new FontFamily("Segoe UI");
            summary.FontWeight = FontWeights.Bold;

            summary.AddColumn(string.Format("{0}", documentText.GetString("GrandTotal")), 20, TextAlignment.Right);
            // Sums the month figures; with no months every total prints as 0.
            summary.AddColumn(ReportItems.Sum(s => s.InvoicesCount).ToString(), 6, TextAlignment.Center);
            summary.AddColumn(ReportItems.Sum(s => s.SubTotal).ToString(Format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            summary.AddColumn(ReportItems.Sum(s => s.Tax).ToString(Format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            summary.AddColumn(ReportItems.Sum(s => s.Total).ToString(Format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            summary.AddColumn(ReportItems.Sum(s => s.Payments).ToString(Format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            summary.AddColumn(ReportItems.Sum(s => s.Balance).ToString(Format, Configuration.GetCultureInfo), 10, TextAlignment.Right);
            summary.AddNewRow();

            fd.Blocks.Add(summaryTable);
            
            // Final progress step once the whole document is built.
            PerformStep();
            return fd;
        }

    }

    public class ItemDate
    {
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
    }
}
