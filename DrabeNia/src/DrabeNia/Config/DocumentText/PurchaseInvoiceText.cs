/*
 * Supplies the six editable captions of a purchase invoice and keeps their custom texts in a
 * separate purchase settings object. Each property calls GetDocumentText with the PurchaseInvoice
 * section, a placement, a fixed key and the text now stored in purchaseSettings, and keeps the
 * result in a matching field. Items gathers the six items once. SaveText reads CustomName from the
 * fields, writes each value into purchaseSettings and then saves it.
 */
using DrabeNia.Modules.Settings;
using System.Collections.Generic;

namespace DrabeNia.Config.DocumentText
{
    public class PurchaseInvoiceText : BaseDocumentText, IPurchaseInvoiceText
    {
        /// <summary>
        /// Source of the stored custom captions passed to each getter and target of SaveText; the
        /// other two settings objects go to the base class.
        /// </summary>
        private IPurchaseDocumentSettings purchaseSettings;
        /// <summary>
        /// Null until Items is first read; after that the same list instance is returned.
        /// </summary>
        private List<TextItem> items;

        private TextItem purchaseInvoiceTitleName;
        private TextItem purchaseInvoiceNumber;
        private TextItem purchaseInvoiceDate;
        private TextItem paymentDueDateName;
        private TextItem supplierAddressName;
        private TextItem referenceNumber;

        /// <summary>
        /// The constructor reads no property, so all six item fields stay null until Items or the
        /// properties are read.
        /// </summary>
        public PurchaseInvoiceText(IConfigurationSettings settings, IDocumentSettings documentSettings, IPurchaseDocumentSettings purchaseSettings) : base(settings, documentSettings)
        {
            this.purchaseSettings = purchaseSettings;
        }

        public List<TextItem> Items
        {
            get
            {
                if (items == null)
                {
                    // Built through the property getters, so first access also fills all six
                    // fields. The order is title, number, date, reference, due date, supplier
                    // address. Later property reads reassign the fields but leave this cached list
                    // unchanged.
                    items = new List<TextItem>()
                    {
                        this.PurchaseInvoiceTitleName,
                        this.PurchaseInvoiceNumber,
                        this.PurchaseInvoiceDate,
                        this.ReferenceNumber,
                        this.PaymentDueDateName,
                        this.SupplierAddressName
                    };
                }

                return items;
            }
        }

        public TextItem PurchaseInvoiceTitleName
        {
            get
            {
                purchaseInvoiceTitleName = GetDocumentText(Section.PurchaseInvoice, PlaceType.Title, "PurchaseInvoiceTitle", purchaseSettings.PurchaseInvoiceTitleName);

                return purchaseInvoiceTitleName;
            }
        }

        public TextItem PurchaseInvoiceNumber
        {
            get
            {
                purchaseInvoiceNumber = GetDocumentText(Section.PurchaseInvoice, PlaceType.DocumentDetails, "PurchaseInvoiceNumber", purchaseSettings.PurchaseInvoiceNumber);

                return purchaseInvoiceNumber;
            }
        }

        public TextItem PurchaseInvoiceDate
        {
            get
            {
                purchaseInvoiceDate = GetDocumentText(Section.PurchaseInvoice, PlaceType.DocumentDetails, "PurchaseInvoiceDate", purchaseSettings.PurchaseInvoiceDate);

                return purchaseInvoiceDate;
            }
        }

        public TextItem PaymentDueDateName
        {
            get
            {
                paymentDueDateName = GetDocumentText(Section.PurchaseInvoice, PlaceType.DocumentDetails, "PaymentDueDateName", purchaseSettings.PaymentDueDateName);

                return paymentDueDateName;
            }
        }

        public TextItem SupplierAddressName
        {
            get
            {
                // The only item placed in the Address area; the other five use Title or
                // DocumentDetails.
                supplierAddressName = GetDocumentText(Section.PurchaseInvoice, PlaceType.Address, "SupplierAddressName", purchaseSettings.SupplierAddressName);

                return supplierAddressName;
            }
        }

        public TextItem ReferenceNumber
        {
            get
            {
                referenceNumber = GetDocumentText(Section.PurchaseInvoice, PlaceType.DocumentDetails, "ReferenceNumber", purchaseSettings.ReferenceNumber);

                return referenceNumber;
            }
        }

        public void SaveText()
        {
            // Dereferences all six fields, so each property, or Items, must have been read before
            // SaveText runs, otherwise a NullReferenceException is thrown.
            purchaseSettings.PurchaseInvoiceTitleName = purchaseInvoiceTitleName.CustomName;
            purchaseSettings.PurchaseInvoiceNumber = purchaseInvoiceNumber.CustomName;
            purchaseSettings.PurchaseInvoiceDate = purchaseInvoiceDate.CustomName;
            purchaseSettings.ReferenceNumber = referenceNumber.CustomName;
            purchaseSettings.PaymentDueDateName = paymentDueDateName.CustomName;
            purchaseSettings.SupplierAddressName = supplierAddressName.CustomName;

            // Called once, after all six values are assigned.
            purchaseSettings.Save();
        }
    }
}
