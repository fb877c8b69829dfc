/*
 * Produces the default statement header and the file path for a company's saved header. The header
 * is a right-aligned, bold 14-point line made of the localized "statement of account" text
 * followed by today's date.
 */
using FakturaMVVM.Properties;
using System;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace FakturaMVVM.Config.DocumentMessages
{
    public class StatementTopMessage : IDocumentMessage
    {
        private FlowDocument flowDocument;

        public FlowDocument DefaultDocument
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph paragraph = new Paragraph() { TextAlignment = TextAlignment.Right };
                    Run run = new Run();
                    run.FontFamily = new FontFamily("Segoe UI");
                    run.FontSize = 14;
                    run.FontWeight = System.Windows.FontWeights.Bold;
                    
                    // The date is captured when the document is first built, not on each read.
                    // ToShortDateString formats it with the current thread culture rather than the
                    // document language setting, so the label and the date can follow different
                    // cultures.
                    run.Text = string.Format("{0} {1}",MessageResources.ResourceManager.GetString("Statement_of_account", System.Globalization.CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage)),System.DateTime.Today.ToShortDateString());
                    paragraph.Inlines.Add(run);
                    flowDocument.Blocks.Add(paragraph);
                }
                return flowDocument;
            }
        }

        public string Path => System.IO.Path.Combine(Configuration.CompanyPath, FakturaMVVM.Properties.Settings.Default.StatementMessageTop);
    }
}
