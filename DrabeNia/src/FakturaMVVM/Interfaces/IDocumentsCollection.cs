using System.Collections.ObjectModel;

namespace FakturaMVVM.Interfaces
{
    /// <summary>
    /// Defines an object that has a collection of documents.
    /// </summary>
    public interface IDocumentsCollection
    {
        /// <summary>
        /// Document collection.
        /// </summary>
        ObservableCollection<Model.Document> Documents { get; }
    }
}
