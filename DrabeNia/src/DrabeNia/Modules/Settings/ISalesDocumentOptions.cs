/*
 * Lists the sales document toggles, the same ones ICustomizeSaleDocument declares, except that
 * ShowBankOnInvoice here is named ShowBankAccountOnInvoice there.
 */
namespace DrabeNia.Modules.Settings
{
    public interface ISalesDocumentOptions
    {
        bool ShowPaymentTerms { get; set; }
        bool ShowCustomerTaxNumber { get; set; }
        bool ShowCustomerMobile { get; set; }
        bool ShowPreviousBalance { get; set; }
        bool ShowBankOnInvoice { get; set; }
        bool ShowPurchaseOrder { get; set; }
    }
}
