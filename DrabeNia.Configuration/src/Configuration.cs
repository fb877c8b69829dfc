/*
 * Exposes application-wide configuration as lazily created static values: folder paths,
 * registration state, culture, document, global and per-company settings, fonts and payment terms.
 * Each settings property reads its file on first access. When the file is absent or cannot be
 * deserialized, it falls back to a new default object and logs the failure. GetCultureInfo reads
 * Settings, so the first culture access can also load the settings file. Values stay cached in
 * static fields. Only the properties with setters can replace them later.
 */
using DrabeNia.Configuration.Abstract;
using DrabeNia.Shared.Infrastructure;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace DrabeNia.Configuration
{
    public static class Configuration
    {
        static IRegisterService register;
        static Configuration()
        {
            // Acts as a whitelist. FontFamilies keeps only the installed system fonts whose names
            // appear here.
            fonts = new List<string> { "Arial", "Bahnschrift", "Calibri", "Cambria", "Candara", "Comic Sans MS", "Consolas", "Constantia", "Corbel", "Courier New", "Ebrima", "Franklin Gothic", "Gabriola", "Gadugi", "Georgia", "Impact", "avanese Text", "Leelawadee UI", "Lucida Console", "Lucida Sans Unicode", "Malgun Gothic", "Microsoft Himalaya", "Microsoft JhengHei", "Microsoft JhengHei UI", "Microsoft New Tai Lue", "Microsoft PhagsPa", "Microsoft Sans Serif", "MV Boli", "Myanmar Text", "Nirmala UI", "Palatino Linotype", "Segoe UI", "Sitka Text", "Tahoma", "Times New Roman", "Trebuchet MS", "Verdana" };
            register = new Concrete.RegisterService();
        }


        public static string AppPath
        {
            get
            {
                return DrabeNia.Concrete.Paths.Instance.AppPath;
            }
        }

        public static string CompanyPath
        {
            get
            {
                return DrabeNia.Concrete.Paths.Instance.CompanyPath;
            }
        }

        public static bool IsRegistered
        {
            get
            {
                return register.IsRegistered();
            }
        }

        public static string GetCurrentDateFormat
        {
            get
            {
                return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }
        }

        static CultureInfo cultureInfo;

        public static CultureInfo GetCultureInfo
        {
            get
            {
                if (cultureInfo == null)
                {
                   
                    try
                    {
                        // Passing true applies the user's regional overrides. An unknown culture
                        // name falls back to the current thread's culture.
                        cultureInfo = new CultureInfo(Settings.CurrencyType.CultureName, true);

                    }
                    catch (CultureNotFoundException)
                    {
                        cultureInfo = new CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
                    }
                    // A CultureInfo built with new is writable, so its currency separator and
                    // pattern can be changed here. For EUR these come from the stored currency
                    // type.
                    if(Settings.CurrencyType.Name == "EUR")
                    {
                        cultureInfo.NumberFormat.CurrencyDecimalSeparator = Settings.CurrencyType.DecimalSeparator;
                        cultureInfo.NumberFormat.CurrencyPositivePattern = Settings.CurrencyType.CurrencyPositivePattern;
                    }

                    if(Settings.CurrencyType.Name == "AOA")
                    {
                        cultureInfo.NumberFormat.CurrencySymbol = "kz";
                    }
                }
                // Cached after the first build, so later changes to the currency type take effect
                // only after the setter assigns a new value.
                return cultureInfo;
            }
            set
            {
                cultureInfo = value;
            }
        }

        static IDocumentSettings documentSettings;
        public static IDocumentSettings DocumentSettings
        {
            get
            {
                if (documentSettings == null) {
                    // Document settings live in the company folder. They are cached after the
                    // first read, so changing CompanyID afterwards does not reload them.
                    if (!File.Exists(Path.Combine(CompanyPath, Properties.Settings.Default.DocumentSettingsName)))
                    {

                        documentSettings = new Concrete.DocumentSettings();
                    }
                    else
                    {
                        try
                        {
                            documentSettings = Serialization.Deserialize<Concrete.DocumentSettings>(Path.Combine(CompanyPath, Properties.Settings.Default.DocumentSettingsName));

                        }
                        catch (Exception ex)
                        {
                            SaveExceptions.SaveToLog($"Error deserialize document settings. Path: {CompanyPath}. Message: {ex.Message}");
                            documentSettings = new Concrete.DocumentSettings();
                        }
                    }
                }
                return documentSettings;
                   
            }
        }
        static IGlobalSettings globalSettings;
        public static IGlobalSettings GlobalSettings
        {

            get { if(globalSettings ==null)
                {
                    // Global settings live in the application folder and are shared by every
                    // company.
                    if (!File.Exists(Path.Combine(AppPath, Properties.Settings.Default.GlobalSettingsFileName)))
                    {

                        globalSettings = new Concrete.GlobalConfig();
                    }
                    else
                    {
                        try
                        {
                            globalSettings = Serialization.Deserialize<Concrete.GlobalConfig>(Path.Combine(AppPath, Properties.Settings.Default.GlobalSettingsFileName));

                        }
                        catch (Exception ex)
                        {
                            SaveExceptions.SaveToLog($"Error deserialize global settings. Path: {CompanyPath}. Message: {ex.Message}");
                            globalSettings = new Concrete.GlobalConfig();
                        }
                    }
                }
                return globalSettings;

            }

            set
            {
                globalSettings = value;
            }
        }
        static IConfigurationSettings settings;
        public static IConfigurationSettings Settings
        {
            get
            {
                if (settings == null)
                {
                    // CompanyPath is rooted, so Path.Combine drops AppPath, and the file checked
                    // is the settings file inside the company folder.
                    if (!File.Exists(Path.Combine(AppPath, CompanyPath, Properties.Settings.Default.SettingsFileName)))
                    {

                        settings = new Concrete.Settings();
                        // Only newly created instances get SetDefault. A deserialized object keeps
                        // the values from its file.
                        settings.SetDefault();
                    }
                    else
                    {
                        try
                        {
                            settings = Serialization.Deserialize<Concrete.Settings>(Path.Combine(AppPath, CompanyPath, DrabeNia.Configuration.Properties.Settings.Default.SettingsFileName));

                        }
                        catch (Exception ex)
                        {
                            SaveExceptions.SaveToLog($"Error deserialize settings. Path: {CompanyPath}. Message: {ex.Message}");
                            settings = new Concrete.Settings();
                            settings.SetDefault();
                        }
                       
                    }
                   

                }
                return settings;
            }
        }

        static IEnumerable<FontFamily> fontFamilies;
        static List<string> fonts;
        public static IEnumerable<FontFamily> FontFamilies
        {
            get
            {
                
                // The stored query is deferred, so each enumeration reruns the filter over the
                // installed fonts. Listed names that are not installed simply do not appear, and
                // the result is sorted by family name.
                fontFamilies = fontFamilies ?? (from s in Fonts.SystemFontFamilies
                          where fonts.Contains(s.Source)
                          orderby s.Source
                          select s);
                return fontFamilies;
            }
        }

        static string paymentTerm;
        public static string PaymentTerm
        {
            get
            {
                // Defaults to the first entry of PaymentTerms, which is "0" unless the array was
                // replaced. An empty replacement array makes First throw.
                if (paymentTerm == null)
                    paymentTerm = PaymentTerms.First();
                return paymentTerm;
            }

            set
            {
                paymentTerm = value;
            }
        }

        static string[] paymentTerms;
        public static string[] PaymentTerms
        {
            get
            {
                // The default array is created on the first read and can be replaced through the
                // setter.
                if (paymentTerms == null)
                    paymentTerms = new string[]
                    {
                        "0","1","7","14","15","21","30","45","60","90"
                    };

                return paymentTerms;
            }

            set
            {
                paymentTerms = value;
            }
        }

    }
}
