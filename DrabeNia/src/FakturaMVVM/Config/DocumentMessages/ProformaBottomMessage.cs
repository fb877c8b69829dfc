/*
 * Supplies the default closing line for proformas, a centered bold 14-point paragraph with the
 * thank-you text localized to the documents-language setting. Its content matches the invoice
 * bottom message. Only the file path differs, so edits to the two are stored separately. The
 * document is built once per instance and then reused.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class ProformaBottomMessage : IDocumentMessage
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
                    r.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", System.Globalization.CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));

                    p.Inlines.Add(r);
                    flowDocument.Blocks.Add(p);
                }
                return flowDocument;
            }
        }

        public string Path
        {
            // The file name comes from the ProformaBottomMessage setting, which keeps this file
            // apart from the invoice bottom-message file.
            get { return System.IO.Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.ProformaBottomMessage); }
        }
    }
}
