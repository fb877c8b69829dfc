/*
 * Supplies the default opening line for invoices, one bold 16-point paragraph holding the
 * top-message text from the document settings, and the file path where an edited version is
 * stored. The document is built on first read and then cached, so a later change to that setting
 * does not reach an instance already read.
 */
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class InvoiceTopMessage : IDocumentMessage
    {
        private FlowDocument flowDocument;
        public FlowDocument DefaultDocument
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();

                    // The paragraph keeps the default alignment, unlike the centered bottom
                    // messages.
                    Paragraph p = new Paragraph();
                    Run r = new Run();
                    r.FontFamily = new FontFamily("Segoe UI");
                    r.FontSize = 16;
                    r.FontWeight = FontWeights.Bold;
                    r.Text = Configuration.DocumentSettings.MessageTop;

                    p.Inlines.Add(r);
                    flowDocument.Blocks.Add(p);
                }
                return flowDocument;
            }
        }

        public string Path
        {
            get { return System.IO.Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.MessageTopFileName); }
        }
    }
}
