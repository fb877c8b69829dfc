/*
 * Extends the document contract with a reference number for purchases.
 */
namespace DrabeNia.Abstract
{
    public interface IPurchaseDocument : IDocument
    {
        string ReferenceNumber { get; set; }
    }
}
