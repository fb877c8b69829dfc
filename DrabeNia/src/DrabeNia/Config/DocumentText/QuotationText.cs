/*
 * Supplies the editable captions of a quotation: title, number, date and purchase order. Each
 * overridden property passes the Quotation section, a placement, a "Quotation…" key and the
 * matching Quote… value from documentSettings to the base GetDocumentText. SaveDocumentText copies
 * the edited custom texts back into documentSettings.
 */
using DrabeNia.Config.DocumentText.Interfaces;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Config.DocumentText
{
    public class QuotationText : DocumentText, IQuotationText
    {
        public QuotationText(IConfigurationSettings settings, IDocumentSettings documentSettings)
            : base(settings, documentSettings)
        {
            // Reading the properties here fills the fields that SaveDocumentText later
            // dereferences. The items are added as title, number, date, purchase order.
            this.Items.Add(this.DocumentTitle);
            this.Items.Add(this.DocumentNumber);
            this.Items.Add(this.DocumentDate);
            this.Items.Add(this.PurchaseOrder);
        }

        public override TextItem DocumentTitle
        {
            get
            {
                // The field is reassigned on every read, so it holds the item most recently
                // returned.
                documentTitle = GetDocumentText(Section.Quotation, PlaceType.Title, "QuotationTitle", documentSettings.QuoteTitleName);

                return documentTitle;
            }
        }

        public override TextItem DocumentNumber
        {
            get
            {
                documentNumber = GetDocumentText(Section.Quotation, PlaceType.DocumentDetails, "QuotationNumber", documentSettings.QuoteNumber);

                return documentNumber;
            }
        }

        public override TextItem DocumentDate
        {
            get
            {
                documentDate = GetDocumentText(Section.Quotation, PlaceType.DocumentDetails, "QuotationDate", documentSettings.QuoteDate);

                return documentDate;
            }
        }

        public override TextItem PurchaseOrder
        {
            get
            {
                purchaseOrder = GetDocumentText(Section.Quotation, PlaceType.DocumentDetails, "QuotationPurchaseOrder", documentSettings.QuotePurchaseOrder);

                return purchaseOrder;
            }
        }

        public void SaveDocumentText()
        {
            // The keys use "Quotation", but the settings members are named Quote…; each CustomName
            // is only assigned here, and no save is called.
            documentSettings.QuoteTitleName = documentTitle.CustomName;
            documentSettings.QuoteNumber = documentNumber.CustomName;
            documentSettings.QuoteDate = documentDate.CustomName;
            documentSettings.QuotePurchaseOrder = purchaseOrder.CustomName;
        }
    }
}
