/*
 * Builds the default footer for a quote, once per instance, and gives the file path where a
 * company's own version is kept. The footer is a single centred paragraph with one bold 14-point
 * Segoe UI run holding the localized thank-you text. The language is read from the
 * document-language setting on first access, so later changes to that setting do not alter a
 * document that has already been built.
 */
using FakturaMVVM.Properties;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class QuoteBottomMessage : IDocumentMessage
    {
        private FlowDocument flowDocument;

        public FlowDocument DefaultDocument
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraph = new Paragraph() { TextAlignment = TextAlignment.Center };
                    Run run = new Run();
                    run.FontFamily = new FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = System.Windows.FontWeights.Bold;
                    run.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", System.Globalization.CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));
                    paragraph.Inlines.Add(run);
                    flowDocument.LineHeight = 10;
                    flowDocument.Blocks.Add(paragraph);
                }
                return flowDocument;
            }
        }

        public string Path => System.IO.Path.Combine(Configuration.CompanyPath, FakturaMVVM.Properties.Settings.Default.QuoteBottomMessage);
    }
}
