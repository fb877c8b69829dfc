/*
 * Builds a printable payments report. The constructor joins the filtered documents with their
 * payments, contractors and payment methods into rows sorted with the newest payment first, and
 * registers CreateFlowReport on CreateReport. That handler turns the rows into a six-column table
 * with one row per payment, closes it with the total of all amounts, and appends the table to the
 * FlowDocument it receives, reporting progress along the way.
 */
using FakturaMVVM.ExtensionMethods;
using FakturaMVVM.Model;
using FakturaMVVM.Print;
using FakturaMVVM.Translations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace FakturaMVVM.Reports
{
    public class PaymentsReport : ReportBase
    {
        /// <summary>
        /// One printed row per payment. Every field except Amount is already a string, so the table
        /// only copies them; Amount stays decimal so the summary row can add it up.
        /// </summary>
        public class PaymentItem
        {
            public string CustoemrName { get; set; }
            public string InvoiceNumber { get; set; }
            public string PaymentDate { get; set; }
            public string PaymentNote { get; set; }
            public decimal Amount { get; set; }
            public string Method { get; set; }
        }
        IEnumerable<PaymentItem> ReportItems;
        FlowDocument FlowReport { get; set; }
        public override PrintTemplate PrintTemplate => PrintTemplate.PaymentReport;
        public override string ReportTitle => documentText.GetString("PaymentsReport");

        public PaymentsReport(Interfaces.IFilter filter) : base(filter)
        {
            // These are inner joins. A document without payments, or whose contractor or payment
            // method has no match, yields no row. A document paid in three instalments yields
            // three rows sharing one invoice number. The query is deferred, so it runs only when
            // CreateFlowReport enumerates it.
            var items =
                                     from document in BaseDocuments
                                     join payment in FakturaModel.Payments.Collection on document.ID equals payment.DocumentID
                                     join contractor in FakturaModel.Contractors.Collection on document.ContractorID equals contractor.ID
                                     join method in FakturaModel.PaymentMethods.Collection on document.PaymentMethodID equals method.ID
                                     orderby payment.PaymentDate descending
                                     select new PaymentItem()
                                     {
                                         CustoemrName = contractor.Name,
                                         InvoiceNumber = document.NumberFormatted,
                                         PaymentDate = payment.PaymentDate.ToString("d"),
                                         PaymentNote = payment.Note,
                                         Amount = payment.Amount,
                                         Method = method.Name
                                     };
            ReportItems = items;
            CreateReport += CreateFlowReport;
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            Progress(10);
            Table Table1 = new Table { TextAlignment = TextAlignment.Center, CellSpacing = 0 };
            var report = new DrawTable(Table1);
            // Star widths are relative. The six widths add up to 47, so the customer column takes
            // 10/47 of the table, about a fifth. The cells in every row below must follow this
            // column order.
            report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("Customer"), width: 10, alignment: TextAlignment.Left);
            report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("InvoiceNumber"), width: 6, alignment: TextAlignment.Center);
            report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("PaymentDate"), width: 6, alignment: TextAlignment.Center);
            report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("Note"), width: 10, alignment: TextAlignment.Left);
            report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("Amount"), width: 7, alignment: TextAlignment.Right);
            report.AddColumn(setting: GridUnitType.Star, columnName: documentText.GetString("PaymentMethod"), width: 8, alignment: TextAlignment.Center);
            report.AddNewRow();
            Progress(20);
            // Border and weight are set before the rows they should style; the summary row
            // switches both again.
            report.BorderThickness = ItemBorder;
            report.FontWeight = FontWeights.Normal;
            foreach (var item in ReportItems)
            {
                report.AddRowCell(text: item.CustoemrName, alignment: TextAlignment.Left);
                report.AddRowCell(text: item.InvoiceNumber, alignment: TextAlignment.Center);
                report.AddRowCell(text: item.PaymentDate, alignment: TextAlignment.Center);
                report.AddRowCell(text: item.PaymentNote, alignment: TextAlignment.Left);
                // Amounts use the shared format string and the configured culture, so the summary
                // total below is formatted the same way.
                report.AddRowCell(text: item.Amount.ToString(format, Configuration.GetCultureInfo), alignment: TextAlignment.Right);
                report.AddRowCell(text: item.Method, alignment: TextAlignment.Center);
                report.AddNewRow();
            }
            Progress(60);
            report.BorderThickness = SummaryBorder;
            report.FontWeight = FontWeights.SemiBold;
            // The summary row still needs one cell per column: three blanks, the label under Note,
            // the sum under Amount and a blank under Method.
            report.AddRowCell(text: string.Empty, alignment: TextAlignment.Center);
            report.AddRowCell(text: string.Empty, alignment: TextAlignment.Center);
            report.AddRowCell(text: string.Empty, alignment: TextAlignment.Center);
            report.AddRowCell(text: string.Format("{0}:", documentText.GetString("Total")), alignment: TextAlignment.Right);
            // This enumerates ReportItems a second time, so the query runs again. With no payments
            // the sum is 0, so the table shows a zero total.
            report.AddRowCell(text: ReportItems.Sum(s => s.Amount).ToString(format, Configuration.GetCultureInfo), alignment: TextAlignment.Right);
            report.AddRowCell(text: string.Empty, alignment: TextAlignment.Center);
            report.AddNewRow();
            Progress(80);
            fd.Blocks.Add(Table1);
            Progress(100);
            return fd;
        }
    }
}
