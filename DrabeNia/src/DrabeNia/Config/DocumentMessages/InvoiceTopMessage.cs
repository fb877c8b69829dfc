/*
 * Provides the editable opening text of an invoice. Its default text comes from
 * IDocumentSettings.MessageTop, shown in bold 16-point Segoe UI. A stored RTF file loaded by the
 * base constructor wins over that default. The default is built only on the first read of Document
 * and is then cached for saving.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Shared;

namespace DrabeNia.Config.DocumentMessages
{
    public class InvoiceTopMessage : DocumentMessage, IDocumentMessage
    {
        private IDocumentSettings documentSettings;

        public InvoiceTopMessage(IPaths paths,IDocumentSettings documentSettings)
            : base(paths, DrabeNia.Properties.Settings.Default.MessageTopFileName)
        {
            this.documentSettings = documentSettings;
        }

        #region IDocumentMessage Members

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    
                    flowDocument = new FlowDocument() { Name = "InvoiceTopMessage" };
                   
                    Paragraph p1 = new Paragraph();
                    
                    Run message = new Run();
                    
                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 16;
                    message.FontWeight = FontWeights.Bold;
                    // MessageTop is copied once, so later changes to that setting do not reach a
                    // document that is already built or saved.
                    message.Text = documentSettings.MessageTop ;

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
