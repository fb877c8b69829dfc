/*
 * Keeps a list of addresses in one XML document, loaded when the repository is built. If loading
 * yields null, a document with an empty Addresses root is created and saved at once. Collection
 * lazily maps each Address element to an AddressModel. Add and Update change only the in-memory
 * document, so nothing reaches storage until SaveChanges. Delete is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Data.Repository;
using DrabeNia.Data.Model;
using System.Xml.Linq;
using DrabeNia.Shared;
using System.Collections;

namespace DrabeNia.Domain.Concrete
{
    public class XmlAddressRepository : BaseXML, IAddressRepository
    {
        private IEnumerable<AddressModel> collection;

        /// <summary>
        /// The document this instance reads and changes.
        /// </summary>
        private XDocument addressXML;

        public XmlAddressRepository(IPaths paths) : base(paths, Properties.Settings.Default.AddressFileNeme)
        {
            addressXML = LoadDocument();

            // A null result from LoadDocument is treated as a missing file. The new document is
            // saved immediately so that later loads find it.
            if (addressXML == null)
            {
                addressXML = new XDocument(
                  new XDeclaration("1.0", "utf-8", "yes"),
                  new XComment("addresses list"),
                  new XElement("Addresses"));

                SaveChanges();
            }
         }

        public IEnumerable<AddressModel> Collection
        {
            get {
                // The query is built once and cached, but Select is deferred, so each enumeration
                // rereads the current document. Addresses added later still appear, while changes
                // made to the returned models are never written back.
                if (collection == null)
                {
                    collection = AddressXML.Root.Elements("Address").Select(a =>
                    {
                        AddressModel addressModel = new AddressModel()
                        {
                            TypeId = int.Parse(a.Element("TypeID").Value),
                        };

                        int documentId;
                        // DocumentID is optional. A missing element or non-numeric text gives
                        // null, including the empty element that Add writes for a null DocumentId.
                        addressModel.DocumentId = (a.Descendants("DocumentID").Any() && int.TryParse(a.Element("DocumentID").Value, out documentId)) ? (int?)documentId : null;

                        addressModel.Name = a.Descendants("Name").Any() ? a.Element("Name").Value : string.Empty;
                        addressModel.Data = a.Descendants("Data").Any() ? a.Element("Data").Value : string.Empty;

                        return addressModel;
                    });
                }

                return collection;
            }
        }

        public XDocument AddressXML
        {
            get { return addressXML; }
        }

        public void Add(AddressModel address)
        {
            AddressXML.Root.Add(new XElement("Address",
                 new XElement("DocumentID", address.DocumentId),
                 new XElement("TypeID", address.TypeId),
                 new XElement("Name", address.Name),
                 new XElement("Data", address.Data)
                ));
        }

        public void Update(AddressModel address)
        {
            // An address is matched on the text of DocumentID and TypeID. A null DocumentId
            // becomes an empty string through ToString, so it matches an empty DocumentID element.
            // Only the first match changes, and no match leaves the document untouched.
            IEnumerable<XElement> addressNode = AddressXML.Root.Elements("Address").Where(c => (c.Descendants("DocumentID").Any()) && c.Element("DocumentID").Value == address.DocumentId.ToString() && c.Element("TypeID").Value == address.TypeId.ToString());

            if (addressNode.Any())
            {
                XElement element = addressNode.First();

                // SetElementValue with a null value removes the child, and Collection then reports
                // that field as an empty string.
                element.SetElementValue("Name", address.Name);
                element.SetElementValue("Data", address.Data);
            }
        }

        public void Delete(AddressModel entity)
        {
            throw new NotSupportedException();
        }

        public void SaveChanges()
        {
            SaveDocument(addressXML);
        }
    }
}
