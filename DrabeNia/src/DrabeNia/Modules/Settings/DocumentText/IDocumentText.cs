/*
 * Exposes TextItem labels for a document's date, number, title and purchase order, plus a save
 * call.
 */
namespace DrabeNia.Modules.Settings.DocumentText
{
    public interface IDocumentText
    {
        TextItem DocumentDate { get; }
        TextItem DocumentNumber { get; }
        TextItem DocumentTitle { get; }
        TextItem PurchaseOrder { get; }

        void SaveDocumentText();
    }
}
