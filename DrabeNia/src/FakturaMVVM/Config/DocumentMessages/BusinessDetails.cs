/*
 * Builds the fallback business-details block, a paragraph with the current company's name in bold
 * followed by its address, contact and tax number, and gives the file path where an edited version
 * of that block is kept. The paragraph is built once per instance and then cached, so later
 * changes to the current company do not appear in an instance already read.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class BusinessDetails : IDocumentMessage
    {
        private FlowDocument flowDocument;
        public FlowDocument DefaultDocument
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    flowDocument.Blocks.Add(GetCompanyDetails());
                }
                return flowDocument;
            }
        }

        public string Path
        {
            // The file sits in the current company's folder, under the name held in the
            // application settings.
            get { return System.IO.Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.BusinessDetailsFileName); }
        }

        /// <summary>
        /// Only non-empty fields get a line. For example, with address and contact empty and tax
        /// number "123", the inlines are the bold name, one LineBreak and then "123".
        /// </summary>
        private Paragraph GetCompanyDetails()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(GetRun(Configuration.CurrentCompany.Name, FontWeights.Bold));
            if (!String.IsNullOrEmpty(Configuration.CurrentCompany.Address))
            {
                paragraph.Inlines.Add(new LineBreak());
                paragraph.Inlines.Add(GetRun(Configuration.CurrentCompany.Address, FontWeights.Normal));
            }
            if (!String.IsNullOrEmpty(Configuration.CurrentCompany.Contact))
            {
                paragraph.Inlines.Add(new LineBreak());
                paragraph.Inlines.Add(GetRun(Configuration.CurrentCompany.Contact, FontWeights.Normal));
            }
            if (!String.IsNullOrEmpty(Configuration.CurrentCompany.TaxNumber))
            {
                paragraph.Inlines.Add(new LineBreak());
                paragraph.Inlines.Add(GetRun(Configuration.CurrentCompany.TaxNumber, FontWeights.Normal));
            }

            return paragraph;
        }

        /// <summary>
        /// Every run uses the same font family and size, so the name and the detail lines differ
        /// only in weight.
        /// </summary>
        private Run GetRun(string text, FontWeight weight)
        {
            return new Run(text)
            {
                FontFamily = new FontFamily("Segoe UI"),
                FontSize = 14,
                FontWeight = weight
            };
        }
    }
}
