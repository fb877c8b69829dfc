/*
 * Supplies the credit-invoice title, number, date and purchase-order labels on top of the shared
 * labels from DocumentText. The constructor appends these four items to the inherited Items list,
 * which also builds that list. SaveDocumentText writes their custom names back to the
 * credit-invoice fields of documentSettings.
 */
namespace DrabeNia.Modules.Settings.DocumentText;

public class CreditInvoiceText : DocumentText, ICreditInvoiceText
{
    public CreditInvoiceText(IConfigurationSettings settings, IDocumentSettings documentSettings) : base(settings, documentSettings)
    {
        // Reading Items first builds the 36 shared entries, so after these four calls the list
        // holds 40 and the four protected fields are set for SaveDocumentText.
        Items.Add(DocumentTitle);
        Items.Add(DocumentNumber);
        Items.Add(DocumentDate);
        Items.Add(PurchaseOrder);
    }

    public override TextItem DocumentTitle => documentTitle =
        GetDocumentText(Section.CreditInvoice, PlaceType.Title, "CreditInvoiceTitleName", documentSettings.CreditInvoiceTitleName);

    public override TextItem DocumentNumber => documentNumber =
        GetDocumentText(Section.CreditInvoice, PlaceType.DocumentDetails, "CreditNumber", documentSettings.CreditInvoiceNumber);

    public override TextItem DocumentDate => documentDate =
        GetDocumentText(Section.CreditInvoice, PlaceType.DocumentDetails, "CreditDate", documentSettings.CreditInvoiceDate);

    public override TextItem PurchaseOrder => purchaseOrder = GetDocumentText(Section.CreditInvoice,
        PlaceType.DocumentDetails, "CreditPurchaseOrder", documentSettings.CreditInvoicePurchaseOrder);

    public void SaveDocumentText()
    {
        documentSettings.CreditInvoiceTitleName = documentTitle.CustomName;
        documentSettings.CreditInvoiceNumber = documentNumber.CustomName;
        documentSettings.CreditInvoiceDate = documentDate.CustomName;
        documentSettings.CreditInvoicePurchaseOrder = purchaseOrder.CustomName;
    }
}
