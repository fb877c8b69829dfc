/*
 * Edits purchase-document options by adding a ShowReferenceNumber flag on top of the shared
 * CustomizeDocumentViewModel options. The flag is held locally until Save writes it to the
 * injected ICustomizePurchaseDocument.
 */
using DrabeNia.Abstract;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class CustomizePurchaseDocumentViewModel : CustomizeDocumentViewModel 
    {
        private ICustomizePurchaseDocument customizePurchaseDocument;
        /// <summary>
        /// Null means "not loaded yet"; the getter fills it from the document on first read.
        /// </summary>
        private bool? showReferenceNumber;
        public CustomizePurchaseDocumentViewModel(ICustomizePurchaseDocument customizePurchaseDocument) : base(customizePurchaseDocument)
        {
            this.customizePurchaseDocument = customizePurchaseDocument;
        }

        public bool ShowReferenceNumber
        {
            get
            {
                if (showReferenceNumber == null)
                {
                    showReferenceNumber = customizePurchaseDocument.ShowReferenceNumber;
                }
                return showReferenceNumber.Value;
            }
            set
            {
                showReferenceNumber = value;
            }
        }

        public override void Save()
        {
            base.Save();
            // Runs after the base save. If ShowReferenceNumber was never read or set, the field is
            // still null and false is written.
            this.customizePurchaseDocument.ShowReferenceNumber = showReferenceNumber.GetValueOrDefault();
        }
    }
}
