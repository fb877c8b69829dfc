/*
 * Covers the payment term, printing after a document is written, and postal code position. Save
 * writes all three values, including ones the page never read, because each getter falls back to
 * the stored setting.
 */
using DrabeNia.Core;
using System.Collections.Generic;

namespace DrabeNia.Modules.Settings.ViewModel
{
    /// <summary>
    /// General settings. Each property loads its value from the configuration on first read and
    /// writes it back only in Save. Currency and stock control have their own pages
    /// (CurrencySettingsViewModel, InventorySettingsViewModel).
    /// </summary>
    public class SettingsViewModel : BaseViewModel, ISettingsSave
    {
        public SettingsViewModel(IConfigurationSettings settings)
        {
            this.settings = settings;
        }

        private IConfigurationSettings settings;

        private string paymentTerm;
        public string PaymentTerm
        {
            get
            {
                // A null field means the value is not loaded yet; an empty string from settings is
                // cached as it is.
                if (paymentTerm == null)
                    paymentTerm = settings.PaymentTerm;
                return paymentTerm;
            }
            set
            {
                paymentTerm = value;
                OnPropertyChanged(nameof(PaymentTerm));
            }
        }

        private bool? printDocumentAfterWrite;
        public bool PrintDocumentAfterWrite
        {
            get
            {
                if (printDocumentAfterWrite == null)
                    printDocumentAfterWrite = settings.PrintDocumentAfterWrite;
                return printDocumentAfterWrite.Value;
            }
            set
            {
                printDocumentAfterWrite = value;
                OnPropertyChanged(nameof(PrintDocumentAfterWrite));
            }
        }

        private bool? showPostalCodeBeforeCity;
        public bool ShowPostalCodeBeforeCity
        {
            get
            {
                if (showPostalCodeBeforeCity == null)
                    showPostalCodeBeforeCity = settings.ShowPostalCodeBeforeCity;
                return showPostalCodeBeforeCity.Value;
            }
            set
            {
                showPostalCodeBeforeCity = value;
                OnPropertyChanged(nameof(ShowPostalCodeBeforeCity));
            }
        }

        #region SAVE
        /// <summary>
        /// Reading the properties here loads any value not yet read, so unchanged settings are
        /// written back with the same value.
        /// </summary>
        public void Save()
        {
            settings.PrintDocumentAfterWrite = PrintDocumentAfterWrite;
            settings.PaymentTerm = PaymentTerm;
            settings.ShowPostalCodeBeforeCity = ShowPostalCodeBeforeCity;
        }
        #endregion
    }  

}
