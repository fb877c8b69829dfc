/*
 * View model for purchase-document display options that adds a reference-number flag to the
 * inherited options. The flag is read from the options object on first access and cached there.
 * Save runs the inherited save and then writes the flag back.
 */
using DrabeNia.Abstract;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class PurchaseDocumentOptionsViewModel : DocumentOptionsViewModel
    {
        private IPurchaseDocumentOptions _purchaseDocumentOptions;

        public PurchaseDocumentOptionsViewModel(IPurchaseDocumentOptions purchaseDocumentOptions)
        {
            // The base field and the typed field hold the same object, so base members and this
            // class act on one options instance.
            documentOptions = purchaseDocumentOptions;
            _purchaseDocumentOptions = purchaseDocumentOptions;
        }

        private bool? showReferenceNumber;
        /// <summary>
        /// The property is named ShowPurchaseOrder, but it is backed by the options'
        /// ShowReferenceNumber value.
        /// </summary>
        public bool ShowPurchaseOrder
        {
            get
            {
                if (!showReferenceNumber.HasValue)
                {
                    showReferenceNumber = _purchaseDocumentOptions.ShowReferenceNumber;
                }
                return showReferenceNumber.Value;
            }
            set
            {
                showReferenceNumber = value;
                OnPropertyChanged("ShowPurchaseOrder");
            }
        }

        public override void Save()
        {
            base.Save();
            _purchaseDocumentOptions.ShowReferenceNumber = showReferenceNumber.GetValueOrDefault();
        }
    }
}
