/*
 * Extends the shared document contract with a writable purchase order reference for sales
 * documents.
 */
namespace DrabeNia.Modules.Sales
{
    using DrabeNia.Abstract;

    public interface ISaleDocument : IDocument
    {
        string PurchaseOrder {get;set;}
    } 
}
