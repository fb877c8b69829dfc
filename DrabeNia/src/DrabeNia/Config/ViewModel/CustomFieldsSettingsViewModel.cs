/*
 * Gives a settings screen editable copies of the names of three custom text fields and one custom
 * date field, plus two flags for each field: whether it is used and whether it is shown on an
 * invoice. Each property loads its value from the injected configuration settings the first time
 * it is read, and keeps it in a backing field after that. Later edits stay in the view model until
 * Save writes them to the configuration settings and to the column entries at indices 11 to 14,
 * then saves the column settings.
 */
using DrabeNia.Abstract;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;

namespace DrabeNia.Config.ViewModel
{
    public class CustomFieldsSettingsViewModel : BaseViewModel, ISettingsSave
    {
        /// <summary>
        /// Both references come from the constructor and are used for the life of the object;
        /// settings supplies the starting values and receives edits, and columnsSettings receives
        /// column names and visibility.
        /// </summary>
        IConfigurationSettings settings;
        IColumnsSettings columnsSettings;

        /// <summary>
        /// Nothing is read here, so the settings are first read when a property getter runs.
        /// </summary>
        public CustomFieldsSettingsViewModel(IConfigurationSettings settings, IColumnsSettings columnsSettings)
        {
            this.settings = settings;
            this.columnsSettings = columnsSettings;
        }

        /// <summary>
        /// Null or empty means "not loaded yet", so the getter reloads on the next read; the view
        /// model never holds an empty name.
        /// </summary>
        private string customTextField1;
        private string customTextField2;
        private string customTextField3;
        private string customDateField;

        /// <summary>
        /// Null means the flag has not been read from settings yet; after the first get or set it
        /// always holds a value.
        /// </summary>
        private bool? useCustomTextField1;
        private bool? useCustomTextField2;
        private bool? useCustomTextField3;
        private bool? useCustomDateField;

        private bool? showOnInvoiceCustomTextField1;
        private bool? showOnInvoiceCustomTextField2;
        private bool? showOnInvoiceCustomTextField3;
        private bool? showOnInvoiceCustomDateField;

        public string CustomTextField1
        {
            get
            {
                // A cleared name, for example one set to "", is replaced on this read by the
                // stored name, or by the default if none is stored, so an empty name is never
                // returned or saved.
                if (string.IsNullOrEmpty(customTextField1))
                {
                    // The default is the Field resource text joined with the field's number, so
                    // field 1 gets that text followed by "1".
                    if (string.IsNullOrEmpty(settings.CustomTextField1))
                        customTextField1 = Properties.Resources.Field + 1;
                    else
                        customTextField1 = settings.CustomTextField1;
                }

                return customTextField1;
            }
            // No equality check is made, so every assignment raises the change notification, even
            // when the value is unchanged.
            set
            {
                customTextField1 = value;
                OnPropertyChanged(nameof(CustomTextField1));
            }
        }

        public string CustomTextField2
        {
            get
            {
                if (string.IsNullOrEmpty(customTextField2))
                {
                    if (string.IsNullOrEmpty(settings.CustomTextField2))
                        customTextField2 = Properties.Resources.Field + 2;
                    else
                        customTextField2 = settings.CustomTextField2;
                }

                return customTextField2;
            }
            set
            {
                customTextField2 = value;
                OnPropertyChanged(nameof(CustomTextField2));
            }
        }

        public string CustomTextField3
        {
            get
            {
                if (string.IsNullOrEmpty(customTextField3))
                {
                    if (string.IsNullOrEmpty(settings.CustomTextField3))
                        customTextField3 = Properties.Resources.Field + 3;
                    else
                        customTextField3 = settings.CustomTextField3;
                }

                return customTextField3;
            }
            set
            {
                customTextField3 = value;
                OnPropertyChanged(nameof(CustomTextField3));
            }
        }

        public string CustomDateField
        {
            get
            {
                if (string.IsNullOrEmpty(customDateField))
                {
                    // The date field continues the numbering, so its default ends in 4.
                    if (string.IsNullOrEmpty(settings.CustomDateField))
                        customDateField = Properties.Resources.Field + 4;
                    else
                        customDateField = settings.CustomDateField;
                }

                return customDateField;
            }
            set
            {
                customDateField = value;
                OnPropertyChanged(nameof(CustomDateField));
            }
        }

        public bool UseCustomTextField1
        {
            get
            {
                // Copies the stored flag only once; changes made to settings by other code after
                // this read are not seen.
                if (useCustomTextField1 == null)
                    useCustomTextField1 = settings.UseCustomTextField1;

                // The cast cannot fail, because the line above ensures the backing field is not
                // null.
                return (bool)useCustomTextField1;
            }
            set
            {
                useCustomTextField1 = value;
                OnPropertyChanged(nameof(UseCustomTextField1));
            }
        }

        public bool UseCustomTextField2
        {
            get
            {
                if (useCustomTextField2 == null)
                    useCustomTextField2 = settings.UseCustomTextField2;

                return (bool)useCustomTextField2;
            }
            set
            {
                useCustomTextField2 = value;
                OnPropertyChanged(nameof(UseCustomTextField2));
            }
        }

        public bool UseCustomTextField3
        {
            get
            {
                if (useCustomTextField3 == null)
                    useCustomTextField3 = settings.UseCustomTextField3;

                return (bool)useCustomTextField3;
            }
            set
            {
                useCustomTextField3 = value;
                OnPropertyChanged(nameof(UseCustomTextField3));
            }
        }

        public bool UseCustomDateField
        {
            get
            {
                if (useCustomDateField == null)
                    useCustomDateField = settings.UseCustomDateField;

                return (bool)useCustomDateField;
            }
            set
            {
                useCustomDateField = value;
                OnPropertyChanged(nameof(UseCustomDateField));
            }
        }

        /// <summary>
        /// The public name leaves out "Text", but it reads and writes the text field 1 invoice
        /// flag.
        /// </summary>
        public bool ShowOnInvoiceCustomField1
        {
            get 
            {
                if (showOnInvoiceCustomTextField1 == null)
                    showOnInvoiceCustomTextField1 = settings.ShowOnInvoiceCustomTextField1;

                return (bool)showOnInvoiceCustomTextField1;
            }
            set
            {
                showOnInvoiceCustomTextField1 = value;
                OnPropertyChanged(nameof(ShowOnInvoiceCustomField1));
            }
        }

        public bool ShowOnInvoiceCustomField2
        {
            get
            {
                if (showOnInvoiceCustomTextField2 == null)
                    showOnInvoiceCustomTextField2 = settings.ShowOnInvoiceCustomTextField2;

                return (bool)showOnInvoiceCustomTextField2;
            }
            set
            {
                showOnInvoiceCustomTextField2 = value;
                OnPropertyChanged(nameof(ShowOnInvoiceCustomField2));
            }
        }

        public bool ShowOnInvoiceCustomField3
        {
            get
            {
                if (showOnInvoiceCustomTextField3 == null)
                    showOnInvoiceCustomTextField3 = settings.ShowOnInvoiceCustomTextField3;

                return (bool)showOnInvoiceCustomTextField3;
            }
            set
            {
                showOnInvoiceCustomTextField3 = value;
                OnPropertyChanged(nameof(ShowOnInvoiceCustomField3));
            }
        }

        public bool ShowOnInvoiceCustomDateField
        {
            get
            {
                if (showOnInvoiceCustomDateField == null)
                    showOnInvoiceCustomDateField = settings.ShowOnInvoiceCustomDateField;

                return (bool)showOnInvoiceCustomDateField;
            }
            set
            {
                showOnInvoiceCustomDateField = value;
                OnPropertyChanged(nameof(ShowOnInvoiceCustomDateField));
            }
        }

        /// <summary>
        /// Copies all edited values to settings and mirrors the names, and any changed use flags,
        /// onto column entries 11 to 14, which must exist in columnsSettings.Documents. Only
        /// columnsSettings is saved here.
        /// </summary>
        public void Save()
        {
            // The properties are read here, so a name that was never loaded or was cleared falls
            // back to the stored name or the default.
            settings.CustomTextField1 = CustomTextField1;
            settings.CustomTextField2 = CustomTextField2;
            settings.CustomTextField3 = CustomTextField3;
            settings.CustomDateField = CustomDateField;

            // Column names are set on every save, whether or not the names changed.
            columnsSettings.Documents[11].Name = CustomTextField1;
            columnsSettings.Documents[12].Name = CustomTextField2;
            columnsSettings.Documents[13].Name = CustomTextField3;
            columnsSettings.Documents[14].Name = CustomDateField;

            // Reading the property in this comparison loads the backing field if it is still null,
            // so the cast in the block below always has a value. Visibility changes only when the
            // flag changes, so a column shown or hidden in another way keeps that state if the
            // flag is unchanged.
            if (settings.UseCustomTextField1 != UseCustomTextField1)
            {
                settings.UseCustomTextField1 = UseCustomTextField1;
                // For example, if the stored flag is false and the user turns it on, the stored
                // flag becomes true and column 11 becomes visible; if the user leaves the flag
                // off, column 11 is not changed.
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

            // Invoice flags have no column, so they are written every time without a comparison.
            settings.ShowOnInvoiceCustomTextField1 = ShowOnInvoiceCustomField1;
            settings.ShowOnInvoiceCustomTextField2 = ShowOnInvoiceCustomField2;
            settings.ShowOnInvoiceCustomTextField3 = ShowOnInvoiceCustomField3;
            settings.ShowOnInvoiceCustomDateField = ShowOnInvoiceCustomDateField;

            // Runs last so that all the name and visibility changes above are saved together.
            columnsSettings.Save();
        }
    }
}
