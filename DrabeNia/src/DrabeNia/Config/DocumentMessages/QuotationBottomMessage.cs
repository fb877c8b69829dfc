/*
 * Provides the editable closing line of a quotation, defaulting to a centred, bold 14-point
 * thank-you text in the document language. A stored RTF file loaded at construction takes
 * precedence. The default is built once, cached, and saved through the base class.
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
    public class QuotationBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public QuotationBottomMessage(IPaths paths, IConfigurationSettings settings)
            : base(paths, DrabeNia.Properties.Settings.Default.QuotationBottomMessage)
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
                   
                    Paragraph p1 = new Paragraph(){TextAlignment = TextAlignment.Center  };
                    
                    Run message = new Run();
                    
                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 14;
                    message.FontWeight = FontWeights.Bold;
                    // An unknown TextOnDocumentsLanguage name makes GetCultureInfo throw before
                    // any text is set.
                    message.Text = DrabeNia.Properties.MessageResources.ResourceManager.GetString("Thank_you_for_your_business", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));

                    p1.Inlines.Add(message);
                    

                    // LineHeight is set on the document and inherited by its paragraphs. At 10
                    // units it is below the 14-unit font size, so the lines sit closer than the
                    // text's own height.
                    flowDocument.LineHeight = 10;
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
