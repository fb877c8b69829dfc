/*
 * Backs a settings screen for money formatting: the currency's culture, decimal places, whether
 * the symbol is shown, a custom symbol and separators, and the positive and negative layout
 * patterns. Most values load lazily from ISettings.Configuration on first read and stay in the
 * view model until Save writes them back. The four custom strings are copied in the constructor
 * instead. Setters raise change notifications for the sample outputs, and those getters raise one
 * for CurrencyOutputCulture, so a view that formats the fixed sample amounts with that culture
 * shows a live preview.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class CurrencySettingsViewModel : BaseViewModel, ISettingsSave
    {
        #region Fields
        /// <summary>
        /// Source of every stored value this view model reads on first access and writes in Save.
        /// </summary>
        private ISettings _settings;

        private string format;
        private string selectedDecimalPlaces;

        private Currency selectedCurrency;

        private List<CurrencyPattern> positivePatternItems;
        private CurrencyPattern selectedPositivePattern;
        private List<CurrencyPattern> negativePatternItems;
        private CurrencyPattern selectedNeagtivePattern;

        /// <summary>
        /// Nullable so that null means "not read yet"; the property getter then loads it from
        /// configuration once.
        /// </summary>
        private bool? useCustomCurrencySettings;
        private string currencyISOCode;
        private string currencySymbol;
        private string currencyDecimalSeparator;
        private string currencyGroupSeparator;
        /// <summary>
        /// Rebuilt on every read of CurrencyOutputCulture, so whatever this holds between reads is
        /// not what the view gets.
        /// </summary>
        private CultureInfo currencyOutputCulture;

        /// <summary>
        /// Null until first read, then cached like the other lazily loaded flags.
        /// </summary>
        private bool? showCurrencySymbolNextToValues = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Copies the custom ISO code, symbol and separators at once, unlike the other values,
        /// which load on first property read.
        /// </summary>
        public CurrencySettingsViewModel(ISettings settings)
        {
            _settings = settings;

            currencyISOCode = settings.Configuration.CurrencyISOCode;
            currencySymbol = settings.Configuration.CurrencySymbol;
            currencyDecimalSeparator = settings.Configuration.CurrencyDecimalSeparator;
            currencyGroupSeparator = settings.Configuration.CurrencyGroupSeparator;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Builds a new list on each read; the stored format's digit must be one of these, or
        /// SelectedDecimalPlaces throws.
        /// </summary>
        public List<string> DecimalPlaces
        {
            get { return new List<string>() { "0", "2", "3" }; }
        }

        public string NumberFormat
        {
            // Lazily derives "C" plus the decimal places, for example "C2" when two places are
            // selected; once set, it is not recomputed when the places change.
            get
            {
                if (string.IsNullOrEmpty(format))
                {
                    format = "C" + this.SelectedDecimalPlaces;
                }

                return format;
            }
            set
            {
                format = value;
            }
        }

        public string SelectedDecimalPlaces
        {
            get
            {
                if (string.IsNullOrEmpty(selectedDecimalPlaces))
                {
                    // Takes the character at index 1 of the stored format, so "C2" or "N2" gives
                    // "2". A string shorter than two characters throws, and a digit other than 0,
                    // 2 or 3 makes First throw InvalidOperationException.
                    selectedDecimalPlaces = DecimalPlaces.Where(s => s == _settings.Configuration.NumberFormat[1].ToString()).First();
                }

                return selectedDecimalPlaces;
            }
            set
            {
                selectedDecimalPlaces = value;
                // Notifies under the name "Format", which is not the name of any property declared
                // in this class.
                OnPropertyChanged("Format");
            }
        }

        public Currency SelectedCurrency
        {
            get
            {
                if (selectedCurrency == null)
                {
                    // Matches a currency whose Code equals the current culture name; Single throws
                    // if none or more than one match.
                    selectedCurrency = Currencies.Single(s => s.Code == _settings.CultureInfo.Name);
                }
                return selectedCurrency;
            }
            set
            {
                selectedCurrency = value;
                OnPropertyChanged("SelectedCurrency");
            }
        }

        public List<Currency> Currencies
        {
            // Returns the shared list held by Currency, so the selected item is the same instance
            // the view binds to.
            get { return Currency.Currencies; }
        }

        public List<CurrencyPattern> PositivePatternItems
        {
            get
            {
                // Ids 0 to 3 are the values NumberFormatInfo.CurrencyPositivePattern accepts; Name
                // shows each layout with "$" for the symbol and "n" for the number.
                if (positivePatternItems == null)
                {
                    positivePatternItems = new List<CurrencyPattern>();
                    positivePatternItems.Add(new CurrencyPattern() { Id = 0, Name = "$n" });
                    positivePatternItems.Add(new CurrencyPattern() { Id = 1, Name = "n$" });
                    positivePatternItems.Add(new CurrencyPattern() { Id = 2, Name = "$ n" });
                    positivePatternItems.Add(new CurrencyPattern() { Id = 3, Name = "n $" });
                }
                return positivePatternItems;
            }
        }

        public CurrencyPattern SelectedPositivePattern
        {
            get
            {
                if (selectedPositivePattern == null)
                {
                    // FirstOrDefault yields null when the stored id has no match; since null
                    // counts as not loaded, the lookup runs again on the next read.
                    selectedPositivePattern = PositivePatternItems.Where(x => x.Id == _settings.Configuration.CurrencyPositivePattern)
                                                                  .FirstOrDefault();
                }

                return selectedPositivePattern;
            }
            set
            {
                selectedPositivePattern = value;
                // Changing the pattern only needs the positive preview redrawn.
                OnPropertyChanged("CurrencyPositiveOutput");
            }
        }

        public List<CurrencyPattern> NegativePatternItems
        {
            get
            {
                // Ids 0 to 15 follow NumberFormatInfo.CurrencyNegativePattern; each Name sketches
                // where the symbol, the minus sign or the parentheses go.
                if (negativePatternItems == null)
                {
                    negativePatternItems = new List<CurrencyPattern>();
                    negativePatternItems.Add(new CurrencyPattern() { Id = 0, Name = "($n)" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 1, Name = "-$n" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 2, Name = "$-n" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 3, Name = "$n —" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 4, Name = "(n $)" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 5, Name = "-n $" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 6, Name = "n-$" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 7, Name = "n $-" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 8, Name = "-n $" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 9, Name = "-$ n" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 10, Name = "n $-" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 11, Name = "$ n-" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 12, Name = "-$-n" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 13, Name = "-n-$" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 14, Name = "($ n)" });
                    negativePatternItems.Add(new CurrencyPattern() { Id = 15, Name = "(n $)" });
                }
                return negativePatternItems;
            }
        }

        public CurrencyPattern SelectedNeagtivePattern
        {
            get
            {
                if (selectedNeagtivePattern == null)
                {
                    // Same lazy lookup as the positive pattern; an unmatched id leaves it null,
                    // and CurrencyOutputCulture then fails when it reads Id.
                    selectedNeagtivePattern = NegativePatternItems.Where(x => x.Id == _settings.Configuration.CurrencyNegativePattern)
                                                                  .FirstOrDefault();
                }

                return selectedNeagtivePattern;
            }
            set
            {
                selectedNeagtivePattern = value;
                OnPropertyChanged("CurrencyNegativeOutput");
            }
        }

        public bool UseCustomCurrencySettings
        {
            get
            {
                if (!useCustomCurrencySettings.HasValue)
                {
                    useCustomCurrencySettings = _settings.Configuration.UseCustomCurrencySettings;
                }

                // Safe to read Value here because the branch above has just filled the field.
                return useCustomCurrencySettings.Value;
            }
            set
            {
                useCustomCurrencySettings = value;
            }
        }

        public string CurrencyISOCode
        {
            get { return currencyISOCode; }
            // Raises no notification, because the ISO code does not take part in the preview
            // culture.
            set
            {
                currencyISOCode = value;
            }
        }

        public string CurrencySymbol
        {
            get { return currencySymbol; }
            set
            {
                currencySymbol = value;

                // Both previews use the symbol, so both are told to refresh.
                OnPropertyChanged("CurrencyPositiveOutput");
                OnPropertyChanged("CurrencyNegativeOutput");
            }
        }

        public string CurrencyDecimalSeparator
        {
            get { return currencyDecimalSeparator; }
            set
            {
                currencyDecimalSeparator = value;

                OnPropertyChanged("CurrencyPositiveOutput");
                OnPropertyChanged("CurrencyNegativeOutput");
            }
        }

        public string CurrencyGroupSeparator
        {
            get { return currencyGroupSeparator; }
            set
            {
                currencyGroupSeparator = value;

                OnPropertyChanged("CurrencyPositiveOutput");
                OnPropertyChanged("CurrencyNegativeOutput");
            }
        }

        public decimal CurrencyPositiveOutput
        {
            get
            {
                OnPropertyChanged("CurrencyOutputCulture");

                // A fixed sample amount; its text comes from the view formatting it with
                // CurrencyOutputCulture, which this getter flags as changed first.
                return 1234567.89m;
            }
        }

        public decimal CurrencyNegativeOutput
        {
            get
            {
                OnPropertyChanged("CurrencyOutputCulture");

                // Negative counterpart used to preview the chosen negative pattern.
                return -1234567.89m;
            }
        }

        public CultureInfo CurrencyOutputCulture
        {
            get
            {
                // Starts from the selected currency's culture. With symbol "€", pattern 3 and a
                // decimal separator of ",", the positive sample renders in the "n $" layout, with
                // the number before a space and the symbol.
                currencyOutputCulture = new CultureInfo(this.SelectedCurrency.Code);
                currencyOutputCulture.NumberFormat.CurrencySymbol = currencySymbol;
                // An empty separator keeps the culture's own separator instead of clearing it.
                if (!String.IsNullOrEmpty(currencyDecimalSeparator))
                {
                    currencyOutputCulture.NumberFormat.CurrencyDecimalSeparator = currencyDecimalSeparator;
                }
                if (!String.IsNullOrEmpty(currencyGroupSeparator))
                {
                    currencyOutputCulture.NumberFormat.CurrencyGroupSeparator = currencyGroupSeparator;
                }
                currencyOutputCulture.NumberFormat.CurrencyPositivePattern = SelectedPositivePattern.Id;
                currencyOutputCulture.NumberFormat.CurrencyNegativePattern = SelectedNeagtivePattern.Id;

                return currencyOutputCulture;
            }
            set
            {
                currencyOutputCulture = value;
            }
        }

        public bool ShowCurrencySymbolNextToValues
        {                        
            get {
                // Loaded from the stored ShowCurrency flag on first read.
                if (!showCurrencySymbolNextToValues.HasValue)
                {
                    showCurrencySymbolNextToValues = _settings.Configuration.ShowCurrency;
                }
                return showCurrencySymbolNextToValues.Value;
            }
            set
            {
                showCurrencySymbolNextToValues = value;
                OnPropertyChanged("ShowCurrencySymbolNextToValues");
            }
        }
        #endregion

        #region ISettings Interface

        public void Save()
        {
            // This reads through the properties, so values the view never read are loaded from
            // configuration first. "C" adds the currency symbol and "N" leaves it out.
            this._settings.Configuration.NumberFormat = this.ShowCurrencySymbolNextToValues ? "C" + this.SelectedDecimalPlaces : "N" + this.SelectedDecimalPlaces;
            _settings.Configuration.ShowCurrency = this.ShowCurrencySymbolNextToValues;
            _settings.Configuration.CurrencyCulture = this.SelectedCurrency.Code;
            // When custom settings are switched from on to off, the app culture is reset to the
            // selected currency's culture.
            if (_settings.Configuration.UseCustomCurrencySettings && !this.UseCustomCurrencySettings)
            {
                _settings.CultureInfo = new CultureInfo(this.SelectedCurrency.Code);
            }
            _settings.Configuration.UseCustomCurrencySettings = this.UseCustomCurrencySettings;
            // Reading the field's Value directly relies on the property having been read on the
            // line above. With custom settings on, the typed ISO code is kept; otherwise the
            // selected currency's own code is stored.
            _settings.Configuration.CurrencyISOCode = useCustomCurrencySettings.Value ? currencyISOCode : this.SelectedCurrency.ISOCode;
            _settings.Configuration.CurrencySymbol = currencySymbol;
            // Blank separators are not saved, so the previously stored separator stays in effect.
            if (!String.IsNullOrEmpty(currencyDecimalSeparator))
            {
                _settings.Configuration.CurrencyDecimalSeparator = currencyDecimalSeparator;
            }
            if (!String.IsNullOrEmpty(currencyGroupSeparator))
            {
                _settings.Configuration.CurrencyGroupSeparator = this.CurrencyGroupSeparator;
            }
            // Throws NullReferenceException if either selected pattern is still null.
            _settings.Configuration.CurrencyPositivePattern = SelectedPositivePattern.Id;
            _settings.Configuration.CurrencyNegativePattern = SelectedNeagtivePattern.Id;
        }

        #endregion
           
        #region CurrencyPattern
        /// <summary>
        /// Pairs a .NET currency pattern number with a sample layout; ToString returns that sample
        /// so lists show it.
        /// </summary>
        public class CurrencyPattern
        {
            public int Id { get; set; }
            public string Name { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }
        #endregion
    }
}
