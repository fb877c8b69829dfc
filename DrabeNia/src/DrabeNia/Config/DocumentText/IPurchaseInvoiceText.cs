/*
 * Contract for purchase-invoice labels (title, number, dates, reference number, supplier address)
 * as TextItem entries, plus an Items list and a save method.
 */
namespace DrabeNia.Config.DocumentText
{
    public interface IPurchaseInvoiceText
    {
        System.Collections.Generic.List<TextItem> Items { get; }
        TextItem PaymentDueDateName { get; }
        TextItem PurchaseInvoiceDate { get; }
        TextItem PurchaseInvoiceNumber { get; }
        TextItem PurchaseInvoiceTitleName { get; }
        TextItem ReferenceNumber { get; }
        TextItem SupplierAddressName { get; }

        void SaveText();
    }
}
