/*
 * Locates and manages the files of a settings store kept under the user's application-data folder,
 * with one subfolder per company. Paths builds every location from one root, fullAppPath, which
 * the constructor sets from the AppDataFolder setting, and from the current CompanyID. The company
 * folder is recomputed on each read, so changing CompanyID moves all per-company paths at once.
 * Getters for the root and company folders create those directories on demand, while members that
 * use the fullAppPath field directly do not. Load and save helpers wrap XDocument and XmlDocument
 * I/O, and XML parse errors are written to the exception log before being rethrown.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Xml;
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.Shared
{
    #region Interface 
    /// <summary>
    /// Contract for the path and file service; Paths implements it and adds further settings paths
    /// beyond these members.
    /// </summary>
    public interface IPaths
    {
        string AppPath { get; } 
        string AppFullPath { get; } 
        string AppDataFolder { get; }  
        
        string CompanyPath { get; }
        /// <summary>
        /// Settable so callers can switch the active company while the program runs.
        /// </summary>
        string CompanyID { get; set; } 
        
        string ConfigurationSettingsPath { get; } 
        string DocumentSettingsPath { get; } 
        string InvoiceSettingsPath { get; } 
        string QuotationSettingsPath { get; } 
        string ProformaSettingsPath { get; } 
        string CreditInvoiceSettingsPath { get; } 
        string GlobalSettingsPath { get; }

        string TrialFakeClassName { get; } 
        void SetUserData(string userData); 
        string GetUserData { get; }  
        
        void SaveDocumentAppPath(XDocument xDocument, string fileName);  
        void SaveDocumentCompanyPath(XDocument xDocument, string fileName); 
          
        XDocument LoadXDocumentCompanyPath(string fileName); 
        XDocument LoadXDocumentAppPatch(string fileName);
        XDocument LoadXDocument(string fullPath);  
       
        bool FileExistPath(string fullPath);  
        bool FileExistInCompanyPath(string fileName);
        bool FileExistInAppPath(string fileName);

        void RemoveCompany(string id);  

        string TrialFakeClassPath { get; } 
        
        XmlDocument LoadXmlDocument(string fileName); 
        void SaveDocument(XmlDocument xDocument, string fileName);
        void SaveXDocument(XDocument xDocument, string fileName);
        string DocumentMessagePath(string fileName);
        string FullLogoPath { get; }
         
        void DeleteCompanyFolder(string folderName);
        void DeleteConfigFile(string configFileName);
        void RenameFile(string oldName, string newName);
        DateTime LastWriteTime(string fullPath); 
        
    }
    #endregion

    #region Class Paths : IPaths	
    /// <summary>
    /// Used for retrieving path for saving and loading settings
    /// </summary>
    public class Paths : IPaths
    {
        #region global
        /// <summary>
        /// Backing field for the lazily created shared instance returned by Instance.
        /// </summary>
        private static Paths instance = null;
        private string fullAppPath; 
        /// <summary>
        /// Overwritten on every CompanyPath read, so it only holds the last computed company
        /// folder.
        /// </summary>
        private string companyPath;
        /// <summary>
        /// Company folder name used until CompanyID is set; with this default, company files live
        /// in the root's "1" subfolder.
        /// </summary>
        private string companyID = "1";
        /// <summary>
        /// Held only in memory for the life of this instance; nothing in this class saves it.
        /// </summary>
        private string userData;
        #endregion
        #region Constactor
        /// <summary>
        /// Builds the root as the roaming ApplicationData folder plus the AppDataFolder setting,
        /// for example %APPDATA%\DrabeNia with the default setting. The constructor is public, so
        /// an instance made with new is separate from Instance and keeps its own CompanyID.
        /// </summary>
        public Paths()
        {
            fullAppPath = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData),
                Properties.Settings.Default.AppDataFolder);
        }

        public static Paths Instance
        {
            get
            {
                // Created on first read; later reads return the same object, including its current
                // CompanyID.
                if (instance == null)
                    instance = new Paths();

                return instance;
            }
        }
        #endregion

        #region Implementation IPath
        /// <summary>
        /// Get full applications path
        /// </summary>
        public string AppFullPath
        {
            get
            {
                // Ensures the root exists before a caller builds a path from it; CreateDirectory
                // also creates any missing parent folders.
                if ( false == Directory.Exists(fullAppPath))
                {
                    DirectoryInfo di = Directory.CreateDirectory(fullAppPath);
                } 

                return fullAppPath;
            }
        }

        /// <summary>
        /// Gets the application path.
        /// </summary>
        public string AppPath
        {
            get
            {
                // Comes straight from settings and is unrelated to the fullAppPath root used by
                // the other members.
                return Properties.Settings.Default.AppPath;
            }
        }

        /// <summary>
        /// Gets the application data folder.
        /// </summary>
        public string AppDataFolder
        {
            get
            {
                return Properties.Settings.Default.AppDataFolder;
            }
        }

        /// <summary>
        /// Gets the company path.
        /// </summary>
        public string CompanyPath
        {
            get
            {
                // Recomputed from companyID on each read, so a CompanyID change takes effect on
                // the next call. Reading AppFullPath here also creates the root, and the company
                // folder is then created if missing; for example, CompanyID "7" gives the root's
                // "7" subfolder.
                companyPath = Path.Combine(AppFullPath, companyID);
                if (false == Directory.Exists(companyPath))
                    Directory.CreateDirectory(companyPath);

                return companyPath;
            }
        }

        /// <summary>
        /// Gets or sets the company id - used for multi company solutions
        /// </summary>
        /// <value>The company ID.</value>
        public string CompanyID
        {
            get
            {
                return companyID;
            }
            set
            {
                // No validation; the value is used directly as a folder name under the root.
                companyID = value;
            }
        }

        /// <summary>
        /// Gets the configuration settings path.
        /// </summary>
        public string ConfigurationSettingsPath
        {
            get
            {
                // CompanyPath is already rooted, so Path.Combine drops AppFullPath. With
                // AppFullPath "...\DrabeNia" and company "1" the result is "...\Simple
                // Invoice\1\settings.cfg". The same holds for the other per-company paths below.
                return Path.Combine(AppFullPath, CompanyPath, Properties.Settings.Default.SettingsFileName);
            }
        }

        /// <summary>
        /// Gets the document settings path.
        /// </summary>
        public string DocumentSettingsPath
        {
            get
            {
                return Path.Combine(AppFullPath, CompanyPath, Properties.Settings.Default.DocumentSettingsName);
            }
        }

        /// <summary>
        /// Gets the invoice settings path.
        /// </summary>
        public string InvoiceSettingsPath
        {
            get
            {
                return Path.Combine(AppFullPath, CompanyPath, Properties.Settings.Default.InvoiceSettingsName);
            }
        }

        /// <summary>
        /// Gets the quotation settings path.
        /// </summary>
        public string QuotationSettingsPath
        {
            get
            {
                return Path.Combine(AppFullPath, CompanyPath, Properties.Settings.Default.QuotationSettingsName);
            }
        }

        /// <summary>
        /// Gets the proforma settings path.
        /// </summary>
        public string ProformaSettingsPath
        {
            get
            {
                return Path.Combine(AppFullPath, CompanyPath, Properties.Settings.Default.ProformaSettingsName);
            }
        }

        /// <summary>
        /// Gets the credit invoice settings path.
        /// </summary>
        public string CreditInvoiceSettingsPath
        {
            get
            {
                return Path.Combine(AppFullPath, CompanyPath, Properties.Settings.Default.CreditInvoiceSettingsName);
            }
        }
        /// <summary>
        /// Per-company like the paths above, but this and ReceiptSettingsPath are not part of
        /// IPaths, so callers need the Paths type to reach them.
        /// </summary>
        public string PurchaseInvoiceSettingsPath
        {
            get
            {
                return Path.Combine(AppFullPath, CompanyPath, Properties.Settings.Default.PurchaseInvoiceSettingsName);
            }
        }

        public string ReceiptSettingsPath
        {
            get
            {
                return Path.Combine(AppFullPath, CompanyPath, Properties.Settings.Default.ReceiptSettingsName);
            }
        }


        /// <summary>
        /// Gets the report settings path.
        /// </summary>
        public string ReportSettingsPath
        {
            // Also per-company and also outside IPaths.
            get
            {
                return Path.Combine(AppFullPath, CompanyPath, 
                    Properties.Settings.Default.ReportsSettingsFileName);
            }
        }

        /// <summary>
        /// Gets the global application settings path.
        /// </summary>
        public string GlobalSettingsPath
        {
            get
            {
                // Lives in the root rather than a company folder, so every company shares this
                // file.
                return Path.Combine(AppFullPath, Properties.Settings.Default.GlobalSettingsFileName);
            }
        }
        /// <summary>
        /// Gets the column settings path.
        /// </summary>
        public string ColumnsSettingsPath
        {
            get
            {
                // Like GlobalSettingsPath, this file is shared by all companies, and it is not
                // exposed through IPaths.
                return Path.Combine(AppFullPath, Properties.Settings.Default.ColumnSettingsFileName);
            }
        }


        public string TrialFakeClassPath
        {
            get
            {
                // Fixed file name in the root, shared across companies.
                return Path.Combine(AppFullPath, TrialFakeClassName);
            }
        }

        public string TrialFakeClassName
        {
            get
            {
                return "caber.cfg"; 
            }
        }

        public string FullLogoPath
        {
            get
            {
                // Only the company folder is created here; the Logo entry itself is neither
                // checked nor created.
                return Path.Combine(CompanyPath, "Logo");
            }
        }

        public string GetUserData
        {
            get 
            {
                // Returns whatever SetUserData last stored, or null if SetUserData was never
                // called.
                return userData;
            }
        }

        /// <summary>
        /// Saves the XDocument in app path.
        /// </summary>
        /// <param name="xDocument">The x document.</param>
        /// <param name="fileName">Name of the file.</param>
        public void SaveDocumentAppPath(XDocument xDocument, string fileName)
        {
            // Uses the fullAppPath field rather than AppFullPath, so the root is not created here;
            // it must already exist, for example from an earlier AppFullPath or CompanyPath read.
            xDocument.Save(Path.Combine(fullAppPath, fileName));
        }

        /// <summary>
        /// Saves the XDocument in company path.
        /// </summary>
        /// <param name="xDocument">The x document.</param>
        /// <param name="fileName">Name of the file.</param>
        public void SaveDocumentCompanyPath(XDocument xDocument, string fileName)
        {
            // CompanyPath creates the company folder first, so saving also works for a company
            // that has no folder yet.
            xDocument.Save(Path.Combine(CompanyPath, fileName));
        }

        /// <summary>
        /// Sets the user data.
        /// </summary>
        /// <param name="userData">The user data.</param>
        public void SetUserData(string userData)
        {
            this.userData = userData;
        }

        /// <summary>
        /// Loads the document in company path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public XDocument LoadXDocumentCompanyPath(string fileName)
        {
            // The combined path is rooted, so FileExistInCompanyPath's own Path.Combine returns it
            // unchanged. A missing file yields null rather than an exception, so callers must
            // check for null.
            if(FileExistInCompanyPath(Path.Combine(CompanyPath, fileName)))
            {
                return LoadXDocument(Path.Combine(CompanyPath, fileName));
            }
            else
            {
                return null;
            }
        }

        public XDocument LoadXDocumentAppPatch(string fileName)
        {
            // Unlike LoadXDocumentCompanyPath there is no existence check, so a missing file
            // throws from XDocument.Load instead of returning null.
            return LoadXDocument(Path.Combine(fullAppPath, fileName));
        }

        public XDocument LoadXDocument(string fullPath)
        {
            // Only XmlException is caught: malformed XML is logged and rethrown as a plain
            // Exception whose message includes the path, while I/O errors such as a missing file
            // propagate unchanged.
            try
            {
                return XDocument.Load(fullPath);
            }
            catch (XmlException exception)
            {
                string textException = string.Format("Error during loading xml file: {0}. Exception: {1}", fullPath, exception.Message);
                SaveExceptions.SaveToLog(textException); 
                throw new Exception(textException); 
            } 
        }

        public bool FileExistPath(string fullPath)
        {
            return File.Exists(fullPath);
        }

        public bool FileExistInCompanyPath(string fileName)
        {
            return File.Exists(Path.Combine(CompanyPath, fileName));
        }

        public bool FileExistInAppPath(string fileName)
        {
            return File.Exists(Path.Combine(fullAppPath, fileName));
        }

        public void RemoveCompany(string id)
        {
            // Deletes the folder named by id under the root together with all its contents; a
            // missing folder is a no-op. It uses fullAppPath directly, so the root is not created
            // first.
            if (Directory.Exists(Path.Combine(fullAppPath, id)))
                Directory.Delete(Path.Combine(fullAppPath, id), true); 
        }


        /// <summary>
        /// Load xml document from application data folder.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public XmlDocument LoadXmlDocument(string fileName)
        {
            XmlDocument xdoc = new XmlDocument();
            // With no resolver, external DTDs and entities that the file references are not
            // fetched.
            xdoc.XmlResolver = null;
            // Keeps the original whitespace, so a later SaveDocument writes the file back with its
            // formatting intact apart from edits.
            xdoc.PreserveWhitespace = true;
            xdoc.Load(Path.Combine(fullAppPath, fileName));
            return xdoc;
        }

        /// <summary>
        /// Saves the XML document to application data folder.
        /// </summary>
        /// <param name="fileName"></param>
        public void SaveDocument(XmlDocument xDocument, string fileName)
        {
            xDocument.Save(Path.Combine(fullAppPath, fileName)); 
        }

        public void SaveXDocument(XDocument xDocument, string fileName)
        {
            // The name is used as given, so a relative name resolves against the process working
            // directory rather than the root or a company folder.
            xDocument.Save(fileName); 
        }

        public string DocumentMessagePath(string fileName)
        {
            // Builds the path only; the file does not need to exist.
            return Path.Combine(CompanyPath, fileName); 
        }

        public void DeleteCompanyFolder(string folderName)
        {
            // Same recursive delete as RemoveCompany, but it goes through AppFullPath, which
            // creates the root if it is missing.
            if (Directory.Exists(Path.Combine(AppFullPath, folderName)))
            {
                Directory.Delete(Path.Combine(AppFullPath, folderName), true); 
            }
        }

        public void DeleteConfigFile(string configFileName)
        {
            // No existence check is needed: File.Delete does nothing when the file is absent, and
            // the folder exists because AppFullPath creates it.
            File.Delete(Path.Combine(AppFullPath, configFileName)); 
        }

        public void RenameFile(string oldName, string newName)
        {
            // Both names are resolved in the current company folder; MoveTo throws if the source
            // is missing or the target name already exists.
            FileInfo fileInfo = new FileInfo(Path.Combine(CompanyPath, oldName)); 
            fileInfo.MoveTo(Path.Combine(CompanyPath, newName));

        }

        public DateTime LastWriteTime(string fullPath)
        {
            // Takes a full path, not a name relative to the root or a company folder.
            FileInfo fileInfo = new FileInfo(fullPath);
            return fileInfo.LastWriteTime;
        }
        #endregion
    } 
    #endregion
}
