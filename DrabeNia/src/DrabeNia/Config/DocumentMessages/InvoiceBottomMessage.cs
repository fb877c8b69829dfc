/*
 * Provides the editable closing line of an invoice. By default it is a centred, bold 14-point
 * thank-you text in the language chosen for documents. A file found by the base constructor takes
 * precedence; otherwise the default is built on the first read of Document, cached, and can be
 * saved as RTF through the base class.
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
    public class InvoiceBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public InvoiceBottomMessage( IPaths paths, IConfigurationSettings settings)
            : base(paths, DrabeNia.Properties.Settings.Default.MessageBottomFileName)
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
                    
                    flowDocument = new FlowDocument() { Name = "InvoiceBottomMessage" };
                   
                    Paragraph p1 = new Paragraph(){TextAlignment = TextAlignment .Center  };
                    
                    Run message = new Run();
                    
                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 14;
                    message.FontWeight = FontWeights.Bold;
                    // The resource is looked up in the culture named by TextOnDocumentsLanguage,
                    // and CultureInfo.GetCultureInfo throws CultureNotFoundException for an
                    // unknown name. ResourceManager falls back through parent cultures, so "fr-BE"
                    // tries fr-BE, then fr, then the neutral resources.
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
