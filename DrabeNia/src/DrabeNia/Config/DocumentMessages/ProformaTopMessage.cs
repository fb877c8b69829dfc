/*
 * Provides the editable opening text of a proforma. With no stored file, the first read of
 * Document yields a single bold 16-point run with no text, which is then cached. A stored file
 * loaded by the base constructor is returned instead, and SaveDocument writes the current content
 * to that file's path.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Shared;

namespace DrabeNia.Config.DocumentMessages
{
    public class ProformaTopMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public ProformaTopMessage(IPaths paths, IConfigurationSettings settings)
            : base(paths, DrabeNia.Properties.Settings.Default.ProformaTopMessage)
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
                    // With no text, the default shows nothing until the user types.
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
