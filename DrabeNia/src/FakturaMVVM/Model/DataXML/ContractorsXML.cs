/*
 * Stores contractors (name, tax number, address and contact fields, customer and supplier flags)
 * in one XML document held statically and shared by every instance. The static constructor loads
 * the file from the company folder, first creating an empty one when it is missing, and seeds the
 * ID counter from it. Collection turns the elements into Contractor objects sorted by name and
 * fills defaults for optional elements. Add, Update and Remove change the document and write it
 * back only when asked or through SaveChanges, and GetLastID exposes the counter.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class ContractorsXML : BaseXML
    {
        /// <summary>
        /// Last ID handed out. It is shared across instances, so IDs keep rising across all of
        /// them.
        /// </summary>
        private static int lastId;
        private static string path;
        private IEnumerable<Contractor> collection;
        private static XDocument contractorXml;

        public IEnumerable<Contractor> Collection
        {
            get
            {
                if (collection == null)
                {
                    // Only the ID and FullName children must exist; if either is missing, the
                    // query throws when enumerated. The other fields fall back to defaults below.
                    collection = from c in ContractorXml.Root.Elements(XName.Get("Contractor"))
                                 select new Contractor
                                 {
                                     ID = int.Parse(c.Element(XName.Get("ID")).Value),
                                     Name = c.Element(XName.Get("FullName")).Value,
                                     TaxNumber = c.Descendants(XName.Get("Nip")).Any() ? c.Element(XName.Get("Nip")).Value : string.Empty,
                                     Number = c.Descendants(XName.Get("Number")).Any() ? c.Element(XName.Get("Number")).Value : c.Element(XName.Get("ID")).Value.ConvertToNumber(),
                                     City = c.Descendants(XName.Get("City")).Any() ? c.Element(XName.Get("City")).Value : string.Empty,
                                     Address = c.Descendants(XName.Get("Street")).Any() ? c.Element(XName.Get("Street")).Value : string.Empty,
                                     PostCode = c.Descendants(XName.Get("ZipCode")).Any() ? c.Element(XName.Get("ZipCode")).Value : string.Empty,
                                     Phone = c.Descendants(XName.Get("Phone")).Any() ? c.Element(XName.Get("Phone")).Value : string.Empty,
                                     Mobile = c.Descendants(XName.Get("Mobile")).Any() ? c.Element(XName.Get("Mobile")).Value : string.Empty,
                                     Country = c.Descendants(XName.Get("Country")).Any() ? c.Element(XName.Get("Country")).Value : string.Empty,
                                     WWW = c.Descendants(XName.Get("WWW")).Any() ? c.Element(XName.Get("WWW")).Value : string.Empty,
                                     Email = c.Descendants(XName.Get("Email")).Any() ? c.Element(XName.Get("Email")).Value : string.Empty,
                                     Person = c.Descendants(XName.Get("Person")).Any() ? c.Element(XName.Get("Person")).Value : string.Empty,
                                     State = c.Descendants(XName.Get("State")).Any() ? c.Element(XName.Get("State")).Value : string.Empty,
                                     DeliveryName = c.Descendants(XName.Get("DeliveryName")).Any() ? c.Element(XName.Get("DeliveryName")).Value : string.Empty,
                                     DeliveryAddress = c.Descendants(XName.Get("DeliveryAddress")).Any() ? c.Element(XName.Get("DeliveryAddress")).Value : string.Empty,
                                     IsCustomer = c.Descendants(XName.Get("IsCustomer")).Any() ? bool.Parse(c.Element(XName.Get("IsCustomer")).Value) : true,
                                     IsSupplier = c.Descendants(XName.Get("IsSupplier")).Any() ? bool.Parse(c.Element(XName.Get("IsSupplier")).Value) : false,

                                 };
                }

                // Sorting is applied on every read, so each call returns a new ordered sequence
                // over the cached query that reflects the current document.
                return collection.OrderBy(s => s.Name);
            }
        }

        /// <summary>
        /// Returns the shared document itself, so callers see and edit the same tree as every
        /// instance.
        /// </summary>
        public XDocument ContractorXml
        {
            get { return contractorXml; }
        }

        static ContractorsXML()
        {
            path = Path.Combine(Configuration.CompanyPath, FakturaMVVM.Properties.Settings.Default.ContractorsFileName);
            if (!File.Exists(path))
            {
                contractorXml = new XDocument
                (
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("contractors list"),
                    new XElement(XName.Get("Contractors"))
                );

                contractorXml.Save(path);
            }

            contractorXml = XDocument.Load(path);

            var collection = from s in contractorXml.Root.Elements(XName.Get("Contractor"))
                             select s.Element(XName.Get("ID")).Value;

            // Uses the last Contractor in document order: IDs 1, 2, 5 seed 5, so the next Add gets
            // 6. With no contractors the counter stays 0.
            string item = collection.LastOrDefault();

            if (item != null)
                lastId = int.Parse(item);
        }

        public void Add(Contractor contractor, bool save = false)
        {
            ContractorXml.Root.Add(new XElement(XName.Get("Contractor"),
                new XElement(XName.Get("ID"), contractor.ID = ++lastId),
                new XElement(XName.Get("FullName"), contractor.Name),
                new XElement(XName.Get("Nip"), contractor.TaxNumber),
                new XElement(XName.Get("Number"), contractor.Number),
                new XElement(XName.Get("City"), contractor.City),
                new XElement(XName.Get("Street"), contractor.Address),
                new XElement(XName.Get("ZipCode"), contractor.PostCode),
                new XElement(XName.Get("Country"), contractor.Country),
                new XElement(XName.Get("Phone"), contractor.Phone),
                new XElement(XName.Get("Mobile"), contractor.Mobile),
                new XElement(XName.Get("WWW"), contractor.WWW),
                new XElement(XName.Get("Email"), contractor.Email),
                new XElement(XName.Get("Person"), contractor.Person),
                new XElement(XName.Get("State"), contractor.State),
                new XElement(XName.Get("DeliveryName"), contractor.DeliveryName),
                new XElement(XName.Get("DeliveryAddress"), contractor.DeliveryAddress),
                new XElement(XName.Get("IsSupplier"), contractor.IsSupplier),
                new XElement(XName.Get("IsCustomer"), contractor.IsCustomer)
                ));

            if (save)
            {
                SaveChanges();
            }
        }

        /// <summary>
        /// Returns the counter, which after an Add equals the ID just assigned.
        /// </summary>
        public int GetLastID
        {
            get
            {
                return lastId;
            }
        }

        public void Update(Contractor c, bool save = false)
        {
            // The match compares the ID element's text against ID.ToString(). When nothing
            // matches, no field changes, but save still writes the file.
            IEnumerable<XElement> contractorCollection =
              from e in ContractorXml.Root.Elements("Contractor")
              where e.Element("ID").Value == c.ID.ToString()
              select e;

            if (contractorCollection.Any())
            {
                XElement editedContractor = contractorCollection.First();

                // Each field is passed to UpdateElement from BaseXML with its element name,
                // matching the names Add writes and Collection reads.
                UpdateElement(editedContractor, "FullName", c.Name);
                UpdateElement(editedContractor, "Nip", c.TaxNumber);
                UpdateElement(editedContractor, "Number", c.Number);
                UpdateElement(editedContractor, "City", c.City);
                UpdateElement(editedContractor, "Street", c.Address);
                UpdateElement(editedContractor, "ZipCode", c.PostCode);
                UpdateElement(editedContractor, "Phone", c.Phone);
                UpdateElement(editedContractor, "Mobile", c.Mobile);
                UpdateElement(editedContractor, "Country", c.Country);
                UpdateElement(editedContractor, "WWW", c.WWW);
                UpdateElement(editedContractor, "Email", c.Email);
                UpdateElement(editedContractor, "Person", c.Person);
                UpdateElement(editedContractor, "State", c.State);
                UpdateElement(editedContractor, "DeliveryName", c.DeliveryName);
                UpdateElement(editedContractor, "DeliveryAddress", c.DeliveryAddress);
                UpdateElement(editedContractor, "IsCustomer", c.IsCustomer);
                UpdateElement(editedContractor, "IsSupplier", c.IsSupplier);
            }

            if (save)
            {
                SaveChanges();
            }
        }

        public bool Remove(Contractor contractor, bool saveChanges = false)
        {
            // Single throws InvalidOperationException unless exactly one Contractor has this ID,
            // so the method either removes one element and returns true or throws.
            ContractorXml.Descendants(XName.Get("Contractor")).Single(c => c.Element(XName.Get("ID")).Value == contractor.ID.ToString()).Remove();

            if (saveChanges)
            {
                SaveChanges();
            }

            return true;
        }

        public void SaveChanges()
        {
            ContractorXml.Save(path);
        }

    }
}
