/*
 * Contract for document header labels (date, number, title, purchase order) with a save method.
 */
namespace DrabeNia.Config.DocumentText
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
