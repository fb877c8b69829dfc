/*
 * Saves a document from its details view model.
 */
using DrabeNia.ViewModel;

namespace DrabeNia.Abstract
{
    public interface ISaveDocument
    {
        void SaveDocument(DocumentDetailsViewModel documentDetailsViewModel);
    }
}
