/*
 * Keeps the address list as one XML document that every instance shares. The static constructor
 * loads it once from a file under the company path, and creates that file empty if it is missing.
 * Add, Update and Remove edit the document in memory and write it back only when their flag is set
 * or SaveChanges is called. Collection and Load read the document through a cached query, and new
 * IDs come from a shared counter seeded from the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class AddressesXML
    {
        /// <summary>
        /// Shared ID counter; Add pre-increments it, so it holds the last ID handed out.
        /// </summary>
        private static int lastId;
        private static string path;
        /// <summary>
        /// Caches the deferred query, not its results, so each enumeration re-reads the current
        /// document and sees later edits.
        /// </summary>
        private IEnumerable<Address> collection;
        private static XDocument addressXML;

        public IEnumerable<Address> Collection
        {
            get
            {
                if (collection == null)
                {
                    collection = from a in AddressXML.Root.Elements(XName.Get("Address"))
                                 select new Address
                                 {
                                     ID = int.Parse(a.Element(XName.Get("ID")).Value),
                                     TypeID = int.Parse(a.Element(XName.Get("TypeID")).Value),
                                     DocumentID = int.Parse(a.Element(XName.Get("DocumentID")).Value),
                                     Name = a.Element(XName.Get("Name")).Value,
                                     Data = a.Element(XName.Get("Data")).Value,
                                     Type = (AddressType)System.Enum.Parse(typeof(AddressType), a.Element(XName.Get("TypeID")).Value),
                                 };
                }

                return collection;
            }
        }

        public XDocument AddressXML
        {
            get { return addressXML; }
        }

        static AddressesXML()
        {
            path = Path.Combine(Configuration.CompanyPath, FakturaMVVM.Properties.Settings.Default.AddressFileNeme);

            if (!File.Exists(path))
            {
                addressXML = new XDocument
                (
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("addresses list"),
                    new XElement(XName.Get("Addresses"))
                );

                addressXML.Save(path);

            }

            addressXML = XDocument.Load(path);

            var collection = from s in addressXML.Root.Elements(XName.Get("Address"))
                             select s.Element(XName.Get("ID")).Value;

            // Seeds the counter from the ID of the last Address in document order, not the largest
            // ID: IDs 1, 2, 7 give 7, and the next Add assigns 8. An empty list leaves the counter
            // at 0.
            string item = collection.LastOrDefault();

            if (item != null)
                lastId = int.Parse(item);
        }

        public void Add(Address address, bool save = false)
        {
            // The assignment inside the element also writes the new ID back into the caller's
            // address object.
            AddressXML.Root.Add(new XElement(XName.Get("Address"),
                new XElement(XName.Get("ID"), address.ID = ++lastId),
                new XElement(XName.Get("DocumentID"), address.DocumentID),
                new XElement(XName.Get("TypeID"), address.TypeID),
                new XElement(XName.Get("Name"), address.Name),
                new XElement(XName.Get("Data"), address.Data)));

            if (save)
            {
                SaveChanges();
            }
        }

        public IEnumerable<Address> Load(int Id)
        {
            return from s in Collection
                   where s.ID == Id
                   select s;
        }

        public void Update(Address address, bool save = false)
        {
            IEnumerable<XElement> addressCollection =
              from c in AddressXML.Root.Elements("Address")
              where c.Element("ID").Value == address.ID.ToString()
              select c;

            if (addressCollection.Any())
            {
                XElement editedContractor = addressCollection.First();

                // Only Name and Data are rewritten; TypeID and DocumentID keep their stored
                // values. An unknown ID changes nothing, but the file is still saved when save is
                // true.
                editedContractor.SetElementValue(XName.Get("Name"), address.Name);
                editedContractor.SetElementValue(XName.Get("Data"), address.Data);
            }

            if (save)
            {
                SaveChanges();
            }
        }
        public void Remove(Address address, bool saveChanges = false)
        {
            // Single throws InvalidOperationException unless exactly one Address carries this ID.
            AddressXML.Descendants(XName.Get("Address")).Single(c => c.Element(XName.Get("ID")).Value == address.ID.ToString()).Remove();

            if (saveChanges)
            {
                SaveChanges();
            }
        }

        public void SaveChanges()
        {
            AddressXML.Save(path);
        }
    }
}
