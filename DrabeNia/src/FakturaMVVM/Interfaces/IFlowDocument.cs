using System.Windows;
using System.Windows.Documents;

namespace FakturaMVVM.Interfaces
{
    /// <summary>
    /// IFlowDocument interface provides a FlowDocument 
    /// for the given data.
    /// </summary>
    public interface IFlowDocument
    {
        /// <summary>
        /// Get the FlowDocument instance.
        /// </summary>
        FlowDocument FlowDocument { get; }

        /// <summary>
        /// Window in which the flow document is shown.
        /// </summary>
        Window View { get; }
    }
}
