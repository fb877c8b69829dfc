using System.Windows.Documents;

namespace FakturaMVVM.Interfaces
{
    /// <summary>
    /// Separates the document that is printed from the one displayed, so each can be built
    /// differently.
    /// </summary>
    public interface IPrintFlowDocument
    {
        /// <summary>
        /// Returns the flow document to print. In most cases this is the same as calling 
        /// <see cref="IFlowDocument.FlowDocument"/>.
        /// </summary>
        FlowDocument GetPrintFlowDocument();
        /// <summary>
        /// Returns the flow document to display.
        /// </summary>
        FlowDocument GetDisplayFlowDocument();
    }
}
