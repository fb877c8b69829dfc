/*
 * Manages six purchase-invoice labels on BaseDocumentText, reading default text from the resources
 * and custom names from a separate purchase-settings object instead of documentSettings. Items
 * builds its list once by reading each property, which also fills the backing fields. SaveText
 * copies each item's CustomName back to purchaseSettings, so Items or every property must be read
 * before saving.
 */
using System.Collections.Generic;
namespace DrabeNia.Modules.Settings.DocumentText;

public class PurchaseInvoiceText : BaseDocumentText, IPurchaseInvoiceText
{
    /// <summary>
    /// Holds the PurchaseInvoiceSettings passed to the constructor through the
    /// ICustomizePurchaseDocument interface; both the getters and SaveText use it, and no member
    /// here reads documentSettings.
    /// </summary>
    private ICustomizePurchaseDocument purchaseSettings;
    private List<TextItem> items;
    private TextItem purchaseInvoiceTitleName;
    private TextItem purchaseInvoiceNumber;
    private TextItem purchaseInvoiceDate;
    private TextItem paymentDueDateName;
    private TextItem supplierAddressName;
    private TextItem referenceNumber;
    

    public PurchaseInvoiceText(IConfigurationSettings settings, IDocumentSettings documentSettings, PurchaseInvoiceSettings purchaseSettings) : base(settings, documentSettings)
    {
        this.purchaseSettings = purchaseSettings;
    }

    /// <summary>
    /// ReferenceNumber comes before PaymentDueDateName and SupplierAddressName here, unlike the
    /// declaration order of the properties; the list is built once and kept.
    /// </summary>
    public List<TextItem> Items => items ?? (items = new List<TextItem>
            { PurchaseInvoiceTitleName, PurchaseInvoiceNumber, PurchaseInvoiceDate, ReferenceNumber, PaymentDueDateName, SupplierAddressName});

    /// <summary>
    /// Every read creates a new item and replaces the field, so edits must be made on the instance
    /// read last before SaveText; the key "PurchaseInvoiceTitle" is a literal.
    /// </summary>
    public TextItem PurchaseInvoiceTitleName => purchaseInvoiceTitleName =
        GetDocumentText(Section.PurchaseInvoice, PlaceType.Title, "PurchaseInvoiceTitle", purchaseSettings.PurchaseInvoiceTitleName);

    public TextItem PurchaseInvoiceNumber => purchaseInvoiceNumber =
        GetDocumentText(Section.PurchaseInvoice, PlaceType.DocumentDetails, nameof(PurchaseInvoiceNumber), purchaseSettings.PurchaseInvoiceNumber);

    public TextItem PurchaseInvoiceDate =>
        purchaseInvoiceDate = GetDocumentText(Section.PurchaseInvoice,
            PlaceType.DocumentDetails, nameof(PurchaseInvoiceDate), purchaseSettings.PurchaseInvoiceDate);

    public TextItem PaymentDueDateName =>
        paymentDueDateName = GetDocumentText(Section.PurchaseInvoice,
            PlaceType.DocumentDetails, nameof(PaymentDueDateName), purchaseSettings.PaymentDueDateName);

    public TextItem SupplierAddressName =>
        supplierAddressName = GetDocumentText(Section.PurchaseInvoice,
            PlaceType.Address, nameof(SupplierAddressName), purchaseSettings.SupplierAddressName);

    public TextItem ReferenceNumber =>
        referenceNumber = GetDocumentText(Section.PurchaseInvoice,
            PlaceType.DocumentDetails, nameof(ReferenceNumber), purchaseSettings.ReferenceNumber);

    public void SaveText()
    {
        purchaseSettings.PurchaseInvoiceTitleName = purchaseInvoiceTitleName.CustomName;
        purchaseSettings.PurchaseInvoiceNumber = purchaseInvoiceNumber.CustomName;
        purchaseSettings.PurchaseInvoiceDate = purchaseInvoiceDate.CustomName;
        purchaseSettings.ReferenceNumber = referenceNumber.CustomName;
        purchaseSettings.PaymentDueDateName = paymentDueDateName.CustomName;
        purchaseSettings.SupplierAddressName = supplierAddressName.CustomName;
    }
}
