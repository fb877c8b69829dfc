/*
 * Supplies an editable email signature as a FlowDocument and keeps it in an RTF file named in
 * application settings. When that file exists, the base constructor has already loaded it.
 * Otherwise the first read of Document builds a bold 14-point paragraph with the current company's
 * name and caches it. SaveDocument writes the cached or edited document back to the same path.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Shared;
using DrabeNia.Abstract;

namespace DrabeNia.Config.DocumentMessages
{
    public class EmailSignature : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;
        private ISession session;

        public EmailSignature(IPaths paths, IConfigurationSettings settings, ISession session)
            : base(paths, DrabeNia.Properties.Settings.Default.EmailSignature)
        {
            this.settings = settings;
            this.session = session;
        }

        #region IDocumentMessage Members

        public FlowDocument Document
        {
            get
            {
                // The default is built only here and only once, because the assignment below makes
                // later reads return the same instance.
                if (flowDocument == null)
                {
                    
                    flowDocument = new FlowDocument();
                   
                    Paragraph p1 = new Paragraph();
                    
                    Run message = new Run();
                    
                    message.FontFamily = new FontFamily("Segoe UI");
                    message.FontSize = 14;
                    message.FontWeight = FontWeights.Bold;


                    // The company name is taken from the session at build time and is not
                    // refreshed afterwards.
                    p1.Inlines.Add(GetRun(session.CurrentCompany.Name, FontWeights.Bold));
                    

                    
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
        /// <summary>
        /// Gives every run created by this class the same 14-point Segoe UI face, with only the
        /// weight varying.
        /// </summary>
        private Run GetRun(string text, FontWeight weight)
        {
            return new Run(text)
            {
                FontFamily = new FontFamily("Segoe UI"),
                FontSize = 14,
                FontWeight = weight
            };
        }
        #endregion
    }
}
