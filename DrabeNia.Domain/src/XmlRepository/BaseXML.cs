/*
 * Base classes for XML-file repositories that keep one parsed document in memory and reload it
 * only when the file's last write time, as reported by IPaths, is later than the stored stamp.
 * Derived constructors pick the folder, set fullPath and assign the LoadDocument delegate, and
 * both must be set before DocumentXML is read. Saves go through a helper that refreshes the stamp
 * afterwards, so the document just written is not read back in. The users variant decrypts on load
 * and encrypts on save through ICryptograpy.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using DrabeNia.Shared;
using DrabeNia.Shared.Helper;

namespace DrabeNia.Domain.XmlRepository
{
    public abstract class BaseXML
    {
        protected IPaths paths;
        protected string elementName, fullPath;
        /// <summary>
        /// Assigned by each derived constructor; if it is still null when a reload is triggered,
        /// DocumentXML becomes null.
        /// </summary>
        protected Func<XDocument> LoadDocument;
        private XDocument documentXML;

        /// <summary>
        /// MinValue makes the first DocumentXML access load the file, since any real write time is
        /// later.
        /// </summary>
        protected DateTime lastWriteTime = DateTime.MinValue;

        public BaseXML(IPaths paths, string elementName)
        {
            this.paths = paths;
            this.elementName = elementName;
        }

        public XDocument DocumentXML
        {
            get
            {
                if (IsDocumentChanged()) documentXML = LoadDocument?.Invoke();
                return documentXML;
            }
        }

        /// <summary>
        /// Next id is the ID of the last element in document order plus one, or 1 when there are
        /// none; for example, a last ID of 7 gives 8. It does not search for the largest ID, and
        /// each element is expected to have a numeric ID child.
        /// </summary>
        protected int GetLastId
        {
            get
            {
                string id = DocumentXML.Root.Elements(elementName)
                                .Select((s) => s.Element("ID").Value)
                                .LastOrDefault();
                if (id != null) return int.Parse(id) + 1; else return 1;
            }
        }
        protected bool FileExists() => File.Exists(fullPath);

        /// <summary>
        /// A newer time is stored as a side effect, so a second call with no write in between
        /// returns false.
        /// </summary>
        protected bool IsDocumentChanged()
        {
            DateTime newWrite = paths.LastWriteTime(fullPath);
            if (newWrite > lastWriteTime)
            {
                lastWriteTime = newWrite;
                return true;
            }
            else
                return false;
        }

        private void SaveXDocument(XDocument document)
        {
            paths.SaveXDocument(document, fullPath);
            // Refreshing the stamp after writing keeps the next DocumentXML read from reloading
            // the file that was just saved.
            lastWriteTime = paths.LastWriteTime(fullPath);
        }

        protected void SaveDocument() => SaveXDocument(DocumentXML);

        /// <summary>
        /// A null value is stored as an empty string; if an element of that name exists it is
        /// overwritten, otherwise a new child is appended.
        /// </summary>
        protected void UpdateElement(XElement element, string name, object value)
        {
            if (element.Descendants(name).Any()) element.SetElementValue(name, value == null ? string.Empty : value);
            else element.Add(new XElement(name, value == null ? string.Empty : value));
        }

        /// <summary>
        /// Builds a document with a declaration, the comment and a root of the given name, appends
        /// the elements and writes it at once, which also sets the stamp.
        /// </summary>
        protected void CreateXDocument(string name, string comment, params XElement[] elements)
        {
            documentXML = new XDocument( // Top-Level docmument
                          new XDeclaration("1.0", "utf-8", "yes"),    // declare basic xml
                          new XComment(comment),                      // add a comment
                          new XElement(name));                        // add a root element

            foreach (XElement element in elements) documentXML.Root.Add(element);

            SaveXDocument(documentXML);
        }
    }

    public class BaseXMLCompanyPath : BaseXML
    {
        public BaseXMLCompanyPath(IPaths paths, string documentName, string elementName)
            : base(paths, elementName)
        {
            fullPath = Path.Combine(paths.CompanyPath, documentName);
            LoadDocument = Load;
        }

        protected XDocument Load() => paths.LoadXDocument(fullPath);
    }

    public class BaseXMLAppPath : BaseXML
    {
        public BaseXMLAppPath(IPaths paths, string documentName, string elementName)
            : base(paths, elementName)
        {
            fullPath = Path.Combine(paths.AppFullPath, documentName);
            LoadDocument = Load;
        }

        protected XDocument Load() => paths.LoadXDocument(fullPath);
    }

    public class BaseXMLUsersPath : BaseXML
    {
        private ICryptograpy cryptography;

        public BaseXMLUsersPath(IPaths paths, ICryptograpy cryptography, string documentName, string elementName)
            : base(paths, elementName)
        {
            // fullPath here serves only the write-time check; loading and saving use the users
            // file name from settings.
            fullPath = Path.Combine(paths.AppFullPath, documentName);
            LoadDocument = LoadXmlDocument;
            this.cryptography = cryptography;
        }

        protected XDocument LoadXmlDocument()
        {
            var updXMLDocument = paths.LoadXmlDocument(Properties.Settings.Default.UsersFileName);

            // Decrypt acts on the DOM document before it is converted back into an XDocument.
            cryptography.Decrypt(updXMLDocument);

            return updXMLDocument.ToXDocument();
        }

        /// <summary>
        /// Converts to XmlDocument because Encrypt works on the DOM model, passing "Users" to it,
        /// then converts back, saves under the application path and refreshes the stamp.
        /// </summary>
        protected void SaveChanges(XDocument document)
        {
            var updDocument = document.ToXmlDocument();

            cryptography.Encrypt(updDocument, "Users");

            var xDocument = updDocument.ToXDocument();

            paths.SaveDocumentAppPath(xDocument, Properties.Settings.Default.UsersFileName);

            lastWriteTime = paths.LastWriteTime(fullPath);
        }

    }
}
