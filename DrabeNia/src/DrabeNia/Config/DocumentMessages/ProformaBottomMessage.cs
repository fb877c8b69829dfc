/*
 * Provides the editable closing line of a proforma, defaulting to a centred, bold 14-point
 * thank-you text in the document language. A stored RTF file loaded at construction replaces this
 * default. Otherwise the default is created on the first read of Document, kept in the shared
 * field, and written out by SaveDocument.
 */
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Shared;

namespace DrabeNia.Config.DocumentMessages
{
    public class ProformaBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public ProformaBottomMessage(IPaths paths, IConfigurationSettings settings)
            : base(paths, DrabeNia.Properties.Settings.Default.ProformaBottomMessage)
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
                   
                    Paragraph p1 = new Paragraph(){TextAlignment = TextAlignment.Center};
                    
                    Run message = new Run();
                    
                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 14;
                    message.FontWeight = FontWeights.Bold;
                    // The culture lookup behaves as in the other thank-you messages: an unknown
                    // language name throws, and a missing culture-specific entry falls back to its
                    // parent culture, then to the neutral resources.
                    message.Text = DrabeNia.Properties.MessageResources.ResourceManager.GetString("Thank_you_for_your_business", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));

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
