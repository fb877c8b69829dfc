/*
 * Builds the print options for one sale or purchase document, or for a customer statement, and
 * turns the chosen option into a bound FlowDocument. The constructor fills the template list from
 * the source: numbered layouts for documents, with a packing slip added for sales, or a single
 * statement layout for a filter. SelectedTemplate resolves lazily from saved configuration and
 * writes changes back to it. FileName and the email fields are derived from the same source.
 * GetSelectedFlowDocument loads the XAML layout for the selected template and sets its DataContext
 * to a view model taken from the locator.
 */
using DrabeNia.Abstract;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Sales;
using DrabeNia.Modules.Settings;
using DrabeNia.Print.ViewModel;
using DrabeNia.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.Windows.Threading;

namespace DrabeNia.Print
{
    public class PrintDocument : IPrintDocument
    {
        #region Constructors

        public PrintDocument(IDocument document, ISettings settings, IViewModelLocator locator)
        {
            this.settings = settings;
            this.locator = locator;
            Document = document;
            printTemplates = new List<TemplateName>();
            // Every document gets the five numbered layouts, each named with the localized
            // template word followed by 1 to 5.
            printTemplates.Add(new TemplateName { Name = string.Format("{0} 1", Resources.PrintTemplate), Template = PrintTemplate.PrintTemplate1 });
            printTemplates.Add(new TemplateName { Name = string.Format("{0} 2", Resources.PrintTemplate), Template = PrintTemplate.PrintTemplate2 });
            printTemplates.Add(new TemplateName { Name = string.Format("{0} 3", Resources.PrintTemplate), Template = PrintTemplate.PrintTemplate3 });
            printTemplates.Add(new TemplateName { Name = string.Format("{0} 4", Resources.PrintTemplate), Template = PrintTemplate.PrintTemplate4 });
            printTemplates.Add(new TemplateName { Name = string.Format("{0} 5", Resources.PrintTemplate), Template = PrintTemplate.PrintTemplate5 });
            // Only sale documents can print a packing slip, so purchase documents never offer that
            // option.
            if (document is ISaleDocument)
            {
                printTemplates.Add(new TemplateName { Name = Resources.PackingSlip, Template = PrintTemplate.PackingSlip });
            }
            emailSubject = settings.Configuration.EmailSubject;
            // document.Customer is dereferenced here, so a document passed in must carry a
            // customer.
            emailReceivier = document.Customer.Email;
        }
        /// <summary>
        /// A statement source offers only the Statement template and leaves Document null, so the
        /// document-based branches below are reached only through document instances.
        /// </summary>
        public PrintDocument(IFilter filter, ISettings settings, IViewModelLocator locator)
        {
            this.settings = settings;
            this.locator = locator;
            printTemplates = new List<TemplateName>();
            printTemplates.Add(new TemplateName { Name = Resources.Statement, Template = PrintTemplate.Statement });
            this.filter = filter;
            fileName = filter.Contractor.Name;
            emailSubject = settings.DocumentSettings.StatementTitle;
            emailReceivier = filter.Contractor.Email;
        }

        #endregion
        #region Properties

        public List<TemplateName> PrintTemplates { get { return printTemplates; } }
        /// <summary>
        /// Recomputed on every read from the current SelectedTemplate, overwriting the cached
        /// fileName field each time.
        /// </summary>
        public string FileName
        {
            get
            {
                if (SelectedTemplate.Template == PrintTemplate.PackingSlip)
                {
                    fileName = Document.Customer.Name;

                }

                else if (SelectedTemplate.Template == PrintTemplate.Statement)
                {
                    fileName = filter.Contractor.Name;
                }
                else
                {
                    // For a sale with purchase order "PO7", this yields the converted document
                    // number, then " (customer name)", then " (PO7)"; an empty order or reference
                    // number adds nothing.
                    var sb = new StringBuilder();
                    sb.Append(Document.Number.ConvertToNumber()).Append(" (" + Document.Customer.Name + ")");
                    if (Document is ISaleDocument && !string.IsNullOrEmpty((Document as ISaleDocument).PurchaseOrder))
                    {
                        sb.Append(" (" + (Document as ISaleDocument).PurchaseOrder + ")");
                    }
                    if (Document is IPurchaseDocument && !string.IsNullOrEmpty((Document as IPurchaseDocument).ReferenceNumber))
                    {
                        sb.Append(" (" + (Document as IPurchaseDocument).ReferenceNumber + ")");
                    }
                    fileName = sb.ToString();
                }
                return fileName;
            }
        }
        /// <summary>
        /// Resolved once, on first read: by saved template ID when no external template name is
        /// configured, otherwise by that name.
        /// </summary>
        public TemplateName SelectedTemplate
        {
            get
            {
                try
                {
                    if (selectedTemplate == null)
                    {
                        if (string.IsNullOrEmpty(settings.Configuration.ExternalTemplateName))
                        {
                            // Single throws when no entry, or more than one, has the saved ID. The
                            // catch then returns the first entry without storing it, so every
                            // later read tries again.
                            selectedTemplate = printTemplates.Single(s => (int)s.Template == settings.Configuration.PrintTemplateID);
                        }
                        else
                        {
                            // The first template whose display name contains the configured text
                            // wins, so a short value can match several names.
                            selectedTemplate = printTemplates.First(s => s.Name.Contains(settings.Configuration.ExternalTemplateName));
                        }
                    }
                    return selectedTemplate;
                }
                catch
                {
                    return printTemplates.First();
                }
            }
            // Saves the choice as the template ID and clears the external name, so the next
            // instance resolves by ID.
            set
            {
                settings.Configuration.PrintTemplateID = (int)value.Template;
                settings.Configuration.ExternalTemplateName = string.Empty;
                selectedTemplate = value;
            }
        }
        public bool ShowLogo { get { return true; } }
        public string EmailReceivier { get { return emailReceivier; } }
        public string EmailSubject { get { return emailSubject; } }

        #endregion
        #region Methods
        public IDocument Document { get; private set; }
        /// <summary>
        /// The view model is picked from the document type first. The Statement and PackingSlip
        /// cases replace it with their own view model, and a statement source gets one only from
        /// its case.
        /// </summary>
        public FlowDocument GetSelectedFlowDocument()
        {
            FlowDocument flowDocument;
            BasePrintTemplateViewModel viewmodel = null;
            if (Document is IPurchaseDocument)
            {
                viewmodel = locator.Get<PrintPurchaseTemplateViewModel>("document", Document);
            }
            else if (Document is ISaleDocument)
            {
                viewmodel = locator.Get<PrintSaleTemplateViewModel>("document", Document);
            }
            switch (SelectedTemplate.Template)
            {
                case PrintTemplate.PrintTemplate1: flowDocument = getFlowDocument("Template1.xaml"); break;
                case PrintTemplate.PrintTemplate2: flowDocument = getFlowDocument("Template2.xaml"); break;
                case PrintTemplate.PrintTemplate3: flowDocument = getFlowDocument("Template3.xaml"); break;
                case PrintTemplate.PrintTemplate4: flowDocument = getFlowDocument("Template4.xaml"); break;
                case PrintTemplate.PrintTemplate5: flowDocument = getFlowDocument("Template5.xaml"); break;
                case PrintTemplate.Statement: flowDocument = getFlowDocument("Statement.xaml");
                    // If the filter is not an IStatementFilter, the "as" cast passes null to the
                    // locator.
                    viewmodel = locator.Get<StatementTemplateViewModel>("filter", filter as IStatementFilter);
                    break;
                case PrintTemplate.PackingSlip: flowDocument = getFlowDocument("PackingSlip.xaml");
                    viewmodel = locator.Get<PackingSlipTemplateViewModel>("document", Document);
                    break;
                // Reached only for a template value that has no layout file mapped here, such as
                // Report.
                default: throw new Exception("No template selected");
            }
            flowDocument.DataContext = viewmodel;
            // Runs after DataContext is set so that work already queued on the dispatcher, such as
            // binding updates, finishes before the document is returned.
            CallDispatcher();
            return flowDocument;
        }
        /// <summary>
        /// Loads a compiled XAML resource under Print/Templates by relative URI; each call returns
        /// a new FlowDocument instance.
        /// </summary>
        private FlowDocument getFlowDocument(string documentName)
        {
            return (FlowDocument)System.Windows.Application.LoadComponent(new Uri(string.Format("Print/Templates/{0}", documentName), UriKind.Relative));
        }
        private void CallDispatcher()
        {
            // Invoke blocks until this empty callback runs at SystemIdle priority, which is after
            // every queued operation of higher priority.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.SystemIdle, new DispatcherOperationCallback(delegate { return null; }), null);
        }
        #endregion
        private readonly IFilter filter;
        private readonly ISettings settings;
        private readonly IViewModelLocator locator;
        private List<TemplateName> printTemplates;
        private string fileName;
        private TemplateName selectedTemplate;
        private string emailReceivier;
        private string emailSubject;
    }
}
