/*
 * Supplies the editable captions of a proforma document: title, number, date and purchase order.
 * Each overridden property asks the base GetDocumentText for a TextItem built from the Proforma
 * section, a placement, a fixed key and the custom text held in documentSettings. SaveDocumentText
 * writes the edited custom texts back into documentSettings.
 */
using DrabeNia.Config.DocumentText.Interfaces;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Config.DocumentText
{
    public class ProformaText : DocumentText, IProformaText
    {
        public ProformaText(IConfigurationSettings settings, IDocumentSettings documentSettings)
            : base(settings, documentSettings)
        {
            // Reading each property here also fills its backing field, which SaveDocumentText
            // needs. The items enter Items in this order: title, number, date, purchase order.
            this.Items.Add(this.DocumentTitle);
            this.Items.Add(this.DocumentNumber);
            this.Items.Add(this.DocumentDate);
            this.Items.Add(this.PurchaseOrder);
        }

        public override TextItem DocumentTitle
        {
            get
            {
                // Each read replaces documentTitle with the item just returned, so the field holds
                // the most recent one rather than a cached first result.
                documentTitle = GetDocumentText(Section.Proforma, PlaceType.Title, "ProformaTitle", documentSettings.ProformaTitleName);

                return documentTitle;
            }
        }

        public override TextItem DocumentNumber
        {
            get
            {
                documentNumber = GetDocumentText(Section.Proforma, PlaceType.DocumentDetails, "ProformaNumber", documentSettings.ProformaNumber);

                return documentNumber;
            }
        }

        public override TextItem DocumentDate
        {
            get
            {
                documentDate = GetDocumentText(Section.Proforma, PlaceType.DocumentDetails, "ProformaDate", documentSettings.ProformaDate);

                return documentDate;
            }
        }

        public override TextItem PurchaseOrder
        {
            get
            {
                purchaseOrder = GetDocumentText(Section.Proforma, PlaceType.DocumentDetails, "ProformaPurchaseOrder", documentSettings.ProformaPurchaseOrder);

                return purchaseOrder;
            }
        }

        public void SaveDocumentText()
        {
            // Copies CustomName from the items the getters last returned. It only assigns to
            // documentSettings and calls no save method itself.
            documentSettings.ProformaTitleName = documentTitle.CustomName;
            documentSettings.ProformaNumber = documentNumber.CustomName;
            documentSettings.ProformaDate = documentDate.CustomName;
            documentSettings.ProformaPurchaseOrder = purchaseOrder.CustomName;
        }
    }
}
