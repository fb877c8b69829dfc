/*
 * Edits the names and flags of four custom fields (three text fields and one date field) for sales
 * documents, and the same four for purchases, then writes them back to configuration and to the
 * column layout. Each property loads from IConfigurationSettings on its first read and afterwards
 * keeps the edited value in a private field, so nothing is written back until Save runs. Save
 * copies every value back and renames fixed entries in columnsSettings.Documents and
 * columnsSettings.Purchases. It changes a column's visibility only when its use flag differs from
 * the stored one, and it calls columnsSettings.Save once at the end.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class CustomFieldsSettingsViewModel : BaseViewModel, ISettingsSave
    {
        /// <summary>
        /// Holds the initial values and receives the final ones: every getter reads it while its
        /// field is still unset, and Save writes all sixteen values back to it.
        /// </summary>
        private IConfigurationSettings settings;
        /// <summary>
        /// Used only in Save, where entries at fixed indices of its Documents and Purchases lists
        /// are renamed and shown or hidden.
        /// </summary>
        private IColumnsSettings columnsSettings;

        public CustomFieldsSettingsViewModel(IConfigurationSettings settings, IColumnsSettings columnsSettings)
        {
            this.settings = settings;
            this.columnsSettings = columnsSettings;
        }

        /// <summary>
        /// A null or empty name counts as not loaded yet, so the getters fall back to settings or a
        /// default whenever they find one empty.
        /// </summary>
        private string customTextField1;
        private string customTextField2;
        private string customTextField3;
        private string customDateField;
        /// <summary>
        /// A null flag means not loaded yet; once a getter or setter gives it a value, settings is
        /// no longer read for that flag until Save.
        /// </summary>
        private bool? useCustomTextField1;
        private bool? useCustomTextField2;
        private bool? useCustomTextField3;
        private bool? useCustomDateField;
        private bool? showOnInvoiceCustomTextField1;
        private bool? showOnInvoiceCustomTextField2;
        private bool? showOnInvoiceCustomTextField3;
        private bool? showOnInvoiceCustomDateField;

        /// <summary>
        /// Returns the edited name, otherwise the stored name, otherwise a default. An empty string
        /// counts as unset, so setting "" makes the next read return the stored name or the default
        /// again; a name cannot be left empty through this property.
        /// </summary>
        public string CustomTextField1
        {
            get
            {
                if (string.IsNullOrEmpty(customTextField1))
                {
                    // When the stored name is also empty, the default is Resources.Field followed
                    // by the number 1; fields 2 and 3 append 2 and 3, and the date field appends
                    // 4.
                    if (string.IsNullOrEmpty(settings.CustomTextField1))
                        customTextField1 = Resources.Field + 1;
                    else
                        customTextField1 = settings.CustomTextField1;
                }
                return customTextField1;
            }
            set
            {
                // Stores the value as given, including null or empty, and raises the notification;
                // the fallback applies only on the next read.
                customTextField1 = value;
                OnPropertyChanged("CustomTextField1");
            }
        }

        /// <summary>
        /// Same three-step lookup as CustomTextField1, against settings.CustomTextField2, with
        /// Resources.Field + 2 as the default.
        /// </summary>
        public string CustomTextField2
        {
            get
            {
                if (string.IsNullOrEmpty(customTextField2))
                {
                    if (string.IsNullOrEmpty(settings.CustomTextField2))
                        customTextField2 = Resources.Field + 2;
                    else
                        customTextField2 = settings.CustomTextField2;
                }
                return customTextField2;
            }
            set
            {
                customTextField2 = value;
                OnPropertyChanged("CustomTextField2");
            }
        }

        /// <summary>
        /// Same lookup again, for the third text field, with Resources.Field + 3 as the default.
        /// </summary>
        public string CustomTextField3
        {
            get
            {
                if (string.IsNullOrEmpty(customTextField3))
                {
                    if (string.IsNullOrEmpty(settings.CustomTextField3))
                        customTextField3 = Resources.Field + 3;
                    else
                        customTextField3 = settings.CustomTextField3;
                }
                return customTextField3;
            }
            set
            {
                customTextField3 = value;
                OnPropertyChanged("CustomTextField3");
            }
        }

        /// <summary>
        /// The date field's label is a string like the others; its default number is 4, after the
        /// three text fields.
        /// </summary>
        public string CustomDateField
        {
            get
            {
                if (string.IsNullOrEmpty(customDateField))
                {
                    if (string.IsNullOrEmpty(settings.CustomDateField))
                        customDateField = Resources.Field + 4;
                    else
                        customDateField = settings.CustomDateField;
                }
                return customDateField;
            }
            set
            {
                customDateField = value;
                OnPropertyChanged("CustomDateField");
            }
        }

        /// <summary>
        /// Loads the flag from settings once, then returns the held value.
        /// </summary>
        public bool UseCustomTextField1
        {
            get
            {
                if (!useCustomTextField1.HasValue)
                {
                    useCustomTextField1 = settings.UseCustomTextField1;
                }
                // The cast always finds a value, because the branch above fills the nullable
                // whenever it is empty.
                return (bool)useCustomTextField1;
            }
            set
            {
                useCustomTextField1 = value;
                OnPropertyChanged("UseCustomTextField1");
            }
        }

        public bool UseCustomTextField2
        {
            get
            {
                if (!useCustomTextField2.HasValue)
                {
                    useCustomTextField2 = settings.UseCustomTextField2;
                }
                return (bool)useCustomTextField2;
            }
            set
            {
                useCustomTextField2 = value;
                OnPropertyChanged("UseCustomTextField2");
            }
        }

        public bool UseCustomTextField3
        {
            get
            {
                if (!useCustomTextField3.HasValue)
                {
                    useCustomTextField3 = settings.UseCustomTextField3;
                }
                return (bool)useCustomTextField3;
            }
            set
            {
                useCustomTextField3 = value;
                OnPropertyChanged("UseCustomTextField3");
            }
        }

        public bool UseCustomDateField
        {
            get
            {
                if (!useCustomDateField.HasValue)
                {
                    useCustomDateField = settings.UseCustomDateField;
                }
                return (bool)useCustomDateField;
            }
            set
            {
                useCustomDateField = value;
                OnPropertyChanged("UseCustomDateField");
            }
        }

        /// <summary>
        /// Reads and writes the backing field showOnInvoiceCustomTextField1 and the settings member
        /// ShowOnInvoiceCustomTextField1; the notification uses this property's name, which has no
        /// "Text" in it.
        /// </summary>
        public bool ShowOnInvoiceCustomField1
        {
            get
            {
                if (!showOnInvoiceCustomTextField1.HasValue)
                {
                    showOnInvoiceCustomTextField1 = settings.ShowOnInvoiceCustomTextField1;
                }
                return (bool)showOnInvoiceCustomTextField1;
            }
            set
            {
                showOnInvoiceCustomTextField1 = value;
                OnPropertyChanged("ShowOnInvoiceCustomField1");
            }
        }

        public bool ShowOnInvoiceCustomField2
        {
            get
            {
                if (!showOnInvoiceCustomTextField2.HasValue)
                {
                    showOnInvoiceCustomTextField2 = settings.ShowOnInvoiceCustomTextField2;
                }
                return (bool)showOnInvoiceCustomTextField2;
            }
            set
            {
                showOnInvoiceCustomTextField2 = value;
                OnPropertyChanged("ShowOnInvoiceCustomField2");
            }
        }

        public bool ShowOnInvoiceCustomField3
        {
            get
            {
                if (!showOnInvoiceCustomTextField3.HasValue)
                {
                    showOnInvoiceCustomTextField3 = settings.ShowOnInvoiceCustomTextField3;
                }
                return (bool)showOnInvoiceCustomTextField3;
            }
            set
            {
                showOnInvoiceCustomTextField3 = value;
                OnPropertyChanged("ShowOnInvoiceCustomField3");
            }
        }

        public bool ShowOnInvoiceCustomDateField
        {
            get
            {
                if (!showOnInvoiceCustomDateField.HasValue)
                {
                    showOnInvoiceCustomDateField = settings.ShowOnInvoiceCustomDateField;
                }
                return (bool)showOnInvoiceCustomDateField;
            }
            set
            {
                showOnInvoiceCustomDateField = value;
                OnPropertyChanged("ShowOnInvoiceCustomDateField");
            }
        }

        /// <summary>
        /// Purchase counterparts of the sales fields, with the same rule that null means not
        /// loaded; they map to separate settings members and to the Purchases column list.
        /// </summary>
        private string purchaseCustomTextField1;
        private string purchaseCustomTextField2;
        private string purchaseCustomTextField3;
        private string purchaseCustomDateField;
        private bool? usePurchaseCustomTextField1;
        private bool? usePurchaseCustomTextField2;
        private bool? usePurchaseCustomTextField3;
        private bool? usePurchaseCustomDateField;
        private bool? showOnInvoicePurchaseCustomTextField1;
        private bool? showOnInvoicePurchaseCustomTextField2;
        private bool? showOnInvoicePurchaseCustomTextField3;
        private bool? showOnInvoicePurchaseCustomDateField;


        /// <summary>
        /// Same lookup as CustomTextField1, but against settings.PurchaseCustomTextField1. Defaults
        /// are numbered 1 to 4 apart from the sales fields, so a sales field and a purchase field
        /// can end up with the same default name.
        /// </summary>
        public string PurchaseCustomTextField1
        {
            get
            {
                if (string.IsNullOrEmpty(purchaseCustomTextField1))
                {
                    if (string.IsNullOrEmpty(settings.PurchaseCustomTextField1))
                        purchaseCustomTextField1 = Resources.Field + 1;
                    else
                        purchaseCustomTextField1 = settings.PurchaseCustomTextField1;
                }
                return purchaseCustomTextField1;
            }
            set
            {
                purchaseCustomTextField1 = value;
                OnPropertyChanged("PurchaseCustomTextField1");
            }
        }

        public string PurchaseCustomTextField2
        {
            get
            {
                if (string.IsNullOrEmpty(purchaseCustomTextField2))
                {
                    if (string.IsNullOrEmpty(settings.PurchaseCustomTextField2))
                        purchaseCustomTextField2 = Resources.Field + 2;
                    else
                        purchaseCustomTextField2 = settings.PurchaseCustomTextField2;
                }
                return purchaseCustomTextField2;
            }
            set
            {
                purchaseCustomTextField2 = value;
                OnPropertyChanged("PurchaseCustomTextField2");
            }
        }

        public string PurchaseCustomTextField3
        {
            get
            {
                if (string.IsNullOrEmpty(purchaseCustomTextField3))
                {
                    if (string.IsNullOrEmpty(settings.PurchaseCustomTextField3))
                        purchaseCustomTextField3 = Resources.Field + 3;
                    else
                        purchaseCustomTextField3 = settings.PurchaseCustomTextField3;
                }
                return purchaseCustomTextField3;
            }
            set
            {
                purchaseCustomTextField3 = value;
                OnPropertyChanged("PurchaseCustomTextField3");
            }
        }

        public string PurchaseCustomDateField
        {
            get
            {
                if (string.IsNullOrEmpty(purchaseCustomDateField))
                {
                    if (string.IsNullOrEmpty(settings.PurchaseCustomDateField))
                        purchaseCustomDateField = Resources.Field + 4;
                    else
                        purchaseCustomDateField = settings.PurchaseCustomDateField;
                }
                return purchaseCustomDateField;
            }
            set
            {
                purchaseCustomDateField = value;
                OnPropertyChanged("PurchaseCustomDateField");
            }
        }

        /// <summary>
        /// Same lazy load as UseCustomTextField1, against the purchase flag in settings.
        /// </summary>
        public bool UsePurchaseCustomTextField1
        {
            get
            {
                if (!usePurchaseCustomTextField1.HasValue)
                {
                    usePurchaseCustomTextField1 = settings.UsePurchaseCustomTextField1;
                }
                return (bool)usePurchaseCustomTextField1;
            }
            set
            {
                usePurchaseCustomTextField1 = value;
                OnPropertyChanged("UsePurchaseCustomTextField1");
            }
        }

        public bool UsePurchaseCustomTextField2
        {
            get
            {
                if (!usePurchaseCustomTextField2.HasValue)
                {
                    usePurchaseCustomTextField2 = settings.UsePurchaseCustomTextField2;
                }
                return (bool)usePurchaseCustomTextField2;
            }
            set
            {
                usePurchaseCustomTextField2 = value;
                OnPropertyChanged("UsePurchaseCustomTextField2");
            }
        }

        public bool UsePurchaseCustomTextField3
        {
            get
            {
                if (!usePurchaseCustomTextField3.HasValue)
                {
                    usePurchaseCustomTextField3 = settings.UsePurchaseCustomTextField3;
                }
                return (bool)usePurchaseCustomTextField3;
            }
            set
            {
                usePurchaseCustomTextField3 = value;
                OnPropertyChanged("UsePurchaseCustomTextField3");
            }
        }

        public bool UsePurchaseCustomDateField
        {
            get
            {
                if (!usePurchaseCustomDateField.HasValue)
                {
                    usePurchaseCustomDateField = settings.UsePurchaseCustomDateField;
                }
                return (bool)usePurchaseCustomDateField;
            }
            set
            {
                usePurchaseCustomDateField = value;
                OnPropertyChanged("UsePurchaseCustomDateField");
            }
        }

        /// <summary>
        /// The notification name matches this property, not the backing field or the settings
        /// member, both of which contain "Text".
        /// </summary>
        public bool ShowOnInvoicePurchaseCustomField1
        {
            get
            {
                if (!showOnInvoicePurchaseCustomTextField1.HasValue)
                {
                    showOnInvoicePurchaseCustomTextField1 = settings.ShowOnInvoicePurchaseCustomTextField1;
                }
                return (bool)showOnInvoicePurchaseCustomTextField1;
            }
            set
            {
                showOnInvoicePurchaseCustomTextField1 = value;
                OnPropertyChanged("ShowOnInvoicePurchaseCustomField1");
            }
        }

        public bool ShowOnInvoicePurchaseCustomField2
        {
            get
            {
                if (!showOnInvoicePurchaseCustomTextField2.HasValue)
                {
                    showOnInvoicePurchaseCustomTextField2 = settings.ShowOnInvoicePurchaseCustomTextField2;
                }
                return (bool)showOnInvoicePurchaseCustomTextField2;
            }
            set
            {
                showOnInvoicePurchaseCustomTextField2 = value;
                OnPropertyChanged("ShowOnInvoicePurchaseCustomField2");
            }
        }

        public bool ShowOnInvoicePurchaseCustomField3
        {
            get
            {
                if (!showOnInvoicePurchaseCustomTextField3.HasValue)
                {
                    showOnInvoicePurchaseCustomTextField3 = settings.ShowOnInvoicePurchaseCustomTextField3;
                }
                return (bool)showOnInvoicePurchaseCustomTextField3;
            }
            set
            {
                showOnInvoicePurchaseCustomTextField3 = value;
                OnPropertyChanged("ShowOnInvoicePurchaseCustomField3");
            }
        }

        public bool ShowOnInvoicePurchaseCustomDateField
        {
            get
            {
                if (!showOnInvoicePurchaseCustomDateField.HasValue)
                {
                    showOnInvoicePurchaseCustomDateField = settings.ShowOnInvoicePurchaseCustomDateField;
                }
                return (bool)showOnInvoicePurchaseCustomDateField;
            }
            set
            {
                showOnInvoicePurchaseCustomDateField = value;
                OnPropertyChanged("ShowOnInvoicePurchaseCustomDateField");
            }
        }

        #region ISettingsSave Members

        /// <summary>
        /// Writes the sales block first, then the purchase block, each in the same order: names to
        /// settings, names to columns, use flags with column visibility, then show-on-invoice
        /// flags. columnsSettings.Save runs only at the very end, so an exception in an earlier
        /// step skips it.
        /// </summary>
        public void Save()
        {
            // These names come from the backing fields, so they hold what a getter loaded or a
            // setter stored since construction.
            settings.CustomTextField1 = customTextField1;
            settings.CustomTextField2 = customTextField2;
            // This line reads the property rather than the field, so an unread or empty name is
            // replaced by the stored name or the default before it is written.
            settings.CustomTextField3 = CustomTextField3;
            settings.CustomDateField = customDateField;

            // The sales custom columns sit at fixed positions 11 to 14 of Documents, in the order
            // text 1, text 2, text 3, date; the column headers get the same names that were
            // written to settings.
            columnsSettings.Documents[11].Name = customTextField1;
            columnsSettings.Documents[12].Name = customTextField2;
            columnsSettings.Documents[13].Name = customTextField3;
            columnsSettings.Documents[14].Name = customDateField;

            // Reading the property here loads useCustomTextField1 from settings if it is still
            // null, so the cast inside the branch always finds a value. Visibility is set only
            // when the flag changed. For example, stored true and edited false stores false and
            // hides column 11, while stored true and edited true changes nothing.
            if (settings.UseCustomTextField1 != UseCustomTextField1)
            {
                settings.UseCustomTextField1 = UseCustomTextField1;
                columnsSettings.Documents[11].Visible = (bool)useCustomTextField1;
            }
            if (settings.UseCustomTextField2 != UseCustomTextField2)
            {
                settings.UseCustomTextField2 = UseCustomTextField2;
                columnsSettings.Documents[12].Visible = (bool)useCustomTextField2;
            }
            if (settings.UseCustomTextField3 != UseCustomTextField3)
            {
                settings.UseCustomTextField3 = UseCustomTextField3;
                columnsSettings.Documents[13].Visible = (bool)useCustomTextField3;
            }
            if (settings.UseCustomDateField != UseCustomDateField)
            {
                settings.UseCustomDateField = UseCustomDateField;
                columnsSettings.Documents[14].Visible = (bool)useCustomDateField;
            }

            // Show-on-invoice flags are written every time and touch no column.
            settings.ShowOnInvoiceCustomTextField1 = ShowOnInvoiceCustomField1;
            settings.ShowOnInvoiceCustomTextField2 = ShowOnInvoiceCustomField2;
            settings.ShowOnInvoiceCustomTextField3 = ShowOnInvoiceCustomField3;
            settings.ShowOnInvoiceCustomDateField = ShowOnInvoiceCustomDateField;

            // Purchase names follow the sales pattern, and again the third one goes through its
            // property.
            settings.PurchaseCustomTextField1 = purchaseCustomTextField1;
            settings.PurchaseCustomTextField2 = purchaseCustomTextField2;
            settings.PurchaseCustomTextField3 = PurchaseCustomTextField3;
            settings.PurchaseCustomDateField = purchaseCustomDateField;

            // The purchase custom columns sit at positions 9 to 12 of Purchases, again in the
            // order text 1, text 2, text 3, date.
            columnsSettings.Purchases[9].Name = purchaseCustomTextField1;
            columnsSettings.Purchases[10].Name = purchaseCustomTextField2;
            columnsSettings.Purchases[11].Name = purchaseCustomTextField3;
            columnsSettings.Purchases[12].Name = purchaseCustomDateField;

            // Same change-only rule as the sales block: the property read fills the nullable
            // before the cast, and Purchases[9] visibility changes only when the flag differs from
            // the stored one.
            if (settings.UsePurchaseCustomTextField1 != UsePurchaseCustomTextField1)
            {
                settings.UsePurchaseCustomTextField1 = UsePurchaseCustomTextField1;
                columnsSettings.Purchases[9].Visible = (bool)usePurchaseCustomTextField1;
            }
            if (settings.UsePurchaseCustomTextField2 != UsePurchaseCustomTextField2)
            {
                settings.UsePurchaseCustomTextField2 = UsePurchaseCustomTextField2;
                columnsSettings.Purchases[10].Visible = (bool)usePurchaseCustomTextField2;
            }
            if (settings.UsePurchaseCustomTextField3 != UsePurchaseCustomTextField3)
            {
                settings.UsePurchaseCustomTextField3 = UsePurchaseCustomTextField3;
                columnsSettings.Purchases[11].Visible = (bool)usePurchaseCustomTextField3;
            }
            if (settings.UsePurchaseCustomDateField != UsePurchaseCustomDateField)
            {
                settings.UsePurchaseCustomDateField = UsePurchaseCustomDateField;
                columnsSettings.Purchases[12].Visible = (bool)usePurchaseCustomDateField;
            }

            settings.ShowOnInvoicePurchaseCustomTextField1 = ShowOnInvoicePurchaseCustomField1;
            settings.ShowOnInvoicePurchaseCustomTextField2 = ShowOnInvoicePurchaseCustomField2;
            settings.ShowOnInvoicePurchaseCustomTextField3 = ShowOnInvoicePurchaseCustomField3;
            settings.ShowOnInvoicePurchaseCustomDateField = ShowOnInvoicePurchaseCustomDateField;

            // Persists the column layout once, after both Documents and Purchases entries have
            // been renamed and their visibility updated.
            columnsSettings.Save();
		}

        #endregion
    }
}
