/*
 * Declares where configuration lives and how it is read and written. Application-wide files sit
 * under AppPath, while per-company files sit under CompanyPath, which depends on the settable
 * CompanyID. The paired Load, Save and FileExist members take a bare file name and resolve it
 * against one of these two roots. It also exposes the paths for the settings files and the trial
 * file, the installed font families, and removal of a company's folder.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace DrabeNia.Configuration.Abstract
{
    public interface IPaths
    {
        string AppPath { get; }
        string AppDataFolder { get; }
        string CompanyPath { get; }
        /// <summary>
        /// CompanyID is the only settable member, so the company-relative paths follow whatever it
        /// is set to.
        /// </summary>
        string CompanyID { get; set; }
        string ConfigurationSettingsPath { get; }
        string DocumentSettingsPath { get; }
        string GlobalSettingsPath { get; }
        string TrialFakeClassName { get; }
        void SaveDocumentAppPath(XDocument xDocument, string fileName);
        void SaveDocumentCompanyPath(XDocument xDocument, string fileName);
        XDocument LoadXDocumentCompanyPath(string fileName);
        /// <summary>
        /// This is the application-path counterpart of LoadXDocumentCompanyPath.
        /// </summary>
        XDocument LoadXDocumentAppPatch(string fileName);
        bool FileExistInCompanyPath(string fileName);
        bool FileExistInAppPath(string fileName);
        void RemoveCompany(string id);
        string TrialFakeClassPath { get; }
        /// <summary>
        /// These XmlDocument overloads sit next to the XDocument ones, so callers can use either
        /// XML API.
        /// </summary>
        XmlDocument LoadXmlDocument(string fileName);
        void SaveDocument(XmlDocument xDocument, string fileName);
        string DocumentMessagePath(string fileName);
        string FullLogoPath { get; }
        IEnumerable<FontFamily> FontFamilies { get; }
        void DeleteCompanyFolder(string folderName);

    }
}
