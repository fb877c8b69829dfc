/*
 * Provides the editable closing line of an account statement. The default is a left-aligned,
 * normal-weight 14-point thank-you text in the document language. A file loaded by the base
 * constructor replaces this default. Otherwise the default is built once on the first read of
 * Document and then cached for saving.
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
    public class StatementBottomMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public StatementBottomMessage(IPaths paths, IConfigurationSettings settings)
            : base(paths, DrabeNia.Properties.Settings.Default.StatementMessageBottom)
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
                   
                    // Unlike the other thank-you messages, this one is left-aligned and not bold,
                    // because no FontWeight is set on the run.
                    Paragraph p1 = new Paragraph(){TextAlignment  = TextAlignment .Left  };
                    
                    Run message = new Run();
                    
                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 14;
                    // The document-language lookup throws for an unknown culture name and
                    // otherwise falls back through parent cultures.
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
