/*
 * Adds the invoice title, number, date and purchase-order labels to the shared DocumentText
 * labels. The constructor appends them to Items, which fills the protected fields.
 * SaveDocumentText copies their custom names into the invoice fields of documentSettings, with the
 * purchase-order label stored in PurchaseOrder.
 */
namespace DrabeNia.Modules.Settings.DocumentText;

public class InvoiceText : DocumentText, IInvoiceText
{
    public InvoiceText(IConfigurationSettings settings, IDocumentSettings documentSettings) : base(settings, documentSettings)
    {
        Items.Add(DocumentTitle);
        Items.Add(DocumentNumber);
        Items.Add(DocumentDate);
        Items.Add(PurchaseOrder);
    }

    /// <summary>
    /// Each read rebuilds the item from InvoiceTitleName and replaces documentTitle, so the
    /// instance held in Items is the one saved only if the property is not read again.
    /// </summary>
    public override TextItem DocumentTitle => documentTitle =
        GetDocumentText(Section.Invoice, PlaceType.Title, "InvoiceTitle", documentSettings.InvoiceTitleName);

    public override TextItem DocumentNumber => documentNumber =
        GetDocumentText(Section.Invoice, PlaceType.DocumentDetails, "InvoiceNumber", documentSettings.InvoiceNumber);
    
    public override TextItem DocumentDate => documentDate =
        GetDocumentText(Section.Invoice, PlaceType.DocumentDetails, "InvoiceDate", documentSettings.InvoiceDate);

    public override TextItem PurchaseOrder => purchaseOrder =
        GetDocumentText(Section.Invoice, PlaceType.DocumentDetails, "InvoicePurchaseOrder", documentSettings.PurchaseOrder);

    public void SaveDocumentText()
    {
        documentSettings.InvoiceTitleName = documentTitle.CustomName;
        documentSettings.InvoiceNumber = documentNumber.CustomName;
        documentSettings.InvoiceDate = documentDate.CustomName;
        documentSettings.PurchaseOrder = purchaseOrder.CustomName;
    }
}
