/*
 * Keeps contractors as Contractor elements in an XML document held by the base class and converts
 * them to and from CustomerModel. Reading tolerates records that lack most children by filling in
 * defaults, and the result comes back sorted by name. Add writes every field, Update rewrites the
 * fields of the first record whose ID text matches, and Delete removes exactly one match. All
 * edits stay in DocumentXML until SaveChanges passes them to SaveDocument.
 */
using DrabeNia.Data;
using DrabeNia.Shared;
using DrabeNia.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DrabeNia.Domain.XmlRepository
{
    public class XmlCustomerRepository : BaseXMLCompanyPath, IRepository<CustomerModel>
    {
        /// <summary>
        /// When the file is missing, an empty document with no Contractor entries is created, so
        /// Collection starts out empty.
        /// </summary>
        public XmlCustomerRepository(IPaths paths) : base(paths, Properties.Settings.Default.CustomersFileName, "Contractor")
        {
            if (!FileExists())
            {
                var elements = new XElement[] { };
                CreateXDocument("Contractors", "contractors list", elements);
            }
        }

        public IEnumerable<CustomerModel> Collection
        {
            get
            {
                // This is a deferred query that is re-run on each enumeration, so it always
                // reflects the current in-memory document, including unsaved edits.
                var query = from c in DocumentXML.Root.Elements("Contractor")
                            select new CustomerModel
                            {
                                // Only ID and FullName are required. Every other field is read
                                // only when a child of that name is found, and otherwise takes a
                                // default: an empty string for text, the ID text for Number, true
                                // for IsCustomer and false for IsSupplier. Example: a Contractor
                                // with ID 7 and no Number child gets Number "7". An empty
                                // CategoryID reads as null instead of reaching int.Parse.
                                Id = int.Parse(c.Element("ID").Value),
                                Name = c.Element("FullName").Value,
                                TaxNumber = c.Descendants("Nip").Any() ? c.Element("Nip").Value : string.Empty,
                                Number = c.Descendants("Number").Any() ? c.Element("Number").Value : c.Element("ID").Value,
                                City = c.Descendants("City").Any() ? c.Element("City").Value : string.Empty,
                                Address = c.Descendants("Street").Any() ? c.Element("Street").Value : string.Empty,
                                PostCode = c.Descendants("ZipCode").Any() ? c.Element("ZipCode").Value : string.Empty,
                                Phone = c.Descendants("Phone").Any() ? c.Element("Phone").Value : string.Empty,
                                Mobile = c.Descendants("Mobile").Any() ? c.Element("Mobile").Value : string.Empty,
                                Country = c.Descendants("Country").Any() ? c.Element("Country").Value : string.Empty,
                                WWW = c.Descendants("WWW").Any() ? c.Element("WWW").Value : string.Empty,
                                Email = c.Descendants("Email").Any() ? c.Element("Email").Value : string.Empty,
                                Person = c.Descendants("Person").Any() ? c.Element("Person").Value : string.Empty,
                                State = c.Descendants("State").Any() ? c.Element("State").Value : string.Empty,
                                DeliveryName = c.Descendants("DeliveryName").Any() ? c.Element("DeliveryName").Value : string.Empty,
                                DeliveryAddress = c.Descendants("DeliveryAddress").Any() ? c.Element("DeliveryAddress").Value : string.Empty,
                                IsCustomer = c.Descendants("IsCustomer").Any() ? bool.Parse(c.Element("IsCustomer").Value) : true,
                                IsSupplier = c.Descendants("IsSupplier").Any() ? bool.Parse(c.Element("IsSupplier").Value) : false,
                                CategoryId = c.Descendants("CategoryID").Any() && !string.IsNullOrEmpty(c.Element("CategoryID").Value) ? (int?)int.Parse(c.Element("CategoryID").Value) : null
                            };
                // OrderBy is also deferred; it sorts by Name with the default string comparer each
                // time the result is enumerated.
                var customers = query.OrderBy(s => s.Name);
                return customers;

            }
        }

        public void Add(CustomerModel customer)
        {
            // GetLastId is written both to the caller's model and to the ID child. A null
            // CategoryId gives an empty CategoryID element, which Collection maps back to null.
            // Booleans are written as lowercase true or false, and bool.Parse reads them back.
            DocumentXML.Root.Add(
                new XElement("Contractor",
                new XElement("ID", customer.Id = GetLastId),
                new XElement("FullName", customer.Name),
                new XElement("Nip", customer.TaxNumber),
                new XElement("Number", customer.Number),
                new XElement("City", customer.City),
                new XElement("Street", customer.Address),
                new XElement("ZipCode", customer.PostCode),
                new XElement("Country", customer.Country),
                new XElement("Phone", customer.Phone),
                new XElement("Mobile", customer.Mobile),
                new XElement("WWW", customer.WWW),
                new XElement("Email", customer.Email),
                new XElement("Person", customer.Person),
                new XElement("State", customer.State),
                new XElement("DeliveryName", customer.DeliveryName),
                new XElement("DeliveryAddress", customer.DeliveryAddress),
                new XElement("IsSupplier", customer.IsSupplier),
                new XElement("IsCustomer", customer.IsCustomer),
                new XElement("CategoryID", customer.CategoryId)
                ));
        }

        public void Update(CustomerModel customer)
        {
            var customers = from e in DocumentXML.Root.Elements("Contractor")
                            where e.Element("ID").Value == customer.Id.ToString()
                            select e;
            // If no Contractor has this ID the update does nothing; if several do, only the first
            // is changed. The ID child itself is never rewritten.
            if (customers.Any())
            {
                var item = customers.First();
                UpdateElement(item, "FullName", customer.Name);
                UpdateElement(item, "Nip", customer.TaxNumber);
                UpdateElement(item, "Number", customer.Number);
                UpdateElement(item, "City", customer.City);
                UpdateElement(item, "Street", customer.Address);
                UpdateElement(item, "ZipCode", customer.PostCode);
                UpdateElement(item, "Phone", customer.Phone);
                UpdateElement(item, "Mobile", customer.Mobile);
                UpdateElement(item, "Country", customer.Country);
                UpdateElement(item, "WWW", customer.WWW);
                UpdateElement(item, "Email", customer.Email);
                UpdateElement(item, "Person", customer.Person);
                UpdateElement(item, "State", customer.State);
                UpdateElement(item, "DeliveryName", customer.DeliveryName);
                UpdateElement(item, "DeliveryAddress", customer.DeliveryAddress);
                UpdateElement(item, "IsCustomer", customer.IsCustomer);
                UpdateElement(item, "IsSupplier", customer.IsSupplier);
                // A null CategoryId is written as string.Empty rather than null, so the child
                // stays with empty content instead of being removed, as SetElementValue does for a
                // null value. A missing CategoryID child is appended. Either way, Collection then
                // reads the category as null.
                if (item.Descendants("CategoryID").Any()) item.SetElementValue("CategoryID", customer.CategoryId.HasValue ? customer.CategoryId.ToString() : string.Empty); else item.Add(new XElement("CategoryID", customer.CategoryId.HasValue ? customer.CategoryId.ToString() : string.Empty));
            }
        }

        public void Delete(CustomerModel contractor)
        {
            // Single throws InvalidOperationException when no Contractor, or more than one,
            // matches the ID anywhere in the document.
            DocumentXML.Descendants("Contractor").Single(c => c.Element("ID").Value == contractor.Id.ToString()).Remove();
        }

        public void SaveChanges()
        {
            // Add, Update and Delete only change DocumentXML; this call passes those changes to
            // SaveDocument.
            SaveDocument();
        }

    }

}
