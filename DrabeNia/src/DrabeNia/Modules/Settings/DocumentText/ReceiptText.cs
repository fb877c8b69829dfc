/*
 * Supplies the labels printed on a receipt. Each overridden property asks the base lookup
 * GetDocumentText for a text item, passing the Receipt section, a place, a key and the custom name
 * now stored in documentSettings. Every read stores its result in the base class field.
 * SaveDocumentText later copies the CustomName of those stored items back into documentSettings,
 * so each getter must have run before saving.
 */
namespace DrabeNia.Modules.Settings.DocumentText
{
    public class ReceiptText : DocumentText, IReceiptText
    {
        /// <summary>
        /// Each Items.Add reads an overridden getter, which builds the item and also fills its
        /// backing field, so SaveDocumentText has all four items right after construction; the Add
        /// order is the order of Items.
        /// </summary>
        public ReceiptText(IConfigurationSettings settings, IDocumentSettings documentSettings) : base(settings, documentSettings)
        {
            Items.Add(DocumentTitle);
            Items.Add(DocumentNumber);
            Items.Add(DocumentDate);
            Items.Add(PurchaseOrder);
        }

        public override TextItem DocumentTitle
        {
            get
            {
                // Each later read calls GetDocumentText again and replaces the stored field with
                // the new result.
                documentTitle = GetDocumentText(Section.Receipt, PlaceType.Title, "ReceiptTitle", documentSettings.ReceiptTitleName);
                return documentTitle;
            }
        }
        public override TextItem DocumentNumber
        {
            get
            {
                documentNumber = GetDocumentText(Section.Receipt, PlaceType.DocumentDetails, "ReceiptNumber", documentSettings.ReceiptNumber);
                return documentNumber;
            }
        }
        public override TextItem DocumentDate
        {
            get
            {
                documentDate = GetDocumentText(Section.Receipt, PlaceType.DocumentDetails, "ReceiptDate", documentSettings.ReceiptDate);
                return documentDate;
            }
        }
        public override TextItem PurchaseOrder
        {
            get
            {
                purchaseOrder = GetDocumentText(Section.Receipt, PlaceType.DocumentDetails, "ReceiptPurchseOrder", documentSettings.ReceiptPurchaseOrder);
                return purchaseOrder;
            }
        }

        /// <summary>
        /// Copies each stored item's CustomName into the matching documentSettings property, which
        /// the getters pass on as the stored custom name on their next read.
        /// </summary>
        public void SaveDocumentText()
        {
            documentSettings.ReceiptTitleName = documentTitle.CustomName;
            documentSettings.ReceiptNumber = documentNumber.CustomName;
            documentSettings.ReceiptDate = documentDate.CustomName;
            documentSettings.ReceiptPurchaseOrder = purchaseOrder.CustomName;
        }
    }
}
