/*
 * Extends the document visibility flags for sales documents. It adds toggles for payment terms,
 * customer tax number and mobile, previous balance, bank account and purchase order.
 */
namespace DrabeNia.Modules.Settings
{
    public interface ICustomizeSaleDocument: ICustomizeDocument
    {
        bool ShowPaymentTerms { get; set; }
        bool ShowCustomerTaxNumber { get; set; }
        bool ShowCustomerMobile { get; set; }
        bool ShowPreviousBalance { get; set; }
        bool ShowBankAccountOnInvoice { get; set; }
        bool ShowPurchaseOrder { get; set; }
    }
}
