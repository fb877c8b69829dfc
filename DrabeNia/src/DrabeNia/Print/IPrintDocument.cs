/*
 * Describes a printable document: the underlying IDocument, a logo flag, a template list with a
 * settable selection, an output file name, and an email receiver and subject.
 * GetSelectedFlowDocument returns a WPF FlowDocument to print.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using DrabeNia.Abstract;

namespace DrabeNia.Print
{
    public interface IPrintDocument
    {
        IDocument Document { get; }
        bool ShowLogo { get; }
        List<TemplateName> PrintTemplates { get; }
        string FileName { get; }

        FlowDocument GetSelectedFlowDocument();

        TemplateName SelectedTemplate { get; set; }
        
        string EmailReceivier { get; }
        
        string EmailSubject { get; }
    }
}
