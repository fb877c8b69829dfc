using System.Collections.Generic;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Properties;
using Ninject;

namespace DrabeNia.Modules.Settings.ViewModel
{
    /// <summary>
    /// Purchase invoice settings page: the top and bottom messages, the purchase invoice texts and
    /// layout. Purchase invoices keep the supplier's number, so there is no numbering here.
    /// </summary>
    public class PurchaseInvoiceSettingsViewModel : ISettingsSave
    {
        private PurchaseInvoiceSettings purchaseInvoiceSettings;
        private IPurchaseInvoiceText purchaseInvoiceText;
        private CustomizePurchaseDocumentViewModel customizeDocument;

        public PurchaseInvoiceSettingsViewModel(PurchaseInvoiceSettings purchaseInvoiceSettings, IPurchaseInvoiceText purchaseInvoiceText, [Named("PurchaseInvoiceTop")] IDocumentMessage topMessage, [Named("PurchaseInvoiceBottom")] IDocumentMessage bottomMessage)
        {
            this.purchaseInvoiceSettings = purchaseInvoiceSettings;
            this.purchaseInvoiceText = purchaseInvoiceText;
            TopMessage = topMessage;
            BottomMessage = bottomMessage;
            Items = purchaseInvoiceText.Items;
            customizeDocument = new CustomizePurchaseDocumentViewModel(purchaseInvoiceSettings);
        }

        public bool IsPurchaseSettings
        {
            get { return true; }
        }

        public string ShowOnDocuments
        {
            get { return Resources.ShowOnPurchaseInvoice; }
        }

        public IDocumentMessage TopMessage { get; set; }
        public IDocumentMessage BottomMessage { get; set; }
        public List<TextItem> Items { get; set; }

        public CustomizePurchaseDocumentViewModel CustomizeDocument
        {
            get { return customizeDocument; }
        }

        /// <summary>
        /// The texts and layout are fields of the purchase invoice settings, so that file is written
        /// last.
        /// </summary>
        public void Save()
        {
            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
            customizeDocument.Save();
            purchaseInvoiceText.SaveText();
            purchaseInvoiceSettings.Save();
        }
    }
}
