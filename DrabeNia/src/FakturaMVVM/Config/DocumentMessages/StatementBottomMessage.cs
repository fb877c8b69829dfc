/*
 * Lazily creates the default statement footer, cached in the field so every read returns the same
 * FlowDocument. It is a left-aligned 14-point Segoe UI paragraph in regular weight with the same
 * localized thank-you resource that quotes use. Path joins the company folder with the file name
 * stored in settings for the statement footer.
 */
using FakturaMVVM.Properties;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class StatementBottomMessage : IDocumentMessage
    {
        private FlowDocument flowDocument;

        public FlowDocument DefaultDocument
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraph = new Paragraph() { TextAlignment = TextAlignment.Left };
                    Run run = new Run();
                    run.FontFamily = new FontFamily("Segoe UI");
                    run.FontSize = 14;
                    // GetCultureInfo throws CultureNotFoundException if the language setting names
                    // an unknown culture.
                    run.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", System.Globalization.CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));
                    paragraph.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraph);
                }
                return flowDocument;
            }
        }

        public string Path => System.IO.Path.Combine(Configuration.CompanyPath, FakturaMVVM.Properties.Settings.Default.StatementMessageBottom);
    }
}
