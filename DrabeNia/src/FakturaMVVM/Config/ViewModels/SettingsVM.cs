/*
 * Presents the general application settings for editing. Each property loads its value from
 * Configuration.Settings on first read, using a null backing field to mean not yet loaded, and
 * keeps edits in memory. Save reads every property and writes it back, so values never touched
 * return unchanged. Changing the currency-symbol position also changes the selected currency's
 * culture name immediately, before Save.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Utils.PrintManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FakturaMVVM.Config.ViewModels
{
    public class SettingsVM : BaseViewModel, Interfaces.IConfigSave
    {
        private Currency selectedCurrency;
        public Currency SelectedCurrency
        {
            get 
            {
                if (selectedCurrency == null)
                {
                    // Single throws if no currency, or more than one, has the configured
                    // currency's name.
                    selectedCurrency = Currencies.Single(s => s.Name == Configuration.Settings.CurrencyType.Name);
                }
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
                // Only null triggers loading, so an empty string entered by the user is kept and
                // saved as empty.
                if (paymentTerm == null)
                {
                    paymentTerm = Configuration.Settings.PaymentTerm;
                }
                return paymentTerm;
            }
            set
            {
                paymentTerm = value;
                OnPropertyChanged("PaymentTerm");
            }
        }

        private bool? printDocumentAfterWrite;
        public bool PrintDocumentAfterWrite
        {
            get
            {
                if (!printDocumentAfterWrite.HasValue)
                {
                    printDocumentAfterWrite = Configuration.Settings.PrintDocumentAfterWrite;
                }

                return printDocumentAfterWrite.Value;
            }
            set
            {
                printDocumentAfterWrite = value;
                OnPropertyChanged("PrintDocumentAfterWrite");
            }
        }

        private bool? currencySymbolBeforeDigits;
        /// <summary>
        /// Get or set true if currency symbol have to be located before digits.
        /// </summary>
        public bool CurrencySymbolBeforeDigits
        {
            get
            {
                if (!currencySymbolBeforeDigits.HasValue)
                {
                    currencySymbolBeforeDigits = Configuration.Settings.ShowCurrencySymbolBeforeDigits;
                }
                return currencySymbolBeforeDigits.Value;
            }
            set
            {
                currencySymbolBeforeDigits = value;

                // The culture name is set on the selected Currency object itself, an element of
                // Currency.Currencies, so the change applies as soon as the box is toggled.
                // Reading SelectedCurrency here loads it first if needed.
                if (value)
                {
                    SelectedCurrency.CultureName = "nl-NL";
                }
                else
                {
                    SelectedCurrency.CultureName = "de-DE";
                }

                OnPropertyChanged("CurrencySymbolBeforeDigits");
            }
        }

        /// <summary>
        /// The backing field is null until first read. After that the stored value is loaded once
        /// and edits stay in memory until Save.
        /// </summary>
        private bool? showCurrencySymbolNextToValues;
        /// <summary>
        /// Get or set true if show currency symbol next to values.
        /// </summary>
        public bool ShowCurrencySymbolNextToValues
        {
            get
            {
                if (!showCurrencySymbolNextToValues.HasValue)
                {
                    showCurrencySymbolNextToValues = Configuration.Settings.ShowCurrency;
                }
                return showCurrencySymbolNextToValues.Value;
            }
            set
            {
                showCurrencySymbolNextToValues = value;
                OnPropertyChanged("ShowCurrencySymbolNextToValues");
            }
        }

        private bool? showPostalCodeBeforeCity;
        /// <summary>
        /// Get or set true if postal code have to be located before the name of city.
        /// </summary>
        public bool ShowPostalCodeBeforeCity
        {
            get
            {
                if (!showPostalCodeBeforeCity.HasValue)
                {
                    showPostalCodeBeforeCity = Configuration.Settings.ShowPostalCodeBeforeCity;
                }
                return showPostalCodeBeforeCity.Value;
            }
            set
            {
                showPostalCodeBeforeCity = value;
                OnPropertyChanged("ShowPostalCodeBeforeCity");
            }
        }

        /// <summary>
        /// The backing field stays null until first read, when it loads UseStockControll from the
        /// settings. Save reads it back through the getter.
        /// </summary>
        private bool? useStockControl;
        /// <summary>
        /// Get or set true if use auto stock contril.
        /// </summary>
        public bool UseStockControl
        {
            get
            {
                if(!useStockControl.HasValue)
                {
                    useStockControl = Configuration.Settings.UseStockControll;
                }
                return useStockControl.Value;
            }
            set
            {
                useStockControl = value;
                OnPropertyChanged("UseStockControl");
            }
        }

        /// <summary>
        /// Each read returns Currency.Currencies, so SelectedCurrency is matched against that
        /// list's objects.
        /// </summary>
        public List<Currency> Currencies
        {
            get
            {
                return Currency.Currencies;
            }
        }

        public SettingsVM()
        { }

        public void Save()
        {
            // Each getter is read here, so every field is loaded from the settings if it has not
            // been already, and the write-back covers untouched settings too.
            Configuration.Settings.PrintDocumentAfterWrite = PrintDocumentAfterWrite;
            Configuration.Settings.PaymentTerm = PaymentTerm;
            Configuration.Settings.CurrencyType = SelectedCurrency;
            Configuration.Settings.ShowCurrency = ShowCurrencySymbolNextToValues;
            Configuration.Settings.ShowPostalCodeBeforeCity = ShowPostalCodeBeforeCity;
            Configuration.Settings.ShowCurrencySymbolBeforeDigits = CurrencySymbolBeforeDigits;
            Configuration.Settings.UseStockControll = UseStockControl;
        }
    }
}
