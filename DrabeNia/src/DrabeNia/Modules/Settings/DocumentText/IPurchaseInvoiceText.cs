/*
 * Exposes the labels of a purchase invoice as TextItem values, with an Items list and SaveText.
 * These cover the title, number, date, payment due date, reference number and supplier address.
 */
using System.Collections.Generic;

namespace DrabeNia.Modules.Settings.DocumentText
{
    public interface IPurchaseInvoiceText
    {
        List<TextItem> Items { get; }
        TextItem PaymentDueDateName { get; }
        TextItem PurchaseInvoiceDate { get; }
        TextItem PurchaseInvoiceNumber { get; }
        TextItem PurchaseInvoiceTitleName { get; }
        TextItem ReferenceNumber { get; }
        TextItem SupplierAddressName { get; }

        void SaveText();
    }

}
