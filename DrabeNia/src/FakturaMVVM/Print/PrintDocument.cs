/*
 * Supplies a printable WPF FlowDocument, either for a single invoice-style Document or for a
 * customer statement described by an IFilter, depending on which constructor is used. Each
 * constructor fixes the list of templates offered and the suggested file name. SelectedTemplate
 * maps the PrintTemplateID stored in Configuration.Settings onto that list.
 * GetSelectedFlowDocument loads the XAML layout for the chosen template and attaches a matching
 * view model as its DataContext. It then waits on the dispatcher so that pending binding work is
 * processed before the document is handed back.
 */
using FakturaMVVM.Config;
using FakturaMVVM.Config.DocumentMessages;
using FakturaMVVM.Infrastructure;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;
using FakturaMVVM.Model.DataXML;
using FakturaMVVM.Properties;
using FakturaMVVM.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace FakturaMVVM.Print
{
    public class PrintDocument : IPrintDocument
    {
        /// <summary>
        /// Only one of filter and document is set, by the matching constructor; the other stays
        /// null.
        /// </summary>
        IFilter filter;
        Document document;
        List<TemplateName> printTemplates;
        string fileName;

        public List<TemplateName> PrintTemplates
        {
            get { return printTemplates; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        #region IPrintDocument Members
        public TemplateName SelectedTemplate
        {
            get
            {
                try
                {
                    // Single throws when no entry, or more than one entry, matches the stored ID,
                    // and the catch then falls back to the first template. For example, a stored
                    // Statement ID read by an invoice instance yields template 1.
                    return printTemplates.Single(s => (int)s.Template == Configuration.Settings.PrintTemplateID);
                }
                catch
                {
                    return printTemplates.First();
                }
            }
            set
            {
                // The choice is written to the shared settings, so it also becomes the default for
                // the next PrintDocument.
                Configuration.Settings.PrintTemplateID = (int)value.Template;
            }
        }

        public bool ShowLogo
        {
            get { return true; }
        }

        public FlowDocument GetSelectedFlowDocument()
        {
            FlowDocument flowdocument;
            PrintTemplateBase model = null;

            // Statement builds its model from filter and every other case builds it from document;
            // any template value without a case here throws.
            switch (SelectedTemplate.Template)
            {
                case PrintTemplate.PrintTemplate1:
                    flowdocument = getFlowDocument("Template1.xaml");
                    model = new PrintTemplateViewModel(document); 
                    break;
                case PrintTemplate.PrintTemplate2:
                    flowdocument = getFlowDocument("Template2.xaml");
                    model = new PrintTemplateViewModel(document);
                    break;
                case PrintTemplate.PrintTemplate3:
                    flowdocument = getFlowDocument("Template3.xaml");
                    model = new PrintTemplateViewModel(document);
                    break;
                case PrintTemplate.PrintTemplate4:
                    flowdocument = getFlowDocument("Template4.xaml");
                    model = new PrintTemplateViewModel(document);
                    break;
                case PrintTemplate.Statement:
                    flowdocument = getFlowDocument("Statement.xaml");
                    model = new StatementTemplateViewModel(filter);
                    break;
                case PrintTemplate.PackingSlip:
                    flowdocument = getFlowDocument("PackingSlip.xaml");
                    model = new PackingSlipTemplateViewModel(document);
                    break;
                default:
					throw new Exception("No template selected");
            }
            
            // Setting DataContext is what lets the XAML bindings pull their values from the view
            // model.
            flowdocument.DataContext = model;
            
            // Must come after DataContext is set so the queued binding work is flushed before the
            // caller shows or prints the document.
            CallDispatcher();

            return flowdocument;
        }

        private FlowDocument getFlowDocument(string documentName)
        {
            string template = string.Format("Views/Documents/{0}", documentName);

            // Loads the XAML compiled into the application from the relative Views/Documents path;
            // a name with no matching resource makes LoadComponent throw.
            return (FlowDocument)Application.LoadComponent(new Uri(template, UriKind.Relative));
        }

        private void CallDispatcher()
        {
            // Invoke blocks until the empty callback runs. Because the callback is queued at
            // SystemIdle, all pending work of higher priority on this dispatcher, such as data
            // binding and layout, runs first.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.SystemIdle, new DispatcherOperationCallback(delegate
            {
                return null;
            }), null);
        }

        #endregion

        public PrintDocument(Document document)
        {
            this.document = document;

            // Invoice-style documents get the four numbered templates plus the packing slip; each
            // numbered name is the localized PrintTemplate resource followed by its number.
            printTemplates = new List<TemplateName>()
            {
                new TemplateName(){Name=string.Format("{0} 1",Properties.Resources.PrintTemplate), Template=PrintTemplate.PrintTemplate1},
                new TemplateName(){Name=string.Format("{0} 2",Properties.Resources.PrintTemplate), Template=PrintTemplate.PrintTemplate2},
                new TemplateName(){Name=string.Format("{0} 3",Properties.Resources.PrintTemplate), Template=PrintTemplate.PrintTemplate3},
                new TemplateName(){Name=string.Format("{0} 4",Properties.Resources.PrintTemplate), Template=PrintTemplate.PrintTemplate4},
                new TemplateName(){Name=Properties.Resources.PackingSlip, Template=PrintTemplate.PackingSlip},
            };
            StringBuilder fileNameBuilder = new StringBuilder();
            // The name is the formatted number, then the customer in brackets, then the purchase
            // order in brackets when there is one. For example, number "15", customer "X" and no
            // order give "15 (X)".
            fileNameBuilder.Append(document.NumberFormatted).Append(string.Format(" ({0})",document.CustomerName));
            if(!string.IsNullOrEmpty(document.PurchaseOrder))
                fileNameBuilder.Append(string.Format(" ({0})", document.PurchaseOrder));
            fileName = fileNameBuilder.ToString();
        }

        public PrintDocument(IFilter filter)
        {
            // A statement offers only the Statement template, so SelectedTemplate always resolves
            // to it whatever ID is stored.
            printTemplates = new List<TemplateName>()
            {
                new TemplateName(){Name=Resources.Statement, Template=PrintTemplate.Statement}
            };

            this.filter = filter;
            fileName = filter.Customer.Name;
        }
    }
}
