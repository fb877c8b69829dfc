/*
 * Builds a sales report that groups invoice totals into month, quarter or year sections and lists
 * each invoice inside its section, with a grand total at the end. LoadReport stores the filter and
 * sets up the column layout. CreateFlowReport is hooked to the base CreateReport event. It runs
 * the grouping query into ReportItems, has the Report build one table per section under a heading,
 * and then fills and appends the grand total row. Progress is reported through PerformStep, with
 * the step count worked out in ReportQuerry.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings;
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
    public class SalesByInvoiceNumberReport : ReportBase
    {
        /// <summary>
        /// Passed to the Report created in LoadReport.
        /// </summary>
        private IDrawTable draw;

        /// <summary>
        /// Holds the columns and generated tables, and is replaced on each LoadReport call.
        /// </summary>
        private DrabeNia.Reports.Columns.Report report;

        /// <summary>
        /// Decides whether credit invoice numbers get the "(C)" suffix in GetDetailItems.
        /// </summary>
        private CreditInvoiceSettings creditInvoiceSettings;

        /// <summary>
        /// Filled by ReportQuerry with one item per section; CreateFlowReport reads it for headings
        /// and grand totals.
        /// </summary>
        private List<ReportItem> ReportItems;

        public SalesByInvoiceNumberReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable, CreditInvoiceSettings creditInvoiceSettings) : base(repository, settings, documentText)
        {
            draw = drawTable;
            // CreateFlowReport runs whenever the base raises CreateReport.
            CreateReport += CreateFlowReport;
            this.creditInvoiceSettings = creditInvoiceSettings;
        }

        public override string ReportTitle => documentText.GetString("SalesByInvoiceNo");

        private void ReportQuerry()
        {
            // The group key is the row name, the year and a period key. The period key is the
            // month for month grouping, the GetQuarter result for quarter grouping, or 0
            // otherwise. Because year is always in the key, rows from different years stay in
            // separate sections even with no grouping; for example, a May sale under month
            // grouping gets period key 5.
            var mapping =
               from f in
                   (from d in BaseTotals
                    select new
                    {
                        d,
                        rowname = GetMonthOrQuarter(d.Document.SaleDate),
                        year = d.Document.SaleDate.Year,
                        month = filter.GroupBy == GroupByReport.Month
                            ? d.Document.SaleDate.Month
                            : filter.GroupBy == GroupByReport.Quarter
                                ? d.Document.SaleDate.GetQuarter()
                                : 0
                    })
               group f by new
               {
                   f.rowname,
                   f.year,
                   f.month,
               } into g
               select new ReportItem
               {
                   RowName = g.Key.rowname,
                   Month = g.Key.month,
                   Year = g.Key.year,
                   SubTotal = g.Sum(s => s.d.SubTotal),
                   Tax = g.Sum(s => s.d.Tax),
                   Tax2 = g.Sum(s => s.d.Tax2),
                   Tax3 = g.Sum(s => s.d.Tax3),
                   Total = g.Sum(s => s.d.Total),
                   Payments = g.Sum(s => s.d.Payments),
                   Balance = g.Sum(s => s.d.Total) - g.Sum(s => s.d.Payments),
                   Details = GetDetailItems(g.Key.year, g.Key.month)
               };

            // Progress steps come from this call, one per GetDetailItems call, one before
            // GenerateItems, one per table, and one after the grand total, so the total is sized
            // from Months plus three fixed steps.
            StepsQuantity = Months.Count() + 3;
            // For example, if Months has 12 entries, StepsQuantity is 15 and each step adds about
            // 6.67.
            StepValue = 100f / StepsQuantity;
            PerformStep();

            // The query is deferred, so GetDetailItems and its PerformStep calls run only inside
            // ToList below. Reverse flips only the order of the groups; the rows inside each group
            // keep the order from GetOrderedDetailItems.
            if (Descending)
            {
                ReportItems = mapping.Reverse().ToList();
            }
            else
            {
                ReportItems = mapping.ToList();
            }
        }

        /// <summary>
        /// Keeps the rows of BaseTotals that fall in the given year and period, and with NoGropuing
        /// it keeps every row of the year. It then merges rows that share a sale date, invoice
        /// number and customer into one line with summed amounts. Each document's CustomerId must
        /// match a customer in CustomerRepository, because First throws when nothing matches.
        /// </summary>
        private List<DetailItem> GetDetailItems(int year, int month)
        {
            PerformStep();

            var list = (from d in BaseTotals
                        let _customer = _repository.CustomerRepository.Collection.Where(s => s.Id == d.Document.CustomerId).First()
                        where d.Document.SaleDate.Year == year &&
                        ((filter.GroupBy == GroupByReport.Month
                        && d.Document.SaleDate.Month == month)
                        || (filter.GroupBy == GroupByReport.Quarter
                        && d.Document.SaleDate.GetQuarter() == month)
                        || filter.GroupBy == GroupByReport.NoGropuing)
                        select new
                        {
                            d,
                            rowname = d.Document.SaleDate,
                            InvoiceNumber = d.Document.Type == DocumentType.CreditInvoice && creditInvoiceSettings.CreditNumerationLinkedToInvoice ?
                                $"{d.Document.Number.ConvertToNumber()} ({"C"})" : d.Document.Number.ConvertToNumber(),
                            CustomerName = _customer.Name
                        } into f
                        group f.d by new
                        {
                            f.rowname,
                            f.InvoiceNumber,
                            f.CustomerName,
                        } into g
                        select new DetailItem
                        {
                            IssueDate = g.Key.rowname,
                            InvoiceNumber = g.Key.InvoiceNumber,
                            CustomerName = g.Key.CustomerName,
                            SubTotal = g.Sum(s => s.SubTotal),
                            Tax = g.Sum(s => s.Tax),
                            Tax2 = g.Sum(s => s.Tax2),
                            Tax3 = g.Sum(s => s.Tax3),
                            Total = g.Sum(s => s.Total),
                            Payments = g.Sum(s => s.Payments),
                            Balance = g.Sum(s => s.Total) - g.Sum(s => s.Payments)
                        }).ToList();

            // GetOrderedDetailItems decides the order of the rows inside each section.
            return GetOrderedDetailItems(list);
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            // Fills ReportItems, which the steps below depend on.
            ReportQuerry();

            PerformStep();
            report.GenerateItems(ReportItems);

            int index = 0;

            foreach (var item in report.TableItems)
            {
                // This assumes GenerateItems makes one table for each report item, in the same
                // order, so index picks the heading that belongs to the table.
                var text = new Paragraph(new Run($"{ReportItems[index++].RowName}")
                {
                    FontFamily = new FontFamily("Thaoma"),
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14
                });

                fd.Blocks.Add(text);
                fd.Blocks.Add(item);

                PerformStep();
            }

            // Counts how many optional tax columns are enabled, from 0 to 2.
            var count = 0;

            // These indexes must follow the column order set in LoadReport. Each optional tax
            // column shifts the later columns by one; with both enabled, Total is at 7, Payments
            // at 8 and Balance at 9.
            report.Columns[0].SetSummaryCell("");
            report.Columns[1].SetSummaryCell("");
            report.Columns[2].SetSummaryCell($"{documentText.GetString("GrandTotal")}:", TextAlignment.Right);
            // Grand totals add up the section totals in ReportItems; with no items each Sum gives
            // 0.
            report.Columns[3].SetSummaryCell(ReportItems.Sum(s => s.SubTotal).ToString(Format, settings.CultureInfo));
            report.Columns[4].SetSummaryCell(ReportItems.Sum(s => s.Tax).ToString(Format, settings.CultureInfo));

            // These checks must match the ones in LoadReport so the index points at the Tax2
            // column when it exists.
            if (settings.Configuration.UseTaxRate2)
            {
                report.Columns[5].SetSummaryCell(ReportItems.Sum(s => s.Tax2).ToString(Format, settings.CultureInfo));
                count++;
            }

            if (settings.Configuration.UseTaxRate3)
            {
                report.Columns[5 + count].SetSummaryCell(ReportItems.Sum(s => s.Tax3).ToString(Format, settings.CultureInfo));
                count++;
            }

            // With no optional tax columns, Total is at 5, Payments at 6 and Balance at 7.
            report.Columns[5 + count].SetSummaryCell(ReportItems.Sum(s => s.Total).ToString(Format, settings.CultureInfo));
            report.Columns[6 + count].SetSummaryCell(ReportItems.Sum(s => s.Payments).ToString(Format, settings.CultureInfo));
            report.Columns[7 + count].SetSummaryCell(ReportItems.Sum(s => s.Balance).ToString(Format, settings.CultureInfo));

            PerformStep();

            // Added after all section tables, so the grand total is the last block of the
            // document.
            fd.Blocks.Add(report.GenerateSummaryRow(ReportItems));

            return fd;
        }

        public override void LoadReport(IReportsFilter filter)
        {
            // The report and its columns are built here, so this must run before CreateFlowReport.
            this.filter = filter;

            // A fresh Report on each load keeps columns from earlier loads from piling up.
            report = new DrabeNia.Reports.Columns.Report(draw, settings);

            ReportColumns mapper = new ReportColumns(documentText, _repository, settings);

            // Date and number stay blank in each group's total row, and the customer column holds
            // the "Total:" label.
            report.AddColumn(mapper.Date, new ReportCell() { Value = "" });
            report.AddColumn(mapper.Number, new ReportCell() { Value = "" });

            report.AddColumn(mapper.CustomerName,
                        new ReportCell()
                        {
                            Value = $"{documentText.GetString("Total")}:",
                            TextAlignment = TextAlignment.Right
                        });

            // The amount columns are added without a cell value, unlike the three columns above.
            report.AddColumn(mapper.SubTotal);
            report.AddColumn(mapper.TaxRate);

            // The optional tax columns go between Tax and Total, and the index arithmetic in
            // CreateFlowReport depends on this placement.
            if (settings.Configuration.UseTaxRate2)
            {
                report.AddColumn(mapper.TaxRate2);
            }

            if (settings.Configuration.UseTaxRate3)
            {
                report.AddColumn(mapper.TaxRate3);
            }

            report.AddColumn(mapper.Total);
            report.AddColumn(mapper.Payments);
            report.AddColumn(mapper.Balance);

            // Exposes the column set built here through the base columns field.
            columns = report.Columns;
        }
    }
}
