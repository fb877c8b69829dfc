/*
 * Provides the editable heading of an account statement. By default it is right-aligned bold text
 * made of a translated label and today's date. A stored RTF file loaded by the base constructor
 * takes precedence over it. The default is built on the first read of Document and cached, so it
 * can be saved.
 */
using System;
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
    public class StatementTopMessage : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;

        public StatementTopMessage(IPaths paths, IConfigurationSettings settings)
            : base(paths, DrabeNia.Properties.Settings.Default.StatementMessageTop)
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
                   
                    Paragraph p1 = new Paragraph(){TextAlignment = TextAlignment .Right  };
                    
                    Run message = new Run();
                    
                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 14;
                    message.FontWeight = FontWeights.Bold;
                    // "{0} {1}" joins the label and the date with one space. The label uses the
                    // document-language culture, while ToShortDateString uses the thread's current
                    // culture. Because the default is built only when no file was loaded, a saved
                    // file keeps the date on which the default was built.
                    message.Text = string.Format("{0} {1}", DrabeNia.Properties.MessageResources.ResourceManager.GetString("Statement_of_account", CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage)),DateTime .Today.ToShortDateString ());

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
