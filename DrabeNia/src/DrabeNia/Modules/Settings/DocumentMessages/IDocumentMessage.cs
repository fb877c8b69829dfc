/*
 * Exposes a message as a WPF FlowDocument, with a call that saves it.
 */
using System.Windows.Documents;

namespace DrabeNia.Modules.Settings.DocumentMessages
{
    public interface IDocumentMessage
    {
        FlowDocument Document { get; }

        void SaveDocument();
    }
}
