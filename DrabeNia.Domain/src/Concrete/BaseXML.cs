/*
 * Gives XML-backed repositories one shared way to check for, load and save a single named document
 * through the injected path service, plus a helper that sets a child value. A subclass passes the
 * document name once to the constructor, and every helper then uses that name under the company
 * path.
 */
using System.Linq;
using DrabeNia.Data.Repository;
using DrabeNia.Data.Model;
using DrabeNia.Shared;
using System.Xml.Linq;

namespace DrabeNia.Domain.Concrete
{
    public abstract class BaseXML
    {
        protected IPaths paths;

        protected string documentName;

        public BaseXML( IPaths paths, string documentName)
        {
            this.paths = paths;

            this.documentName = documentName;
        }

        protected bool FileExists()
        {
            return paths.FileExistInCompanyPath(documentName);
        }

        protected XDocument LoadDocument()
        {
            return paths.LoadXDocumentCompanyPath(documentName);
        }

        protected void SaveDocument(XDocument document)
        {
            paths.SaveDocumentCompanyPath(document, documentName);
        }

        protected void UpdateElement(XElement element, string name, object value)
        {
            // Descendants finds a match at any depth, but SetElementValue and Add act only on
            // direct children. A null value is turned into an empty string, so the element is
            // still written rather than removed.
            if (element.Descendants(name).Any())
                element.SetElementValue(name, value == null ? string.Empty : value);
            else
                element.Add(new XElement(name, value == null ? string.Empty : value));
        }
    }
}
