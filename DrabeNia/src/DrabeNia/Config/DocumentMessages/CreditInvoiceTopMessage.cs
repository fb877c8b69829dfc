/*
 * Builds the block placed at the top of credit invoices. On the first read of Document it creates
 * a FlowDocument with one paragraph holding a bold 16-point Segoe UI run, stores it in the
 * inherited flowDocument field and returns that instance from then on. SaveDocument passes the
 * work to the inherited saveDocument.
 */
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Shared;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DrabeNia.Config.DocumentMessages
{
    public class CreditInvoiceTopMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public CreditInvoiceTopMessage(IPaths paths, IConfigurationSettings settings)
            : base(paths, Settings.Default.CreditInvoiceTopMessage)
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

                    Paragraph paragraph = new Paragraph();

                    Run r = new Run();
                    r.FontFamily = new FontFamily("Segoe UI");
                    r.FontSize = 16;
                    r.FontWeight = FontWeights.Bold;
                    // The run starts with no text; the font settings above still govern any text
                    // placed in it.
                    r.Text = String.Empty;

                    paragraph.Inlines.Add(r);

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
