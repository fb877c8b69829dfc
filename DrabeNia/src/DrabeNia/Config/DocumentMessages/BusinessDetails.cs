/*
 * Supplies an editable rich-text block headed by the current company's name and stores it as an
 * RTF file. The base constructor loads that file when one is found; otherwise the Document getter
 * builds a one-paragraph default on its first read and caches it in the shared flowDocument field.
 * SaveDocument then writes whatever that field holds back to the same path.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Modules.Settings;
using DrabeNia.Repositories;
using DrabeNia.Properties;
using DrabeNia.Shared;
using DrabeNia.Abstract;
namespace DrabeNia.Config.DocumentMessages
{
    public class BusinessDetails : DocumentMessage, IDocumentMessage
    {
        private IConfigurationSettings settings;
        private ISession session;

        /// <summary>
        /// The file name comes from application settings, and the base class resolves it to a full
        /// path before these fields are set.
        /// </summary>
        public BusinessDetails(IPaths paths, IConfigurationSettings settings, ISession session)
            : base(paths, DrabeNia.Properties.Settings.Default.BusinessDetailsFileName)
        { 
            this.settings = settings;
            this.session = session;

           
            
                       
        }

        #region IDocumentMessage Members

        public FlowDocument Document
        {
            get
            {
                // This is null only when the base constructor loaded no file, so a stored document
                // always wins over the default.
                if (flowDocument == null)
                {
                    flowDocument = new FlowDocument();
                    Paragraph p1 = new Paragraph();

                    Run businessName = new Run();
                    businessName.FontFamily = new FontFamily("Segoe UI");
                    businessName.FontSize = 14;
                    businessName.FontWeight = FontWeights.Bold;

                    // The company name is read once, when the default is built, so a later company
                    // change does not alter a cached or saved document.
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
        /// Returns a 14-point Segoe UI run in the given weight.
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
