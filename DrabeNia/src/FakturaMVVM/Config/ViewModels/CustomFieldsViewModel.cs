/*
 * Keeps an editable, lazily loaded copy of twelve custom-field settings: the labels of three text
 * fields and a date field, four usage flags and four invoice visibility flags. A getter fills its
 * backing field from Configuration.Settings on first read, and a setter changes only that copy and
 * raises OnPropertyChanged. Save writes the values back. The usage flags are the only values tied
 * to other state: when one differs from its stored value, Save also sets the visibility of a
 * matching column in ColumnsSettings.Instance.Documents. No call order is required, because Save
 * reads through the getters and loads any value that was never read.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Utils;
using System;
using FakturaMVVM.Properties;

namespace FakturaMVVM.Config.ViewModels
{
    /// <summary>
    /// Edits labels, usage and invoice visibility for three custom text fields and one date field.
    /// Each backing field stays null until first read, then loads from Configuration.Settings.
    /// Nothing is written back until Save.
    /// </summary>
    public class CustomFieldsViewModel : BaseViewModel, IConfigSave
    {
        /// <summary>
        /// These are the label caches. Null and empty both mean not loaded, so an empty label is
        /// never kept: the next read replaces it with the stored or default text.
        /// </summary>
        private String customTextField1 = null;
        private String customTextField2 = null;
        private String customTextField3 = null;
        private String customDateField = null;
        /// <summary>
        /// These are the flag caches. Null is their only not-loaded marker, so a loaded false stays
        /// false and is not read from settings again.
        /// </summary>
        private Boolean? useCustomTextField1 = null;
        private Boolean? useCustomTextField2 = null;
        private Boolean? useCustomTextField3 = null;
        private Boolean? useCustomDateField = null;
        private Boolean? showOnInvoiceCustomTextField1 = null;
        private Boolean? showOnInvoiceCustomTextField2 = null;
        private Boolean? showOnInvoiceCustomTextField3 = null;
        private Boolean? showOnInvoiceCustomDateField = null;

        public String CustomTextField1
        {
            get
            {
                // Empty counts as unset, so a label cleared in the UI shows its default on the
                // next read. The default is the resource text plus the field index: if
                // Resources.Field is "Field ", this gives "Field 1".
                if(String.IsNullOrEmpty(customTextField1))
                {
                    // Only an empty stored label falls back to the default. The default stays in
                    // this cache and reaches settings only when Save runs.
                    if(String.IsNullOrEmpty(Configuration.Settings.CustomTextField1))
                    {
                        customTextField1 = Resources.Field + 1;
                    }
                    else
                    {
                        // Once copied, the stored label is kept over later changes to
                        // Configuration.Settings for as long as the cache is non-empty.
                        customTextField1 = Configuration.Settings.CustomTextField1;
                    }
                }
                return customTextField1;
            }
            set
            {
                // The setter does no check: null or empty is accepted and raised as a change, but
                // the next read reloads, so a blank label is never returned or saved.
                customTextField1 = value;
                OnPropertyChanged("CustomTextField1");
            }
        }

        /// <summary>
        /// Same pattern as CustomTextField1, with index 2 in the default label, for example "Field
        /// 2" when Resources.Field is "Field ".
        /// </summary>
        public String CustomTextField2
        {
            get
            {
                if (String.IsNullOrEmpty(customTextField2))
                {
                    if (String.IsNullOrEmpty(Configuration.Settings.CustomTextField2))
                    {
                        customTextField2 = Resources.Field + 2;
                    }
                    else
                    {
                        customTextField2 = Configuration.Settings.CustomTextField2;
                    }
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
        /// Same pattern again, with index 3 in the default label.
        /// </summary>
        public String CustomTextField3
        {
            get
            {
                if (String.IsNullOrEmpty(customTextField3))
                {
                    if (String.IsNullOrEmpty(Configuration.Settings.CustomTextField3))
                    {
                        customTextField3 = Resources.Field + 3;
                    }
                    else
                    {
                        customTextField3 = Configuration.Settings.CustomTextField3;
                    }
                }
                return customTextField3;
            }
            set
            {
                customTextField3 = value;
                OnPropertyChanged("CustomTextField3");
            }
        }

        public String CustomDateField
        {
            get
            {
                if (String.IsNullOrEmpty(customDateField))
                {
                    if (String.IsNullOrEmpty(Configuration.Settings.CustomDateField))
                    {
                        // The date field takes index 4 for its default label, after the three text
                        // fields.
                        customDateField = Resources.Field + 4;
                    }
                    else
                    {
                        customDateField = Configuration.Settings.CustomDateField;
                    }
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
        /// Loaded once per instance. Later changes to Configuration.Settings are not picked up
        /// until a new view model is created.
        /// </summary>
        public Boolean UseCustomTextField1
        {
            get
            {
                if (useCustomTextField1 == null)
                {
                    useCustomTextField1 = Configuration.Settings.UseCustomTextField1;
                }
                return (Boolean)useCustomTextField1;
            }
            set
            {
                useCustomTextField1 = value;
                // Changes only the cache. The setting and the matching column are updated by Save,
                // which compares this value with the stored one.
                OnPropertyChanged("UseCustomTextField1");
            }
        }

        /// <summary>
        /// Text fields 2 and 3 and the date field repeat this pattern, each with its own setting
        /// and cache.
        /// </summary>
        public Boolean UseCustomTextField2
        {
            get
            {
                if (useCustomTextField2 == null)
                {
                    useCustomTextField2 = Configuration.Settings.UseCustomTextField2;
                }
                return (Boolean)useCustomTextField2;
            }
            set
            {
                useCustomTextField2 = value;
                OnPropertyChanged("UseCustomTextField2");
            }
        }

        public Boolean UseCustomTextField3
        {
            get
            {
                if (useCustomTextField3 == null)
                {
                    useCustomTextField3 = Configuration.Settings.UseCustomTextField3;
                }
                return (Boolean)useCustomTextField3;
            }
            set
            {
                useCustomTextField3 = value;
                OnPropertyChanged("UseCustomTextField3");
            }
        }

        public Boolean UseCustomDateField
        {
            get
            {
                if (useCustomDateField == null)
                {
                    useCustomDateField = Configuration.Settings.UseCustomDateField;
                }
                return (Boolean)useCustomDateField;
            }
            set
            {
                useCustomDateField = value;
                OnPropertyChanged("UseCustomDateField");
            }
        }

        /// <summary>
        /// Despite the CustomField name, this property reads and writes the
        /// ShowOnInvoiceCustomTextField1 setting. Properties 2 and 3 follow the same pattern.
        /// </summary>
        public Boolean ShowOnInvoiceCustomField1
        {
            get
            {
                if (showOnInvoiceCustomTextField1 == null)
                {
                    // Loaded the same way as the usage flags, from the
                    // ShowOnInvoiceCustomTextField1 setting.
                    showOnInvoiceCustomTextField1 = Configuration.Settings.ShowOnInvoiceCustomTextField1;
                }
                return (Boolean)showOnInvoiceCustomTextField1;
            }
            set
            {
                showOnInvoiceCustomTextField1 = value;
                OnPropertyChanged("ShowOnInvoiceCustomField1");
            }
        }

        public Boolean ShowOnInvoiceCustomField2
        {
            get
            {
                if (showOnInvoiceCustomTextField2 == null)
                {
                    showOnInvoiceCustomTextField2 = Configuration.Settings.ShowOnInvoiceCustomTextField2;
                }
                return (Boolean)showOnInvoiceCustomTextField2;
            }
            set
            {
                showOnInvoiceCustomTextField2 = value;
                OnPropertyChanged("ShowOnInvoiceCustomField2");
            }
        }

        public Boolean ShowOnInvoiceCustomField3
        {
            get
            {
                if (showOnInvoiceCustomTextField3 == null)
                {
                    showOnInvoiceCustomTextField3 = Configuration.Settings.ShowOnInvoiceCustomTextField3;
                }
                return (Boolean)showOnInvoiceCustomTextField3;
            }
            set
            {
                showOnInvoiceCustomTextField3 = value;
                OnPropertyChanged("ShowOnInvoiceCustomField3");
            }
        }

        public Boolean ShowOnInvoiceCustomDateField
        {
            get
            {
                if (showOnInvoiceCustomDateField == null)
                {
                    showOnInvoiceCustomDateField = Configuration.Settings.ShowOnInvoiceCustomDateField;
                }
                return (Boolean)showOnInvoiceCustomDateField;
            }
            set
            {
                showOnInvoiceCustomDateField = value;
                OnPropertyChanged("ShowOnInvoiceCustomDateField");
            }
        }

        /// <summary>
        /// Values never read are loaded through their getters first. Saving an untouched view model
        /// therefore writes back what was stored, except that empty labels become their defaults.
        /// </summary>
        public void Save()
        {
            // Every label goes through its getter and therefore always saves its
            // default or stored text.
            Configuration.Settings.CustomTextField1 = CustomTextField1;
            Configuration.Settings.CustomTextField2 = CustomTextField2;
            Configuration.Settings.CustomTextField3 = CustomTextField3;
            Configuration.Settings.CustomDateField = CustomDateField;
            // Runs only when usage changed. The getter in the condition fills the backing field,
            // so the cast below never sees null. Documents indexes 11, 12 and 13 follow text
            // fields 1 to 3, and index 14 follows the date field.
            if (Configuration.Settings.UseCustomTextField1 != UseCustomTextField1)
            {
                // The setting is updated before the column. Example: the stored usage is true and
                // the user unchecks the box, so the condition is true, the setting becomes false
                // and Documents[11].Visible is set to false. When usage is unchanged, the column
                // is left as it is.
                Configuration.Settings.UseCustomTextField1 = UseCustomTextField1;
                ColumnsSettings.Instance.Documents[11].Visible = (Boolean)useCustomTextField1;
            }
            if (Configuration.Settings.UseCustomTextField2 != UseCustomTextField2)
            {
                Configuration.Settings.UseCustomTextField2 = UseCustomTextField2;
                ColumnsSettings.Instance.Documents[12].Visible = (Boolean)useCustomTextField2;
            }
            if (Configuration.Settings.UseCustomTextField3 != UseCustomTextField3)
            {
                Configuration.Settings.UseCustomTextField3 = UseCustomTextField3;
                ColumnsSettings.Instance.Documents[13].Visible = (Boolean)useCustomTextField3;
            }
            if(Configuration.Settings.UseCustomDateField != UseCustomDateField)
            {
                Configuration.Settings.UseCustomDateField = UseCustomDateField;
                // Example: the stored date usage is false and the box is checked in the UI, so the
                // setting becomes true and column 14 is shown.
                ColumnsSettings.Instance.Documents[14].Visible = (Boolean)useCustomDateField;
            }
            // Invoice visibility is always written and never affects column visibility.
            Configuration.Settings.ShowOnInvoiceCustomTextField1 = ShowOnInvoiceCustomField1;
            // Like the labels, each flag passes through its getter, so a flag that was never read
            // writes back the value it just loaded from the same setting.
            Configuration.Settings.ShowOnInvoiceCustomTextField2 = ShowOnInvoiceCustomField2;
            Configuration.Settings.ShowOnInvoiceCustomTextField3 = ShowOnInvoiceCustomField3;
            Configuration.Settings.ShowOnInvoiceCustomDateField = ShowOnInvoiceCustomDateField;
        }
    }
}
