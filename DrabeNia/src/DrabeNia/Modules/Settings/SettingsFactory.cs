/*
 * Provides one lazily created settings object for the application, plus static formatting helpers.
 * Each settings area (configuration, document, report, global, keys and custom fee buttons) is
 * cached after first access. A missing file gives defaults; a failed deserialization logs the
 * error, uses defaults and deletes the file. Currency culture, calendar culture, decimal places,
 * flow direction and installed fonts are derived from the configuration or the user-interface
 * language. Several members read through the static Instance rather than this object, so they
 * always reflect the singleton's configuration. Static helpers return fixed values when running
 * inside the designer.
 */
using DrabeNia.Abstract;
using DrabeNia.Infrastructure.IoC;
using DrabeNia.Modules.Settings.Serializable;
using DrabeNia.Properties;
using DrabeNia.Services;
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// Aggregates all settings areas behind ISettings; nothing is loaded until a property is read.
    /// </summary>
    public class SettingsFactory : ISettings
    {
        /// <summary>
        /// Does no work; every settings area is filled lazily by its getter.
        /// </summary>
        public SettingsFactory()
        {

        }

        private static ISettings instance = null;

        /// <summary>
        /// Creates the shared SettingsFactory on first read; the public constructor still allows
        /// separate instances.
        /// </summary>
        public static ISettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SettingsFactory();
                }

                return instance;
            }
        }

        private CultureInfo calendarCulture;

        /// <summary>
        /// Built once from the document text language and then cached, so later configuration
        /// changes are not seen until the setter assigns null. With CalendarType Default, the
        /// culture keeps its own calendar. Gregorian or Hijri is applied only when CalendarExists
        /// returns true for that culture; otherwise the culture's calendar is left unchanged.
        /// </summary>
        public CultureInfo CalendarCultureInfo
        {
            get
            {
                if (calendarCulture == null)
                {
                    calendarCulture = CultureInfo.CreateSpecificCulture(Instance.Configuration.TextOnDocumentsLanguage);
                    if (Instance.Configuration.CalendarType != (int)CalendarType.Default)
                    {
                        if (Instance.Configuration.CalendarType == (int)CalendarType.Gregorian)
                        {
                            var greg = new GregorianCalendar();
                            if (calendarCulture.CalendarExists(greg))
                            {
                                calendarCulture.DateTimeFormat.Calendar = greg;
                            }
                        }
                        else if (Instance.Configuration.CalendarType == (int)CalendarType.Hijri)
                        {
                            var hijri = new HijriCalendar();
                            if (calendarCulture.CalendarExists(hijri))
                            {
                                calendarCulture.DateTimeFormat.Calendar = hijri;
                            }
                        }
                    }
                }

                return calendarCulture;
            }
            set => calendarCulture = value;
        }

        /// <summary>
        /// Returns a fixed en-GB culture in the designer; at run time it returns the singleton's
        /// CultureInfo, which resolves the currency.
        /// </summary>
        public static CultureInfo CurrencyCulture
        {
            get
            {
                if (IsInDesignMode) // So you can see localized texts in visual studio designer
                {
                    return new CultureInfo("en-GB");
                }
                else
                {
                    return Instance.CultureInfo;
                }
            }
        }

        /// <summary>
        /// Uses the current thread culture, not the currency or calendar culture.
        /// </summary>
        public static string GetCurrentDateFormat => CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

        public static string NumberFormat
        {
            get
            {
                if (IsInDesignMode) // So you can see localized texts in visual studio designer
                {
                    return "N2";
                }
                else
                {
                    return Instance.Configuration.NumberFormat;
                }
            }
        }

        /// <summary>
        /// Replaces every "C" with "N", so a currency format such as "C2" becomes the plain number
        /// format "N2" with the same precision.
        /// </summary>
        public static string NumericFormat => Instance.Configuration.NumberFormat.Replace("C", "N");

        private static string paymentTerm;
        /// <summary>
        /// Defaults to the first entry of PaymentTerms, which is "0" unless PaymentTerms was
        /// replaced first; the value is cached once read.
        /// </summary>
        public static string PaymentTerm
        {
            get
            {
                if (paymentTerm == null)
                {
                    paymentTerm = PaymentTerms.First();
                }

                return paymentTerm;
            }
            set => paymentTerm = value;
        }

        private static string[] paymentTerms;
        /// <summary>
        /// Lazily filled with a fixed list of strings; the setter can replace it, which only
        /// affects PaymentTerm if that has not been read yet.
        /// </summary>
        public static string[] PaymentTerms
        {
            get
            {
                if (paymentTerms == null)
                {
                    paymentTerms = new string[] { "0", "1", "7", "14", "15", "21", "30", "45", "60", "90" };
                }

                return paymentTerms;
            }
            set => paymentTerms = value;
        }

        /// <summary>
        /// Creates a new DependencyObject on each call just to ask WPF whether the designer is
        /// active.
        /// </summary>
        public static bool IsInDesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());

        /// <summary>
        /// Follows the user-interface language setting, not the document language; right-to-left
        /// cultures give RightToLeft.
        /// </summary>
        public FlowDirection FlowDirection
        {
            get
            {
                if (CultureInfo.GetCultureInfo(Properties.Settings.Default.UserInterfaceLanguage).TextInfo.IsRightToLeft)
                {
                    return FlowDirection.RightToLeft;
                }

                return FlowDirection.LeftToRight;
            }
        }

        private static readonly List<string> fonts = new List<string>() { "Arial", "Bahnschrift", "Calibri", "Cambria", "Candara", "Comic Sans MS", "Consolas", "Constantia", "Corbel", "Courier New",
            "Ebrima", "Franklin Gothic", "Gabriola", "Gadugi", "Georgia", "Impact", "avanese Text", "Leelawadee UI", "Lucida Console", "Lucida Sans Unicode", "Malgun Gothic", "Microsoft Himalaya",
            "Microsoft JhengHei", "Microsoft JhengHei UI", "Microsoft New Tai Lue", "Microsoft PhagsPa", "Microsoft Sans Serif", "MV Boli", "Myanmar Text", "Nirmala UI", "Palatino Linotype", "Segoe UI",
            "Sitka Text", "Tahoma", "Times New Roman", "Trebuchet MS", "Verdana" };

        /// <summary>
        /// Reads only the single character at index 1 of the number format, so "N2" gives 2. A
        /// format shorter than two characters throws, and a non-digit at index 1 makes the parse
        /// fail.
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                return int.Parse(Instance.Configuration.NumberFormat[1].ToString());
            }
        }

        /// <summary>
        /// Set only as a side effect of the CultureInfo getter, so it stays null until CultureInfo
        /// has been read.
        /// </summary>
        private Currency currency;
        public Currency Currency => currency;

        private CultureInfo cultureInfo;

        /// <summary>
        /// Resolves the currency and its culture from configuration, caches the culture, and
        /// re-applies custom separators and patterns on every read.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                if (cultureInfo == null)
                {
                    try
                    {
                        // assign if null
                        if (String.IsNullOrEmpty(Configuration.CurrencyCulture))
                        {
                            if (Configuration.CurrencyType == null) { Configuration.CurrencyType = new Currency(); }
                            // Single throws when no currency, or more than one, has this code; the
                            // catch below then falls back.
                            currency = Currency.Currencies.Single(s => s.Code == Configuration.CurrencyType.Code);
                            Configuration.CurrencyCulture = currency.Code;
                        }
                        else
                        {
                            currency = Currency.Currencies.Single(s => s.Code == Configuration.CurrencyCulture);
                        }
                    }
                    catch  //Fallback when the saved currency cannot be resolved
                    {
                        // Falls back to the currency with ISO code GBP and stores its Code in the
                        // configuration. That Code is then used as a culture name.
                        currency = Currency.Currencies.Single(s => s.ISOCode == "GBP");
                        Configuration.CurrencyCulture = currency.Code;
                    }
                    cultureInfo = new CultureInfo(Configuration.CurrencyCulture);
                }

                // If the configured culture has changed since caching, the currency and culture
                // are rebuilt. This path has no catch, so an unknown code throws to the caller.
                if (Configuration.CurrencyCulture != cultureInfo.Name)
                {
                    currency = Currency.Currencies.Single(s => s.Code == Configuration.CurrencyCulture);
                    cultureInfo = new CultureInfo(Configuration.CurrencyCulture);
                }

                // Reads the field directly; it is already populated because Configuration was read
                // above. The custom values overwrite the cached culture's NumberFormat in place on
                // each read.
                if (configurationSettings.UseCustomCurrencySettings)
                {
                    cultureInfo.NumberFormat.CurrencySymbol = configurationSettings.CurrencySymbol;
                    cultureInfo.NumberFormat.CurrencyDecimalSeparator = configurationSettings.CurrencyDecimalSeparator;
                    cultureInfo.NumberFormat.CurrencyGroupSeparator = configurationSettings.CurrencyGroupSeparator;
                    cultureInfo.NumberFormat.NumberDecimalSeparator = configurationSettings.CurrencyDecimalSeparator;
                    cultureInfo.NumberFormat.NumberGroupSeparator = configurationSettings.CurrencyGroupSeparator;
                    cultureInfo.NumberFormat.CurrencyPositivePattern = configurationSettings.CurrencyPositivePattern;
                    cultureInfo.NumberFormat.CurrencyNegativePattern = configurationSettings.CurrencyNegativePattern;
                }

                return cultureInfo;
            }
            // Assigning null forces the next read to resolve the currency again.
            set => cultureInfo = value;
        }

        private IAppSettings applicationSettings;
        /// <summary>
        /// Created in memory on first access; no file is read here.
        /// </summary>
        public IAppSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new AppSettings();
                }

                return applicationSettings;
            }
        }

        private ICustomFeeButtonSettings customFeeButtonSettings;
        /// <summary>
        /// When its own file is missing, the fee buttons stored in the configuration are reused and
        /// saved to the new file; if there are none, defaults are used. A failed deserialization
        /// logs the company path rather than the file path, uses defaults and deletes the file.
        /// </summary>
        public ICustomFeeButtonSettings CustomFeeButtonSettings
        {
            get
            {
                if (customFeeButtonSettings == null)
                {
                    string settingsFullPath = Path.Combine(Paths.Instance.CompanyPath, Properties.Settings.Default.CustomFeeButtonsSettingsFileName);
                    if (!File.Exists(settingsFullPath)) //For the first run after update
                    {
                        if (Configuration.CustomFeeButtonSettings != null)
                        {
                            customFeeButtonSettings = Configuration.CustomFeeButtonSettings;
                            customFeeButtonSettings.Save(); //Save this custom fee buttons into new custom fee buttons settings file
                        }
                        else
                        {
                            customFeeButtonSettings = new CustomFeeButtonSettings();
                        }
                    }
                    else
                    {
                        try
                        {
                            customFeeButtonSettings = Serialization.Deserialize<CustomFeeButtonSettings>(settingsFullPath);
                        }
                        catch (Exception ex)
                        {
                            SaveExceptions.SaveToLog(String.Format("Error deserialize custom fee buttons settings. Path: {0}. Message: {1}", Paths.Instance.CompanyPath, ex.Message));
                            customFeeButtonSettings = new CustomFeeButtonSettings();
                            Paths.Instance.DeleteConfigFile(settingsFullPath);
                        }
                    }
                }

                return customFeeButtonSettings;
            }
        }

        private IConfigurationSettings configurationSettings;

        public static string CompanyPath => Paths.Instance.CompanyPath;

        /// <summary>
        /// Only this area calls SetDefault on a new object, both when the file is missing and after
        /// a failed read. The deleted file is not rewritten here, so defaults persist only once
        /// something saves them.
        /// </summary>
        public IConfigurationSettings Configuration
        {
            get
            {
                if (configurationSettings == null)
                {
                    if (!File.Exists(Paths.Instance.ConfigurationSettingsPath))
                    {
                        configurationSettings = new ConfigurationSettings();
                        configurationSettings.SetDefault();
                    }
                    else
                    {
                        try
                        {
                            configurationSettings = Serialization.Deserialize<ConfigurationSettings>(Paths.Instance.ConfigurationSettingsPath);
                        }
                        catch (Exception ex)
                        {
                            SaveExceptions.SaveToLog(String.Format("Error deserialize settings. Path: {0}. Message: {1}", CompanyPath, ex.Message));
                            configurationSettings = new ConfigurationSettings();
                            configurationSettings.SetDefault();
                            Paths.Instance.DeleteConfigFile(Paths.Instance.ConfigurationSettingsPath);
                        }
                    }
                }

                return configurationSettings;
            }
        }

        private IDocumentSettings documentSettings;
        /// <summary>
        /// Missing file gives a new DocumentSettings; an unreadable file is logged, replaced in
        /// memory with defaults and deleted.
        /// </summary>
        public IDocumentSettings DocumentSettings
        {
            get
            {
                if (documentSettings == null)
                {
                    if (!File.Exists(Paths.Instance.DocumentSettingsPath))
                    {
                        documentSettings = new DocumentSettings();
                    }
                    else
                    {
                        try
                        {
                            documentSettings = Serialization.Deserialize<DocumentSettings>(Paths.Instance.DocumentSettingsPath);
                        }
                        catch (Exception ex)
                        {
                            SaveExceptions.SaveToLog(String.Format("Error deserialize document settings. Path: {0}. Message: {1}", CompanyPath, ex.Message));
                            documentSettings = new DocumentSettings();
                            Paths.Instance.DeleteConfigFile(Paths.Instance.DocumentSettingsPath);
                        }
                    }
                }

                return documentSettings;
            }
        }

        private IReportSettings reportSettings;
        /// <summary>
        /// Same load pattern as DocumentSettings, for report settings and their own path.
        /// </summary>
        public IReportSettings ReportSettings
        {
            get
            {
                if (reportSettings == null)
                {
                    if (!File.Exists(Paths.Instance.ReportSettingsPath))
                    {
                        reportSettings = new ReportSettings();
                    }
                    else
                    {
                        try
                        {
                            reportSettings = Serialization.Deserialize<ReportSettings>(Paths.Instance.ReportSettingsPath);
                        }
                        catch (Exception ex)
                        {
                            SaveExceptions.SaveToLog(String.Format("Error deserialize report settings. Path: {0}. Message: {1}", CompanyPath, ex.Message));
                            reportSettings = new ReportSettings();
                            Paths.Instance.DeleteConfigFile(Paths.Instance.ReportSettingsPath);
                        }
                    }
                }

                return reportSettings;
            }
        }

        private IGlobalSettings globalConfig;
        /// <summary>
        /// Same load pattern as the other areas. The setter replaces the cached object without
        /// touching the file.
        /// </summary>
        public IGlobalSettings GlobalSettings
        {
            get
            {
                if (globalConfig == null)
                {
                    // Path.Combine with a single argument returns that path unchanged.
                    if (!File.Exists(Path.Combine(Paths.Instance.GlobalSettingsPath)))
                    {
                        globalConfig = new GlobalConfig();
                    }
                    else
                    {
                        try
                        {
                            globalConfig = Serialization.Deserialize<GlobalConfig>(Paths.Instance.GlobalSettingsPath);
                        }
                        catch (Exception ex)
                        {
                            SaveExceptions.SaveToLog(String.Format("Error deserialize global settings. Path: {0}. Message: {1}", CompanyPath, ex.Message));
                            globalConfig = new GlobalConfig();
                            Paths.Instance.DeleteConfigFile(Paths.Instance.GlobalSettingsPath);
                        }
                    }
                }

                return globalConfig;
            }

            set => globalConfig = value;
        }

        private IRegisterService registerService;
        /// <summary>
        /// Resolved from the IoC kernel on first use and cached afterwards.
        /// </summary>
        private IRegisterService RegisterService
        {
            get
            {
                if (registerService == null)
                {
                    registerService = IoCKernel.Get<IRegisterService>();
                }
                return registerService;
            }
        }

        private IKeysSettings keysSettings;
        /// <summary>
        /// The file name comes from application settings and is combined with the company folder.
        /// Loading follows the same missing, failed and deleted pattern as the other areas.
        /// </summary>
        public IKeysSettings KeysSettings
        {
            get
            {
                if (keysSettings == null)
                {
                    string settingsFullPath = Path.Combine(Paths.Instance.CompanyPath, Properties.Settings.Default.KeysSettingsFileName);
                    if (!File.Exists(settingsFullPath))
                    {
                        keysSettings = new KeysSettings();
                    }
                    else
                    {
                        try
                        {
                            keysSettings = Serialization.Deserialize<KeysSettings>(settingsFullPath);
                        }
                        catch (Exception ex)
                        {
                            SaveExceptions.SaveToLog(String.Format("Error deserialize keys input settings. Path: {0}. Message: {1}", Paths.Instance.CompanyPath, ex.Message));
                            keysSettings = new KeysSettings();
                            Paths.Instance.DeleteConfigFile(settingsFullPath);
                        }
                    }
                }

                return keysSettings;
            }
        }

        /// <summary>
        /// Looks the resource up in the user-interface language rather than the thread culture;
        /// ResourceManager returns null for an unknown name.
        /// </summary>
        public string GetLocalizedResurceString(string name)
        {
            return Resources.ResourceManager.GetString(name, CultureInfo.GetCultureInfo(Properties.Settings.Default.UserInterfaceLanguage));
        }

        private List<FontFamily> fontFamilies;
        /// <summary>
        /// The scan of system fonts runs once per SettingsFactory object and is then cached.
        /// </summary>
        public List<FontFamily> FontFamilies
        {
            get
            {
                if (fontFamilies == null)
                {
                    fontFamilies = GetFontFamilies();
                }
                return fontFamilies;
            }
        }

        /// <summary>
        /// Keeps a system family only if its normal typeface yields a glyph typeface. A family that
        /// throws while being probed is skipped silently, so the result can be shorter than the
        /// system list.
        /// </summary>
        private static List<FontFamily> GetFontFamilies()
        {
            var families = new List<FontFamily>();
            foreach (FontFamily family in Fonts.SystemFontFamilies)
            {
                try
                {
                    var tf = new Typeface(family, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                    if (tf.TryGetGlyphTypeface(out var result))
                    {
                        families.Add(family);
                    }
                }
                catch { }
            }

            return families;
        }
    }
}
