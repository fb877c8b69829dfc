/*
 * Holds the editable labels for credit invoices: the title, number, date and purchase-order
 * captions. Each is rebuilt from resources and the credit-invoice fields of IDocumentSettings when
 * read. The constructor reads all four properties into Items. SaveDocumentText then writes the
 * custom names of the most recently built items back to settings.
 */
using DrabeNia.Config.DocumentText.Interfaces;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Config.DocumentText
{
    public class CreditInvoiceText : DocumentText, ICreditInvoiceText
    {
        public CreditInvoiceText(IConfigurationSettings settings, IDocumentSettings documentSettings)
            : base(settings, documentSettings)
        {
            // Reading each property here also fills its backing field, which SaveDocumentText
            // depends on. Items therefore lists title, number, date and purchase order in that
            // order.
            Items.Add(DocumentTitle);
            Items.Add(DocumentNumber);
            Items.Add(DocumentDate);
            Items.Add(PurchaseOrder);
        }

        public override TextItem DocumentTitle
        {
            get
            {
                // Each read creates a new TextItem and overwrites documentTitle, so the field
                // always holds the last instance returned.
                documentTitle = GetDocumentText(Section.CreditInvoice, PlaceType.Title, "CreditInvoiceTitleName",
                    documentSettings.CreditInvoiceTitleName);
                return documentTitle;
            }
        }

        public override TextItem DocumentNumber
        {
            get
            {
                documentNumber = GetDocumentText(Section.CreditInvoice, PlaceType.DocumentDetails, "CreditNumber",
                    documentSettings.CreditInvoiceNumber);
                return documentNumber;
            }
        }

        public override TextItem DocumentDate
        {
            get
            {
                documentDate = GetDocumentText(Section.CreditInvoice, PlaceType.DocumentDetails, "CreditDate",
                    documentSettings.CreditInvoiceDate);
                return documentDate;
            }
        }

        public override TextItem PurchaseOrder
        {
            get
            {
                purchaseOrder = GetDocumentText(Section.CreditInvoice, PlaceType.DocumentDetails, "CreditPurchaseOrder",
                    documentSettings.CreditInvoicePurchaseOrder);
                return purchaseOrder;
            }
        }

        /// <summary>
        /// The fields are read, not Items, so edits count only if made on the instances last
        /// returned; reading a property again replaces the field with a fresh item from settings.
        /// </summary>
        public void SaveDocumentText()
        {
            documentSettings.CreditInvoiceTitleName = documentTitle.CustomName;
            documentSettings.CreditInvoiceNumber = documentNumber.CustomName;
            documentSettings.CreditInvoiceDate = documentDate.CustomName;
            documentSettings.CreditInvoicePurchaseOrder = purchaseOrder.CustomName;
        }
    }
}
