/*
 * Exposes keyboard shortcut settings to a view as bindable properties, one key string and one
 * modifier string per command. Each getter reads straight from the IKeysSettings passed in, and
 * each setter writes back to it, with most setters then raising OnPropertyChanged so bound
 * controls refresh. No copy is kept, so changes land in the shared settings object at once, and
 * nothing here saves them.
 */
using DrabeNia.Core;
using DrabeNia.Modules;

namespace DrabeNia.Modules.Settings
{
    public class InputKeysViewModel : BaseViewModel
    {
        /// <summary>
        /// The only state; every property delegates to it, so the view model holds no values of its
        /// own.
        /// </summary>
        IKeysSettings _keysSettings;

        /// <summary>
        /// Stored as given; if it is null, the first property read or write throws
        /// NullReferenceException.
        /// </summary>
        public InputKeysViewModel(IKeysSettings keysSettings)
        {
            _keysSettings = keysSettings;
        }

        /// <summary>
        /// The string passed to OnPropertyChanged must match the property name exactly, or bindings
        /// watching this property will not refresh; a rename must update both.
        /// </summary>
        public string CreateNewInvoiceKey
        {
            get { return _keysSettings.CreateNewInvoiceKey; }
            set
            {
                _keysSettings.CreateNewInvoiceKey = value;
                OnPropertyChanged("CreateNewInvoiceKey");
            }
        }

        /// <summary>
        /// Key and modifier are separate strings, so a shortcut is only complete when both members
        /// of the pair are set; neither is validated here.
        /// </summary>
        public string CreateNewInvoiceModifier
        {
            get { return _keysSettings.CreateNewInvoiceModifier; }
            set
            {
                _keysSettings.CreateNewInvoiceModifier = value;
                OnPropertyChanged("CreateNewInvoiceModifier");
            }
        }

        public string CreateNewProformaKey
        {
            get { return _keysSettings.CreateNewProformaKey; }
            set
            {
                _keysSettings.CreateNewProformaKey = value;
                OnPropertyChanged("CreateNewProformaKey");
            }
        }

        public string CreateNewProformaModifier
        {
            get { return _keysSettings.CreateNewProformaModifier; }
            set
            {
                _keysSettings.CreateNewProformaModifier = value;
            }
        }

        /// <summary>
        /// Any string, including null or empty, is accepted and written through unchanged.
        /// </summary>
        public string CreateNewQuotationKey
        {
            get { return _keysSettings.CreateNewQuotationKey; }
            set
            {
                _keysSettings.CreateNewQuotationKey = value;
                OnPropertyChanged("CreateNewQuotationKey");
            }
        }

        public string CreateNewQuotationModifier
        {
            get { return _keysSettings.CreateNewQuotationModifier; }
            set
            {
                _keysSettings.CreateNewQuotationModifier = value;
                OnPropertyChanged("CreateNewQuotationModifier");
            }
        }

        /// <summary>
        /// Two commands can be given the same key and modifier; nothing in this class detects such
        /// duplicates.
        /// </summary>
        public string CreateNewCreditInvoiceKey
        {
            get { return _keysSettings.CreateNewCreditInvoiceKey; }
            set
            {
                _keysSettings.CreateNewCreditInvoiceKey = value;
                OnPropertyChanged("CreateNewCreditInvoiceKey");
            }
        }

        public string CreateNewCreditInvoiceModifier
        {
            get { return _keysSettings.CreateNewCreditInvoiceModifier; }
            set
            {
                _keysSettings.CreateNewCreditInvoiceModifier = value;
                OnPropertyChanged("CreateNewCreditInvoiceModifier");
            }
        }

        /// <summary>
        /// Reading returns the live value from the settings object, so a change made elsewhere
        /// shows here, but a bound control learns of it only when a setter here raises the
        /// notification.
        /// </summary>
        public string CreateNewPurchaseInvoiceKey
        {
            get { return _keysSettings.CreateNewPurchaseInvoiceKey; }
            set
            {
                _keysSettings.CreateNewPurchaseInvoiceKey = value;
                OnPropertyChanged("CreateNewPurchaseInvoiceKey");
            }
        }

        public string CreateNewPurchaseInvoiceModifier
        {
            get { return _keysSettings.CreateNewPurchaseInvoiceModifier; }
            set
            {
                _keysSettings.CreateNewPurchaseInvoiceModifier = value;
                OnPropertyChanged("CreateNewPurchaseInvoiceModifier");
            }
        }

        public string CreateNewExpenseKey
        {
            get { return _keysSettings.CreateNewExpenseKey; }
            set
            {
                _keysSettings.CreateNewExpenseKey = value;
                OnPropertyChanged("CreateNewExpenseKey");
            }
        }

        public string CreateNewExpenseModifier
        {
            get { return _keysSettings.CreateNewExpenseModifier; }
            set
            {
                _keysSettings.CreateNewExpenseModifier = value;
                OnPropertyChanged("CreateNewExpenseModifier");
            }
        }

        /// <summary>
        /// Setting the same value again still writes it and raises the notification, since the
        /// setter does not compare old and new values.
        /// </summary>
        public string PrintDialogKey
        {
            get { return _keysSettings.PrintDialogKey; }
            set
            {
                _keysSettings.PrintDialogKey = value;
                OnPropertyChanged("PrintDialogKey");
            }
        }

        public string PrintDialogModifier
        {
            get { return _keysSettings.PrintDialogModifier; }
            set
            {
                _keysSettings.PrintDialogModifier = value;
                OnPropertyChanged("PrintDialogModifier");
            }
        }

        public string CreateSimilarKey
        {
            get { return _keysSettings.CreateSimilarKey; }
            set
            {
                _keysSettings.CreateSimilarKey = value;
                OnPropertyChanged("CreateSimilarKey");
            }
        }

        public string CreateSimilarModifier
        {
            get { return _keysSettings.CreateSimilarModifier; }
            set
            {
                _keysSettings.CreateSimilarModifier = value;
                OnPropertyChanged("CreateSimilarModifier");
            }
        }

        /// <summary>
        /// Item shortcuts reach IKeysSettings the same way; any persistence of the settings object
        /// happens outside this class.
        /// </summary>
        public string AddItemKey
        {
            get { return _keysSettings.AddItemKey; }
            set
            {
                _keysSettings.AddItemKey = value;
                OnPropertyChanged("AddItemKey");
            }
        }

        public string AddItemModifier
        {
            get { return _keysSettings.AddItemModifier; }
            set
            {
                _keysSettings.AddItemModifier = value;
                OnPropertyChanged("AddItemModifier");
            }
        }

        public string DeleteItemKey
        {
            get { return _keysSettings.DeleteItemKey; }
            set
            {
                _keysSettings.DeleteItemKey = value;
                OnPropertyChanged("DeleteItemKey");
            }
        }

        public string DeleteItemModifier
        {
            get { return _keysSettings.DeleteItemModifier; }
            set
            {
                _keysSettings.DeleteItemModifier = value;
                OnPropertyChanged("DeleteItemModifier");
            }
        }

        /// <summary>
        /// Each property notifies under its own name, so a change to SelectKey does not refresh
        /// controls bound to SelectModifier.
        /// </summary>
        public string SelectKey
        {
            get { return _keysSettings.SelectKey; }
            set
            {
                _keysSettings.SelectKey = value;
                OnPropertyChanged("SelectKey");
            }
        }

        public string SelectModifier
        {
            get { return _keysSettings.SelectModifier; }
            set
            {
                _keysSettings.SelectModifier = value;
                OnPropertyChanged("SelectModifier");
            }
        }

        /// <summary>
        /// These properties only store the shortcut for saving; the setter does not itself save the
        /// settings.
        /// </summary>
        public string SaveKey
        {
            get { return _keysSettings.SaveKey; }
            set
            {
                _keysSettings.SaveKey = value;
                OnPropertyChanged("SaveKey");
            }
        }

        public string SaveModifier
        {
            get { return _keysSettings.SaveModifier; }
            set
            {
                _keysSettings.SaveModifier = value;
                OnPropertyChanged("SaveModifier");
            }
        }


    }
}
