/*
 * Supplies the default quote header as a lazily built FlowDocument with one empty, bold 16-point
 * Segoe UI run, plus the path under the company folder where an edited header is stored.
 */
using FakturaMVVM.Properties;
using System.Windows.Documents;
using System.Windows.Media;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class QuoteTopMessage : IDocumentMessage
    {
        private FlowDocument flowDocument;

        public FlowDocument DefaultDocument
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraph = new Paragraph();
                    Run run = new Run();
                    run.FontFamily = new FontFamily("Segoe UI");
                    run.FontSize = 16;
                    run.FontWeight = System.Windows.FontWeights.Bold;
                    // The run starts with no text, so a quote shows an empty header until someone
                    // writes one; the font settings are fixed before any text exists.
                    run.Text = string.Empty;
                    paragraph.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraph);
                }
                return flowDocument;
            }
        }

        public string Path => System.IO.Path.Combine(Configuration.CompanyPath,FakturaMVVM.Properties.Settings.Default.QuoteTopMessage);
    }
}
