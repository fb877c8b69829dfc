/*
 * Supplies the default opening for proformas and the file path where an edited version is stored.
 * The default is a single bold 16-point run with empty text, so a proforma starts with no top
 * message until one is saved to the file. The document is built once per instance and then cached.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class ProformaTopMessage : IDocumentMessage
    {
        private FlowDocument flowDocument;
        public FlowDocument DefaultDocument
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();

                    Paragraph p = new Paragraph();
                    Run r = new Run();
                    r.FontFamily = new FontFamily("Segoe UI");
                    r.FontSize = 16;
                    r.FontWeight = FontWeights.Bold;
                    r.Text = String.Empty;

                    p.Inlines.Add(r);
                    flowDocument.Blocks.Add(p);
                }
                return flowDocument;
            }
        }

        public string Path
        {
            get { return System.IO.Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.ProformaTopMessage); }
        }
    }
}
