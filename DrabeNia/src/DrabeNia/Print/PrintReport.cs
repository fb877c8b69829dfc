/*
 * Wraps an already built report so it can go through the same print path as documents. The only
 * template offered is named after the report title. The flow document is taken directly from the
 * report instead of being loaded from a layout. No logo is shown, the subject is empty, and the
 * receiver is the configured sender address. Document is never set here.
 */
using DrabeNia.Data.Model;
using DrabeNia.Print.ViewModel;
using DrabeNia.Reports;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Linq;
using DrabeNia.Abstract;

namespace DrabeNia.Print
{
    public class PrintReport : IPrintDocument
    {
        #region Constructors
        public PrintReport(ReportBase reportBase, ISettings settings)
        {
            this.reportBase = reportBase;
            this.settings = settings;
            printTemplates = new List<TemplateName>();
            // This is the single choice, so SelectedTemplate always falls back to it.
            printTemplates.Add(new TemplateName { Name = this.reportBase.ReportTitle, Template = PrintTemplate.Report });
        }
        #endregion
        #region Properties
        public string FileName { get { return reportBase.ReportTitle; } }
        public List<TemplateName> PrintTemplates { get { return printTemplates; } }
        public bool ShowLogo { get { return false; } }
        /// <summary>
        /// The configured sender address is used as the receiver, since a report has no customer.
        /// </summary>
        public string EmailReceivier { get { return settings.Configuration.EmailSender; } }
        public string EmailSubject { get { return string.Empty; } }

        /// <summary>
        /// Left null because a report is not tied to a document; the protected setter lets only
        /// this type or subclasses assign it.
        /// </summary>
        public IDocument Document { get; protected set; }
        #endregion
        #region Methods
        public FlowDocument GetSelectedFlowDocument()
        {
            return reportBase.Flowdocument;
        }
        public TemplateName SelectedTemplate
        {
            get
            {
                if (selectedTemplate == null)
                {
                    // Defaults lazily to the single report template. Unlike document printing, the
                    // setter below stores the choice only in this instance and not in settings.
                    selectedTemplate = PrintTemplates.First();
                }
                return selectedTemplate;
            }
            set { selectedTemplate = value; }
        }
        #endregion
        #region Fields
        private ReportBase reportBase;
        private ISettings settings;
        private List<TemplateName> printTemplates;
        private TemplateName selectedTemplate;
        #endregion
    }
}
