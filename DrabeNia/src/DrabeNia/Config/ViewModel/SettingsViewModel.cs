/*
 * Backs a general settings page covering currency, number format, payment term, printing, address
 * layout and stock control. Each property reads its value from IConfigurationSettings on first
 * access and caches it, so edits stay in the view model until Save copies them back. Save first
 * runs SetCurrencySettings, which compares the cached values with the stored settings. Where they
 * differ, it also changes the shared culture used for formatting and the visibility of the stock
 * columns in the product column settings.
 */
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Configuration;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Core;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DrabeNia.Config.ViewModel
{
    public class SettingsViewModel : BaseViewModel, ISettingsSave
    {
        public SettingsViewModel(IConfigurationSettings settings, IColumnsSettings columnsSettings)
        {
            this.settings = settings;
            this.columnsSettings = columnsSettings;
        }

        private IConfigurationSettings settings;
        private IColumnsSettings columnsSettings;

        private Currency selectedCurrency;
        public Currency SelectedCurrency
        {
            get
            {
                // Single throws unless exactly one entry in Currency.Currencies has the stored
                // currency's Name.
                if (selectedCurrency == null)
                    selectedCurrency = (Currencies.Single(s => s.Name == settings.CurrencyType.Name));
                return selectedCurrency;
            }
            set
            {
                selectedCurrency = value;
                OnPropertyChanged("SelectedCurrency");
            }
        }

        private string paymentTerm;
        public string PaymentTerm
        {
            get
            {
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

        /// <summary>
        /// A nullable backing field uses null to mean "not read yet"; the next get fills it from
        /// settings, and false stays a real value.
        /// </summary>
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

        private bool? currencySymbolBeforeDigits;
        public bool CurrencySymbolBeforeDigits
        {
            get
            {
                if (currencySymbolBeforeDigits == null)
                    currencySymbolBeforeDigits = settings.ShowCurrencySymbolBeforeDigits;
                return currencySymbolBeforeDigits.Value;
            }
            set
            {
                currencySymbolBeforeDigits = value;
                OnPropertyChanged(nameof(CurrencySymbolBeforeDigits));
            }
        }

        private bool? dotDecimalSeparator;
        public bool DotDecimalSeparator
        {
            get
            {
                if (dotDecimalSeparator == null)
                    dotDecimalSeparator = settings.DotDecimalSeparator;
                return dotDecimalSeparator.Value;
            }
            set { dotDecimalSeparator = value; }
        }

        private bool? showCurrencySymbolNextToValues;
        public bool ShowCurrencySymbolNextToValues
        {
            get
            {
                if (showCurrencySymbolNextToValues == null)
                    showCurrencySymbolNextToValues = settings.ShowCurrency;
                return showCurrencySymbolNextToValues.Value;
            }
            set
            {
                showCurrencySymbolNextToValues = value;
                OnPropertyChanged(nameof(ShowCurrencySymbolNextToValues));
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

        private bool? useStockControl;
        public bool UseStockControl
        {
            get
            {
                if (useStockControl == null)
                    useStockControl = settings.UseStockControl;
                return useStockControl.Value;
            }
            set
            {
                useStockControl = value;
                OnPropertyChanged(nameof(UseStockControl));
            }
        }

        public List<Currency> Currencies
        {
            get { return Currency.Currencies; }
        }

        #region SAVE
        /// <summary>
        /// SetCurrencySettings must run before UseStockControl is written. It compares
        /// UseStockControl with the stored value to decide whether to change column visibility, so
        /// writing the setting first would make them equal and skip that change.
        /// DotDecimalSeparator and CurrencySymbolBeforeDigits are written only inside
        /// SetCurrencySettings.
        /// </summary>
        public void Save()
        {
            SetCurrencySettings();
            settings.PrintDocumentAfterWrite = PrintDocumentAfterWrite;
            settings.PaymentTerm = PaymentTerm;
            settings.ShowCurrency = ShowCurrencySymbolNextToValues;
            settings.ShowPostalCodeBeforeCity = ShowPostalCodeBeforeCity;
            settings.UseStockControl = UseStockControl;
        }

        private void SetCurrencySettings()
        {
            // Switching currency installs a new CultureInfo for the new currency's CultureName,
            // with user overrides enabled by the true argument. It also resets both stored EUR
            // format flags to false, so the EUR checks below compare against false.
            if (settings.CurrencyType.Name != SelectedCurrency.Name)
            {
                settings.CurrencyType = SelectedCurrency;
                Configuration.Configuration.GetCultureInfo = new CultureInfo(selectedCurrency.CultureName, true);
                settings.DotDecimalSeparator = false;
                settings.ShowCurrencySymbolBeforeDigits = false;
            }
            // Only EUR lets the user choose the decimal separator and symbol position; for any
            // other currency these two properties are not saved. Example: EUR with
            // DotDecimalSeparator true and a stored false sets the culture's currency decimal
            // separator to "." and stores true and "." on the settings.
            if (settings.CurrencyType.Name == "EUR")
            {
                if (settings.DotDecimalSeparator != DotDecimalSeparator)
                {
                    Configuration.Configuration.GetCultureInfo.NumberFormat.CurrencyDecimalSeparator = DotDecimalSeparator ? "." : ",";
                    settings.DotDecimalSeparator = DotDecimalSeparator;
                    settings.CurrencyType.DecimalSeparator = Configuration.Configuration.GetCultureInfo.NumberFormat.CurrencyDecimalSeparator;
                }
                if (settings.ShowCurrencySymbolBeforeDigits != CurrencySymbolBeforeDigits)
                {
                    // In .NET, currency pattern 2 puts the symbol before the number with a space
                    // and pattern 3 puts it after the number with a space. The chosen pattern is
                    // also copied onto the stored currency.
                    Configuration.Configuration.GetCultureInfo.NumberFormat.CurrencyPositivePattern = CurrencySymbolBeforeDigits ? 2 : 3;
                    settings.ShowCurrencySymbolBeforeDigits = CurrencySymbolBeforeDigits;
                    settings.CurrencyType.CurrencyPositivePattern = Configuration.Configuration.GetCultureInfo.NumberFormat.CurrencyPositivePattern;
                }
            }

            // For AOA the culture's currency symbol is overwritten on every Save, after any
            // culture switch above.
            if (settings.CurrencyType.Name == "AOA")
            {
                Configuration.Configuration.GetCultureInfo.NumberFormat.CurrencySymbol = "kz";
            }

            if (UseStockControl != settings.UseStockControl)
            {
                // The toggled columns are those at indices 7 to 12 of the product column list, so
                // the list needs at least 13 entries.
                var inStockColumn = columnsSettings.Products[7];
                var inStockDateColumn = columnsSettings.Products[8];
                var lastUpdatedColumn = columnsSettings.Products[9];
                var statusColumn = columnsSettings.Products[10];
                var trackingColumn = columnsSettings.Products[11];
                var useStockControlColumn = columnsSettings.Products[12];

                // All six stock columns get the same visibility, and the column settings are saved
                // right here, inside the currency step of Save.
                useStockControlColumn.Visible = trackingColumn.Visible = statusColumn.Visible = lastUpdatedColumn.Visible =
                    inStockDateColumn.Visible = inStockColumn.Visible = UseStockControl;

                columnsSettings.Save();

            }
        }
        #endregion
    }  

}
