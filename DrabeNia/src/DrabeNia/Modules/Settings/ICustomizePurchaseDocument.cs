/*
 * Extends the document visibility flags for purchase documents. It adds a reference number toggle
 * and editable label strings for the title, number, date, due date, supplier address and
 * reference.
 */
namespace DrabeNia.Modules.Settings
{
    public interface ICustomizePurchaseDocument : ICustomizeDocument
    {
        bool ShowReferenceNumber { get; set; }
        string PaymentDueDateName { get; set; }
        string PurchaseInvoiceDate { get; set; }
        string PurchaseInvoiceNumber { get; set; }
        string PurchaseInvoiceTitleName { get; set; }
        string SupplierAddressName { get; set; }
        string ReferenceNumber { get; set; }
    }
}
