using System.Windows.Documents;

namespace FakturaMVVM.Config.DocumentMessages
{
    /// <summary>
    /// Interface defining a document message.
    /// </summary>
    public interface IDocumentMessage
    {
        /// <summary>
        /// The file path of the message in the program.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// The default message.
        /// </summary>
        FlowDocument DefaultDocument { get; }
    }
}
