/*
 * Holds the editable labels for invoices: the title, number, date and purchase-order captions.
 * Each is rebuilt from resources and the invoice fields of IDocumentSettings when read. The
 * constructor reads all four properties into Items, which fills the backing fields.
 * SaveDocumentText copies those fields' custom names back to settings.
 */
using DrabeNia.Config.DocumentText.Interfaces;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Config.DocumentText
{
    public class InvoiceText : DocumentText, IInvoiceText
    {
        public InvoiceText(IConfigurationSettings settings, IDocumentSettings documentSettings)
            : base(settings, documentSettings)
        {
            // Items are added in the order title, number, date, purchase order, and each property
            // read sets its backing field.
            Items.Add(DocumentTitle);
            Items.Add(DocumentNumber);
            Items.Add(DocumentDate);
            Items.Add(PurchaseOrder);
        }

        public override TextItem DocumentTitle
        {
            get
            {
                documentTitle = GetDocumentText(Section.Invoice, PlaceType.Title, "InvoiceTitle",
                    documentSettings.InvoiceTitleName);
                return documentTitle;
            }
        }

        public override TextItem DocumentNumber
        {
            get
            {
                documentNumber = GetDocumentText(Section.Invoice, PlaceType.DocumentDetails, "InvoiceNumber",
                    documentSettings.InvoiceNumber);
                return documentNumber;
            }
        }

        public override TextItem DocumentDate
        {
            get
            {
                documentDate = GetDocumentText(Section.Invoice, PlaceType.DocumentDetails, "InvoiceDate",
                    documentSettings.InvoiceDate);
                return documentDate;
            }
        }

        public override TextItem PurchaseOrder
        {
            get
            {
                // The custom wording comes from documentSettings.PurchaseOrder, a setting without
                // the Invoice prefix the other three use.
                purchaseOrder = GetDocumentText(Section.Invoice, PlaceType.DocumentDetails, "InvoicePurchaseOrder",
                    documentSettings.PurchaseOrder);
                return purchaseOrder;
            }
        }

        /// <summary>
        /// Persists whatever CustomName each backing field holds; a later property read replaces
        /// the field with a fresh item, and earlier edits to the old item are not saved.
        /// </summary>
        public void SaveDocumentText()
        {
            documentSettings.InvoiceTitleName = documentTitle.CustomName;
            documentSettings.InvoiceNumber = documentNumber.CustomName;
            documentSettings.InvoiceDate = documentDate.CustomName;
            documentSettings.PurchaseOrder = purchaseOrder.CustomName;
        }
    }
}
