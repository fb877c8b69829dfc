/*
 * Adds purchase invoice label strings and a Save call to the reference number option. The Obsolete
 * attribute raises a build warning at each use, and ICustomizePurchaseDocument declares the same
 * label names.
 */
using System;

namespace DrabeNia.Modules.Settings
{
    [Obsolete("Do not use it. It Will removed soon")]
    public interface IPurchaseDocumentSettings : IPurchaseDocumentOptions
    {
        String PaymentDueDateName { get; set; }
        String PurchaseInvoiceDate { get; set; }
        String PurchaseInvoiceNumber { get; set; }
        String PurchaseInvoiceTitleName { get; set; }
        String SupplierAddressName { get; set; }
        String ReferenceNumber { get; set; }

        void Save();
    }
}
