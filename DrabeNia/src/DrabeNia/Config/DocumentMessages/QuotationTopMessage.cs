/*
 * Provides the editable opening text of a quotation. If no stored RTF file was loaded, the first
 * read of Document creates an empty bold 16-point paragraph, caches it in the shared field, and
 * returns the same instance on later reads. SaveDocument writes that instance to the file path.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Shared;

namespace DrabeNia.Config.DocumentMessages
{
    public class QuotationTopMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public QuotationTopMessage(IPaths paths, IConfigurationSettings settings)
            : base(paths, DrabeNia.Properties.Settings.Default.QuotationTopMessage)
        {
            this.settings = settings;
        }

        #region IDocumentMessage Members

        public FlowDocument Document
        {
            get
            {
                if (flowDocument == null)
                {
                    
                    flowDocument = new FlowDocument();
                   
                    Paragraph p1 = new Paragraph();
                    
                    Run message = new Run();
                    
                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 16;
                    message.FontWeight = FontWeights.Bold;
                    // An empty default means a quotation shows no opening text until some is
                    // entered and saved.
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

        
    }
}
