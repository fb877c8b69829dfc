/*
 * Adds the quotation title, number, date and purchase-order labels to the shared DocumentText
 * labels and appends them to the inherited Items in the constructor. SaveDocumentText writes their
 * custom names to the Quote fields of documentSettings. It needs the four properties to have been
 * read first, as the constructor does.
 */
namespace DrabeNia.Modules.Settings.DocumentText;

public class QuotationText : DocumentText, IQuotationText
{
    public QuotationText(IConfigurationSettings settings, IDocumentSettings documentSettings) : base(settings, documentSettings)
    {
        Items.Add(DocumentTitle);
        Items.Add(DocumentNumber);
        Items.Add(DocumentDate);
        Items.Add(PurchaseOrder);
    }

    public override TextItem DocumentTitle => documentTitle =
        GetDocumentText(Section.Quotation, PlaceType.Title, "QuotationTitle", documentSettings.QuoteTitleName);

    public override TextItem DocumentNumber => documentNumber =
        GetDocumentText(Section.Quotation, PlaceType.DocumentDetails, "QuotationNumber", documentSettings.QuoteNumber);

    public override TextItem DocumentDate => documentDate =
        GetDocumentText(Section.Quotation, PlaceType.DocumentDetails, "QuotationDate", documentSettings.QuoteDate);

    /// <summary>
    /// The resource key is the literal "QuotationPurchaseOrder", while the stored custom name comes
    /// from documentSettings.QuotePurchaseOrder.
    /// </summary>
    public override TextItem PurchaseOrder => purchaseOrder =
        GetDocumentText(Section.Quotation, PlaceType.DocumentDetails, "QuotationPurchaseOrder",
            documentSettings.QuotePurchaseOrder);

    public void SaveDocumentText()
    {
        documentSettings.QuoteTitleName = documentTitle.CustomName;
        documentSettings.QuoteNumber = documentNumber.CustomName;
        documentSettings.QuoteDate = documentDate.CustomName;
        documentSettings.QuotePurchaseOrder = purchaseOrder.CustomName;
    }
}
