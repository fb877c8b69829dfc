using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Shared;

namespace DrabeNia.Domain.XmlRepository
{
    /// <summary>
    /// Addresses have no ID of their own; an entry is identified by its DocumentID and TypeID pair.
    /// </summary>
    public class XmlAddressRepository : BaseXMLCompanyPath, IRepository<AddressModel>
    {
        public XmlAddressRepository(IPaths paths)
            : base(paths, Properties.Settings.Default.AddressFileNeme, "Address")
        {
            if (!FileExists())
            {
                CreateXDocument("Addresses", "addresses list");
            }
        }

        public IEnumerable<AddressModel> Collection
        {
            get
            {
                var models = from a in DocumentXML.Root.Elements((XName)elementName)
                             select new AddressModel()
                             {
                                 // TypeID is required; DocumentID, Name and Data may be absent,
                                 // giving null or empty values.
                                 TypeId = int.Parse(a.Element((XName)"TypeID").Value),
                                 DocumentId = a.Descendants((XName)"DocumentID").Any() && int.TryParse(a.Element((XName)"DocumentID").Value, out int documentId)
                                            ? documentId
                                            : new int?(),
                                 Name = a.Descendants((XName)"Name").Any() ? a.Element((XName)"Name").Value : string.Empty,
                                 Data = a.Descendants((XName)"Data").Any() ? a.Element((XName)"Data").Value : string.Empty
                             };
                return models;
            }
        }

        public void Add(AddressModel address)
        {
            DocumentXML.Root.Add(new XElement(elementName,
                                    new XElement((XName)"DocumentID", (object)address.DocumentId),
                                    new XElement((XName)"TypeID", (object)address.TypeId),
                                    new XElement((XName)"Name", (object)address.Name),
                                    new XElement((XName)"Data", (object)address.Data)));
        }

        public void Update(AddressModel address)
        {
            // Entries without a DocumentID never match, so they cannot be updated here.
            var addressElements = DocumentXML.Root
                                    .Elements((XName)elementName)
                                    .Where((c) => c.Descendants((XName)"DocumentID").Any() 
                                               && c.Element((XName)"DocumentID").Value == address.DocumentId.ToString()
                                               && c.Element((XName)"TypeID").Value == address.TypeId.ToString());
            // An unmatched address is ignored rather than added; only the first match is changed.
            if (addressElements.Any())
            {
                XElement addressElement = addressElements.First();
                addressElement.SetElementValue((XName)"Name", (object)address.Name);
                addressElement.SetElementValue((XName)"Data", (object)address.Data);
            }
        }

        public void Delete(AddressModel entity)
        {
            // Unlike Update, this assumes DocumentID exists on every entry and removes all
            // matches, not just the first.
            var xComment = DocumentXML.Root.Elements((XName)elementName)
                                    .Where((a) => a.Element((XName)"DocumentID").Value == entity.DocumentId.ToString()
                                               && a.Element((XName)"TypeID").Value == entity.TypeId.ToString());
            if (xComment.Any())
                xComment.Remove();
        }

        public void SaveChanges() => SaveDocument();
    }

}
