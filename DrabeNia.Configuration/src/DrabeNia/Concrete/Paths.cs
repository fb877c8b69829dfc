/*
 * Builds the per-user folder layout and creates folders on demand: an application folder under
 * roaming AppData and, inside it, one subfolder per company id. Instance hands out one shared
 * object. CompanyPath is recomputed from CompanyID on every read, so changing CompanyID redirects
 * every later company-relative load, save and existence check. The helpers load and save XDocument
 * and XmlDocument files either in the application folder or in the current company folder.
 */
using DrabeNia.Configuration.Infrastructure;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Properties;
using DrabeNia.Shared.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace DrabeNia.Concrete
{
    public class Paths :IPaths
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static Paths instance;
        string appPath;
        string companyPath;
        /// <summary>
        /// Starts as "1", so until CompanyID is set, company files go to the subfolder named 1.
        /// </summary>
        string companyID = "1";
        public Paths()
        {
            // Only the path is computed here. The folder itself is created by the AppPath getter.
            appPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Configuration.Properties.Settings.Default.AppDataFolder);
        }

        public static Paths Instance
        {
            get
            {
                if (instance == null)
                    instance = new Paths();
                return instance;
            }
        }

        public string AppPath
        {
            get
            {
                if (!File.Exists(appPath))
                {
                    // Directory.CreateDirectory returns the existing folder without error, so
                    // every read makes sure the application folder exists.
                    DirectoryInfo directoryInfo = Directory.CreateDirectory(appPath);
                }
                return appPath;
            }
        }

        public string AppDataFolder
        {
            get
            {
                return Settings.Default.AppDataFolder;
            }
        }

        public string CompanyPath
        {
            get
            {
                // For example, CompanyID "2" gives the folder 2 inside the application folder. The
                // folder is created if it is missing, so company paths are always usable after
                // this read.
                companyPath = Path.Combine(AppPath, companyID);
                if (!Directory.Exists(companyPath))
                    Directory.CreateDirectory(companyPath);
                return companyPath;
            }
        }

        public string CompanyID
        {
            get
            {
                return companyID;
                
            }

            set
            {
                companyID = value;
            }
        }

        public string ConfigurationSettingsPath
        {
            get
            {
                // CompanyPath is rooted, so AppPath is dropped and the result is the settings file
                // in the current company folder.
                return Path.Combine(AppPath, CompanyPath, DrabeNia.Configuration.Properties.Settings.Default.SettingsFileName);

            }
        }

        public string DocumentSettingsPath
        {
            get
            {
                return Path.Combine(AppPath, CompanyPath, Configuration.Properties.Settings.Default.DocumentSettingsName);

            }
        }

        public string GlobalSettingsPath
        {
            get
            {
                return Path.Combine(AppPath, Configuration.Properties.Settings.Default.GlobalSettingsFileName);
            }
        }

        public string TrialFakeClassPath
        {
            get
            {
                return Path.Combine(AppPath, TrialFakeClassName);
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
                return Path.Combine(CompanyPath, "Logo");
            }

        }

        public IEnumerable<FontFamily> FontFamilies
        {
            get
            {
                return Configuration.Configuration.FontFamilies;
            }
        }

        public void SaveDocumentAppPath(XDocument xDocument, string fileName)
        {          
                // Uses the appPath field rather than the AppPath getter, so the application folder
                // must already exist when this is called.
                xDocument.Save(Path.Combine(appPath, fileName));  
        }

        public void SaveDocumentCompanyPath(XDocument xDocument, string fileName)
        {
            // Uses the CompanyPath getter, which rebuilds the folder from the current CompanyID.
            // The folder is created when it does not exist yet.
            xDocument.Save(Path.Combine(CompanyPath, fileName));
        }

        public XDocument LoadXDocumentCompanyPath(string fileName)
        {
         
                // The combined path is rooted, so FileExistInCompanyPath returns it unchanged. A
                // missing file returns null, so callers must check for null. Malformed XML is
                // logged and rethrown as a plain Exception carrying the same message.
                if (FileExistInCompanyPath(Path.Combine(CompanyPath, fileName)))
                {
                    try
                    {
                        return XDocument.Load(Path.Combine(CompanyPath, fileName));
                    }
                    catch (System.Xml.XmlException ex)
                    {
                        var error = string.Format("Error during loading xml file: {0}. Path: {1}. Exception: {2}", fileName, CompanyPath, ex.Message);
                        SaveExceptions.SaveToLog(error);
                        throw new Exception(error);
                    }
                    
                }
                else
                {
                  return null;
                }
                   

            
        }

        public XDocument LoadXDocumentAppPatch(string fileName)
        {
            // Unlike the company variant, this throws when the file is missing.
            return XDocument.Load(Path.Combine(appPath, fileName));
        }

        public bool FileExistInCompanyPath(string fileName)
        {
            return File.Exists(Path.Combine(CompanyPath, fileName));
        }

        public bool FileExistInAppPath(string fileName)
        {
            return File.Exists(Path.Combine(appPath, fileName));
        }

        public void RemoveCompany(string id)
        {
            // Deletes recursively. If the deleted folder belongs to the current company, the next
            // CompanyPath read recreates it empty.
            if (Directory.Exists(Path.Combine(appPath, id)))
                Directory.Delete(Path.Combine(appPath, id), true);
        }

        //for encryption
        public XmlDocument LoadXmlDocument(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            //This is only here so it is easier to compare this file with the encrypted file.
            //Not necessary for decryption.
            doc.PreserveWhitespace = true;
            doc.Load(Path.Combine(appPath, fileName));
            return doc;
        }

        public void SaveDocument(XmlDocument xDocument, string fileName)
        {
            xDocument.Save(Path.Combine(appPath, fileName));
        }

        public string DocumentMessagePath(string fileName)
        {
            // Like SaveDocumentCompanyPath, this uses the folder of the current CompanyID.
            return Path.Combine(CompanyPath, fileName);
        }

        public void DeleteCompanyFolder(string folderName)
        {
            // Same recursive delete as RemoveCompany, but reached through the AppPath getter,
            // which first creates the application folder if needed.
            if(Directory.Exists(Path.Combine(AppPath, folderName)))
            Directory.Delete(Path.Combine(AppPath, folderName),true);
        }
    }
}
