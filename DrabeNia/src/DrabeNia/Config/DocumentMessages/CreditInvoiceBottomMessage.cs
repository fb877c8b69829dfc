/*
 * Builds the closing block printed at the foot of credit invoices: one centred paragraph holding a
 * bold 14-point Segoe UI run whose text is the resource named Thank_you_for_your_business, looked
 * up in the culture named by TextOnDocumentsLanguage. The document is created on the first read of
 * Document and kept in the inherited flowDocument field, so later reads return that same object.
 * SaveDocument hands the work to the inherited saveDocument.
 */
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Shared;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DrabeNia.Config.DocumentMessages
{
    public class CreditInvoiceBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public CreditInvoiceBottomMessage(IPaths paths, IConfigurationSettings settings)
            : base(paths, Settings.Default.CreditInvoiceBottomMessage)
        {
            this.settings = settings;
        }

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();

                    Paragraph paragraph = new Paragraph() { TextAlignment = TextAlignment.Center };

                    Run r = new Run();
                    r.FontFamily = new FontFamily("Segoe UI");
                    r.FontSize = 14;
                    r.FontWeight = FontWeights.Bold;
                    // GetCultureInfo throws if the configured language name is not a known
                    // culture, so a bad setting fails the first build of the document.
                    r.Text = MessageResources.ResourceManager.GetString("Thank_you_for_your_business", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));

                    paragraph.Inlines.Add(r);

                    flowDocument.LineHeight = 10;
                    flowDocument.Blocks.Add(paragraph);
                }

                return flowDocument;
            }
        }

        public void SaveDocument()
        {
            saveDocument();
        }
    }
}
