/*
 * Stores address records as Address elements under an Addresses root in an XML file in the company
 * folder, identified by the pair of DocumentID and TypeID. Add, Update and Delete change only the
 * cached document, and nothing reaches disk until SaveChanges is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Shared;

namespace DrabeNia.Domain.XmlRepository
{
    public class XmlAddressRepository : BaseXMLCompanyPath, IRepository<AddressModel>
    {
        public XmlAddressRepository(IPaths paths)
            : base(paths, Properties.Settings.Default.AddressFileNeme, "Address")
        {
            // A missing file is created with an empty root and written at once, so later reads
            // find it.
            if (!FileExists())
            {
                CreateXDocument("Addresses", "addresses list");
            }
        }

        public IEnumerable<AddressModel> Collection
        {
            get
            {
                // The query is deferred: Root is fetched here, but its elements are read each time
                // the result is enumerated. TypeID must be present and numeric. DocumentID becomes
                // null when it is absent or not a number, for example "abc" or empty. Missing Name
                // and Data become empty strings.
                var models = from a in DocumentXML.Root.Elements(elementName)
                             select new AddressModel()
                             {
                                 TypeId = int.Parse(a.Element("TypeID").Value),
                                 DocumentId = a.Descendants("DocumentID").Any() && int.TryParse(a.Element("DocumentID").Value, out int documentId)
                                            ? documentId
                                            : new int?(),
                                 Name = a.Descendants("Name").Any() ? a.Element("Name").Value : string.Empty,
                                 Data = a.Descendants("Data").Any() ? a.Element("Data").Value : string.Empty
                             };
                return models;
            }
        }

        public void Add(AddressModel address)
        {
            // No duplicate check is made. A null DocumentId writes an empty DocumentID element,
            // which Collection reads back as null.
            DocumentXML.Root.Add(new XElement(elementName,
                                    new XElement("DocumentID", address.DocumentId),
                                    new XElement("TypeID", address.TypeId),
                                    new XElement("Name", address.Name),
                                    new XElement("Data", address.Data)));
        }

        public void Update(AddressModel address)
        {
            // Matching compares text, so a null DocumentId gives "" and matches an empty
            // DocumentID element; elements with no DocumentID child are skipped.
            var addressElements = DocumentXML.Root
                                    .Elements(elementName)
                                    .Where((c) => c.Descendants("DocumentID").Any() 
                                               && c.Element("DocumentID").Value == address.DocumentId.ToString()
                                               && c.Element("TypeID").Value == address.TypeId.ToString());
            if (addressElements.Any())
            {
                // Only the first match is changed; when nothing matches, no change is made.
                XElement addressElement = addressElements.First();
                addressElement.SetElementValue("Name", address.Name);
                addressElement.SetElementValue("Data", address.Data);
            }
        }

        public void Delete(AddressModel entity)
        {
            var addresses = DocumentXML.Root.Elements(elementName)
                                    .Where((a) => a.Element("DocumentID").Value == entity.DocumentId.ToString()
                                               && a.Element("TypeID").Value == entity.TypeId.ToString());
            // Unlike Update, every matching element is removed.
            if (addresses.Any())
                addresses.Remove();
        }

        public void SaveChanges() => SaveDocument();
    }

}
