/*
 * Provides the editable opening text of a purchase invoice. A stored RTF file is preferred.
 * Otherwise the first read of Document builds an empty bold 16-point paragraph and caches it, and
 * SaveDocument persists the result.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Shared;

namespace DrabeNia.Config.DocumentMessages
{
    public class PurchaseInvoiceTopMessage : DocumentMessage, IDocumentMessage
    {

        public PurchaseInvoiceTopMessage(IPaths paths)
            : base(paths, DrabeNia.Properties.Settings.Default.PurchaseInvoiceTopMessage)
        {
        }

        #region IDocumentMessage Members

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {

                    flowDocument = new FlowDocument() { Name = "PurchaseInvoiceTopMessage" };

                    Paragraph p1 = new Paragraph();

                    Run message = new Run();

                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 16;
                    message.FontWeight = FontWeights.Bold;
                    // The default starts blank; only content saved later gives this message text.
                    message.Text = string.Empty;

                    p1.Inlines.Add(message);



                    flowDocument.Blocks.Add(p1);



                }
                return flowDocument;
            }
        }
        public void SaveDocument()
        {
            saveDocument();
        }

        #endregion

        #region Private Methods
        #endregion
    }
}
