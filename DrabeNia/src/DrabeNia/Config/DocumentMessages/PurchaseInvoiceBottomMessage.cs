/*
 * Provides the editable closing text of a purchase invoice, backed by an RTF file named in
 * application settings. It needs no other settings, because its default is an empty bold 14-point
 * paragraph that is built once on the first read of Document.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Shared;

namespace DrabeNia.Config.DocumentMessages
{
    public class PurchaseInvoiceBottomMessage : DocumentMessage, IDocumentMessage
    {

        public PurchaseInvoiceBottomMessage(IPaths paths)
            : base(paths, DrabeNia.Properties.Settings.Default.PurchaseInvoiceBottomMessage)
        {
        }

        #region IDocumentMessage Members

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {

                    // The Name is set the same way as in the other invoice message documents.
                    flowDocument = new FlowDocument() { Name = "PurchaseInvoiceBottomMessage" };

                    Paragraph p1 = new Paragraph();

                    Run message = new Run();

                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 14;
                    message.FontWeight = FontWeights.Bold;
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
