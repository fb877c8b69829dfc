/*
 * Holds static state for the active company: its folder under the roaming application data path,
 * its Settings and DocumentSettings, the document text, the font list, payment terms and
 * formatting taken from culture. Settings and DocumentSettings are read lazily from files in the
 * company folder and then cached. Assigning a different CurrentCompany drops both caches, so the
 * next read loads the new company's files. CurrentCompany must be set before CompanyPath,
 * Settings, DocumentSettings or GetCultureInfo are used, because CompanyPath reads its ID.
 * SaveSettings and SaveDocumentSettings write the cached objects back to those same files.
 */
using System;
using System.IO;
using FakturaMVVM.Model;
using FakturaMVVM.Config;
using FakturaMVVM.Properties;
using FakturaMVVM.Infrastructure;
using System.Windows;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Linq;
using FakturaMVVM.ViewModel;
using FakturaMVVM.Views;

namespace FakturaMVVM
{
    /// <summary>
    /// current company
    /// settings
    /// DocumentText
    /// DocumentSettings
    /// </summary>
    public class Configuration
    {         
        static Business currentCompany;

        public static Business CurrentCompany
        {
            get { return Configuration.currentCompany; }
            set
            {
                // Example: switching from a company with ID 1 to one with ID 2 clears both caches,
                // and so does assigning or replacing null. Assigning another object with the same
                // ID keeps the loaded settings. DocumentText is not cleared here;
                // ResetDocumentText does that.
                if (currentCompany == null || value == null || !currentCompany.ID.Equals(value.ID))
                {
                    settings = null;
                    documentSettings = null;
                }
                Configuration.currentCompany = value;
            }
        }

        static string appPath;
        static string companyPath;
        static List<string> fonts = new List<string>()
        {
            "Arial",
            "Bahnschrift",
            "Calibri",
            "Cambria",
            "Candara",
            "Comic Sans MS",
            "Consolas",
            "Constantia",
            "Corbel",
            "Courier New",
            "Ebrima",
            "Franklin Gothic",
            "Gabriola",
            "Gadugi",
            "Georgia",
            "Impact",
            "Javanese Text",
            "Leelawadee UI",
            "Lucida Console",
            "Lucida Sans Unicode",
            "Malgun Gothic",
            "Microsoft Himalaya",
            "Microsoft JhengHei",
            "Microsoft JhengHei UI",
            "Microsoft New Tai Lue",
            "Microsoft PhagsPa",
            "Microsoft Sans Serif",
            "MV Boli",
            "Myanmar Text",
            "Nirmala UI",
            "Palatino Linotype",
            "Segoe UI",
            "Sitka Text",
            "Tahoma",
            "Times New Roman",
            "Trebuchet MS",
            "Verdana"
        };

        static DocumentSettings documentSettings;
        static DocumentText documentText;
        static IEnumerable<FontFamily> fontFamilies;
        /// <summary>
        /// Sets the application folder once as the roaming ApplicationData folder joined with the
        /// folder name kept in the application settings.
        /// </summary>
        static Configuration()
        {
            appPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Properties.Settings.Default.AppDataFolder);
        }
        public static string AppPath
        {
            get
            {
               // Makes sure the folder exists before the path is returned.
               // Directory.CreateDirectory leaves an existing folder as it is, so repeated reads
               // are harmless.
               if(!File.Exists(appPath))
                {
                    Directory.CreateDirectory(appPath);
                }                
                return appPath;
            }
        }

        public static string CompanyPath
        {
            get
            {
                // Rebuilt on every read from the current company's ID, so it follows company
                // changes. It throws if CurrentCompany is null.
                companyPath = Path.Combine(AppPath, CurrentCompany.ID.ToString());
                if (!Directory.Exists(companyPath))
                {
                    Directory.CreateDirectory(companyPath);
                }

                return companyPath;
            }
        }

        public static string FullLogoPath
        {
            get
            {
                return Path.Combine(CompanyPath, "Logo");
            }

        }

        public static System.Globalization.CultureInfo GetCultureInfo
        {
            get
            {               
                // Uses the culture of the company's currency setting, not the UI culture. Amounts
                // then format by the currency's own rules, and the call throws for a culture name
                // the system does not know.
                return System.Globalization.CultureInfo.GetCultureInfo(Configuration.Settings.CurrencyType.CultureName);
            }
        }

        public static string GetCurrentDateFormat
        {
            get
            {
               return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }
        }

        public class CurrencyCultureType
        {
            public string Currency { get; set; }
            public string Culture { get; set; }
        }

        public static bool IsTrial
        {
            get { return !TrialSingleton.Instance.IsRegistered; }            
        }

       
        public static DocumentSettings DocumentSettings
        {
            get
            {
                if (documentSettings == null)
                {
                    // A missing file gives a fresh DocumentSettings with its constructor defaults.
                    // It is cached like a loaded one, so it is written only when
                    // SaveDocumentSettings runs.
                    if(!File.Exists(Path.Combine(CompanyPath, Properties.Settings.Default.DocumentSettingsName)))
                    {
                        documentSettings = new DocumentSettings();
                    }
                    else
                    {
                        documentSettings = Serialization.Deserialize<DocumentSettings>(Path.Combine(CompanyPath, Properties.Settings.Default.DocumentSettingsName));
                    }
                }

                return documentSettings;
            }
        }

        public static DocumentText DocumentText
        {
            get
            {
                if (documentText == null)
                {
                    documentText = new DocumentText();
                }

                return documentText;
            }
            
        }        

        public static IEnumerable<FontFamily> FontFamilies
        {
            get
            {
                if (fontFamilies == null)
                {
                // Keeps only installed system fonts whose Source matches a name in the list,
                // sorted by name, and leaves out any listed font that is not installed. Where and
                // OrderBy are deferred, so the cached value is a query that runs again each time
                // it is enumerated.
                fontFamilies =  Fonts.SystemFontFamilies.Where(s => fonts.Contains(s.Source))
                            .OrderBy(s => s.Source);
                }
                return fontFamilies;
            }
        }

        string paymentTerm = null;
        public string PaymentTerm
        {
            get
            {
                if (paymentTerm == null)
                {
                    // Defaults to the first entry of PaymentTerms ("7" with the built-in list). If
                    // PaymentTerms was set to an empty array, First throws.
                    paymentTerm = PaymentTerms.First();
                }
                return paymentTerm;
            }
            set
            {
                paymentTerm = value;
            }
        }

        static string[] paymentTerms = null;
        public static string[] PaymentTerms
        {
            get
            {
                if (paymentTerms == null)
                {
                    // Built only when the field is null, so setting PaymentTerms to null brings
                    // back this default list on the next read.
                    paymentTerms = new string[] { "7", "14", "15", "21", "30", "45", "60", "90" };
                }
                return paymentTerms;
            }
            set
            {
                paymentTerms = value;
            }
        }

        static Config.Settings settings;
        public static Config.Settings Settings
        {
            get
            {
                if (settings == null)
                {
                    // CompanyPath is an absolute path, so Path.Combine discards AppPath here and
                    // the file sits directly in the company folder.
                    if (!File.Exists(Path.Combine(AppPath, CompanyPath, Properties.Settings.Default.SettingsFileName)))
                    {
                        settings = new Config.Settings();
                        // Without a file, defaults come from SetDefault. A loaded file instead
                        // gets SetColumnsVisible, which applies the stored column visibility.
                        settings.SetDefault();
                    }
                    else
                    {
                        settings = Serialization.Deserialize<Config.Settings>(Path.Combine(AppPath, CompanyPath, Properties.Settings.Default.SettingsFileName));
                        settings.SetColumnsVisible();
                    }
                }

                return settings;
            }
        }

        public static BitmapSource LoadLogo(string value)
        {  
            BitmapImage image = new BitmapImage();
            // Falls back to the configured default logo whenever the given value is not an
            // existing file, including when it is null or empty.
            string path = Properties.Settings.Default.DefaultLogoPath;
            if (File.Exists(value))
            {
                path = value;
            }
          
            try
            {
                image.BeginInit();
                image.UriSource = new Uri(path.ToString());
                // OnLoad reads the whole image during EndInit, so the file is not held open
                // afterwards. IgnoreImageCache makes a logo replaced under the same path load its
                // new content.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                image.EndInit();
            }
            catch
            {
                
                // On any load failure it returns a 2x2 one-bit indexed image whose palette holds
                // only Transparent. Each row has a stride of 1 byte, so the 4-byte buffer covers
                // both rows, and every pixel index 0 maps to Transparent.
                return BitmapSource.Create(2, 2, 96, 96, PixelFormats.Indexed1, new BitmapPalette(new List<Color>() { Colors.Transparent }), new byte[] { 0, 0, 0, 0 }, 1);
            }

            return image;
        }

        public static void SaveDocumentSettings()
        {
            // Writes the cached instance, so DocumentSettings must have been read for the current
            // company before this is called.
            Serialization.Serialize<DocumentSettings>(Path.Combine(AppPath, CompanyPath, Properties.Settings.Default.DocumentSettingsName), documentSettings);
        }

        public static void SaveSettings()
        {
            // Writes whatever Settings instance is cached for the current company, to the same
            // file the Settings getter reads.
            Serialization.Serialize<Config.Settings>(Path.Combine(AppPath, CompanyPath, Properties.Settings.Default.SettingsFileName), settings);
        }
   
        public static FlowDirection FlowDirection
        {
            get
            {
                // Follows the right-to-left flag of the current thread's UI culture.
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
                    return FlowDirection.RightToLeft;
                else
                    return FlowDirection.LeftToRight;
            }
        }

        public static void MainWindowTitle()
        {            
            if (CurrentCompany != null)
            {
                var assem = Assembly.GetExecutingAssembly();
                AssemblyTitleAttribute myAttribute = 
                    (AssemblyTitleAttribute) 
                    Attribute.GetCustomAttribute(assem, typeof (AssemblyTitleAttribute));
                // Example title: "<assembly title>: <company name> (Trial Version)". Reading
                // TrialSingleton.Instance here creates the trial singleton if it does not exist
                // yet.
                Application.Current.MainWindow.Title = string.Format("{0}: {1} ({2})", myAttribute.Title, CurrentCompany.Name, TrialSingleton.Instance.IsRegistered ? "Registered" : "Trial Version");
            }            
        }

        public static void ResetDocumentText()
        {
            documentText = null;
        }
    }
}
