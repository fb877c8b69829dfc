/*
 * Adds the proforma title, number, date and purchase-order labels to the shared DocumentText
 * labels and appends them to the inherited Items in the constructor. SaveDocumentText writes their
 * custom names to the proforma fields of documentSettings; the shared labels are saved through
 * SaveTextOnDocuments.
 */
namespace DrabeNia.Modules.Settings.DocumentText;

public class ProformaText : DocumentText, IProformaText
{
    public ProformaText(IConfigurationSettings settings, IDocumentSettings documentSettings) : base(settings, documentSettings)
    {
        // The first Items read builds the 36 shared entries, so the list ends with 40 items and
        // the four protected fields are set before any save.
        Items.Add(DocumentTitle);
        Items.Add(DocumentNumber);
        Items.Add(DocumentDate);
        Items.Add(PurchaseOrder);
    }

    public override TextItem DocumentTitle => documentTitle =
        GetDocumentText(Section.Proforma, PlaceType.Title, "ProformaTitle", documentSettings.ProformaTitleName);

    public override TextItem DocumentNumber => documentNumber =
        GetDocumentText(Section.Proforma, PlaceType.DocumentDetails, "ProformaNumber", documentSettings.ProformaNumber);

    public override TextItem DocumentDate => documentDate =
        GetDocumentText(Section.Proforma, PlaceType.DocumentDetails, "ProformaDate", documentSettings.ProformaDate);

    public override TextItem PurchaseOrder => purchaseOrder =
        GetDocumentText(Section.Proforma, PlaceType.DocumentDetails, "ProformaPurchaseOrder",
            documentSettings.ProformaPurchaseOrder);

    public void SaveDocumentText()
    {
        documentSettings.ProformaTitleName = documentTitle.CustomName;
        documentSettings.ProformaNumber = documentNumber.CustomName;
        documentSettings.ProformaDate = documentDate.CustomName;
        documentSettings.ProformaPurchaseOrder = purchaseOrder.CustomName;
    }
}
