using FakturaMVVM.Print;
using System.Collections.Generic;
using System.Windows.Documents;

namespace FakturaMVVM.Interfaces
{
    /// <summary>
    /// Interface defining an document which can be printed.
    /// </summary>
    public interface IPrintDocument
    {
        /// <summary>
        /// Whether or not to print the logo.
        /// </summary>
        bool ShowLogo { get; }

        /// <summary>
        /// A collection of template to be shown for the document during printing.
        /// </summary>
        List<TemplateName> PrintTemplates { get; }

        /// <summary>
        /// The name of the template that's currently selected.
        /// </summary>
        TemplateName SelectedTemplate { get; set; }

        /// <summary>
        /// Returns the FlowDocument for the selected template.
        /// </summary>
        /// <returns></returns>
        FlowDocument GetSelectedFlowDocument();

        /// <summary>
        /// The name of the file PDF file for the current template.
        /// </summary>
        string FileName { get; }
    }
}
