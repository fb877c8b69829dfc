/*
 * Supplies the default closing line for invoices, one centered bold 14-point paragraph with the
 * thank-you text, and the file path for an edited replacement. The text is looked up in the
 * message resources under the culture named by the documents-language setting. The document is
 * built on first read and then reused by that instance.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class InvoiceBottomMessage : IDocumentMessage
    {
        private FlowDocument flowDocument;
        public FlowDocument DefaultDocument
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();

                    Paragraph p = new Paragraph() { TextAlignment = TextAlignment.Center };
                    Run r = new Run();
                    r.FontFamily = new FontFamily("Segoe UI");
                    r.FontSize = 14;
                    r.FontWeight = FontWeights.Bold;
                    // The culture is taken from the setting, not from the UI culture, so this line
                    // follows the language chosen for documents.
                    r.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", System.Globalization.CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));

                    p.Inlines.Add(r);
                    flowDocument.Blocks.Add(p);
                }
                return flowDocument;
            }
        }

        public string Path
        {
            get { return System.IO.Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.MessageBottomFileName); }
        }
    }
}
