/*
 * Contract for an editable WPF FlowDocument message that can be saved.
 */
using System.Windows.Documents;

namespace DrabeNia.Config.DocumentMessages
{
    public interface IDocumentMessage
    {
        FlowDocument Document { get; }

        void SaveDocument();
    }
}
