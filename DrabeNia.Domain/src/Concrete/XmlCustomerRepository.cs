/*
 * Keeps contractor records in an XML document that is loaded at construction and written back only
 * by SaveChanges. IDs come from an instance counter: the constructor seeds it from the last
 * Contractor element's ID, and Add increments it before each use. Each instance therefore
 * continues from the document it loaded. Collection maps elements to CustomerModel and fills in
 * defaults for absent optional children. Update rewrites the fields of the first element with the
 * matching ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Shared;

namespace DrabeNia.Domain.Concrete
{
    /// <summary>
    /// Keeps the contractor list in one XML file and hands out record numbers from its own counter.
    /// </summary>
    public class XmlCustomerRepository : BaseXML, ICustomerRepository
    {
        /// <summary>
        /// Id counter of this instance, set from its document by the constructor.
        /// </summary>
        int lastId = 0;
        /// <summary>
        /// Deferred query cached on first read. It is not materialized, so each enumeration
        /// re-reads the current Contractor elements and reflects unsaved Add, Update and Delete
        /// calls.
        /// </summary>
        IEnumerable<CustomerModel> collection;
        XDocument customersXml;

        public XmlCustomerRepository(IPaths paths)
            : base(paths, DrabeNia.Domain.Properties.Settings.Default.CustomersFileName)
        {
            if (!FileExists())
            {
                // Built into the field first because SaveChanges writes the field. It is then
                // reloaded from disk like an existing file.
                customersXml = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("contractors list"), new XElement("Contractors"));
                SaveChanges();
            }
            customersXml = LoadDocument();
            // Seeds the counter from the last Contractor element in document order, not the
            // largest ID. With no contractors the counter stays 0, so the first Add issues 1.
            string test = CustomersXml.Root.Elements("Contractor").Select(s => s.Element("ID").Value).LastOrDefault();
            if (test != null)
                lastId = Int32.Parse(test);
        }

        public IEnumerable<CustomerModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // Only ID and FullName are required. A missing Number falls back to the ID
                    // text, IsCustomer to true, IsSupplier to false, and other text fields to an
                    // empty string. CategoryID gives null both when the element is absent and when
                    // it is empty, which is how Add stores a null CategoryId. Parse errors surface
                    // only on enumeration.
                    collection = CustomersXml.Root.Elements("Contractor").Select(c => new CustomerModel
                    {
                        Id = Int32.Parse(c.Element("ID").Value),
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
                        IsCustomer = c.Descendants("IsCustomer").Any() ? Boolean.Parse(c.Element("IsCustomer").Value) : true,
                        IsSupplier = c.Descendants("IsSupplier").Any() ? Boolean.Parse(c.Element("IsSupplier").Value) : false,
                        CategoryId = c.Descendants("CategoryID").Any() && !String.IsNullOrEmpty(c.Element("CategoryID").Value) ? (int?)Int32.Parse(c.Element("CategoryID").Value) : null
                    });
                }
                // Sorted by Name on every read, independent of file order.
                return collection.OrderBy(s => s.Name);
            }
        }

        /// <summary>
        /// Gets the customers XML document.
        /// </summary>
        /// <value>The customers XML.</value>
        public XDocument CustomersXml
        {
            get { return customersXml; }
        }

        /// <summary>
        /// Adds the specified customer.
        /// </summary>
        /// <param name="customer">The customer.</param>
        public void Add(CustomerModel customer)
        {
            // ++lastId advances the counter before writing, and the assignment also puts the
            // number onto the passed model. Example: the counter is 12 after load, so Add writes
            // ID 13 and sets customer.Id to 13, and the next Add gives 14 even before SaveChanges.
            // A null CategoryId becomes an empty CategoryID element.
            CustomersXml.Root.Add(
                new XElement("Contractor",
                    new XElement("ID", customer.Id = ++lastId),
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
                    new XElement("CategoryID", customer.CategoryId)));
        }

        /// <summary>
        /// Gets last id
        /// </summary>
        public int GetLastID
        {
            // Returns the last loaded or issued ID, not the next one. It is 0 when the file had no
            // contractors and nothing has been added.
            get { return lastId; }
        }

        /// <summary>
        /// Updates the specified customer.
        /// </summary>
        /// <param name="customer">The customer.</param>
        public void Update(CustomerModel customer)
        {
            // IDs are compared as text against Id.ToString().
            IEnumerable<XElement> elements =
                from e in CustomersXml.Root.Elements("Contractor")
                where e.Element("ID").Value == customer.Id.ToString()
                select e;

            // An unknown Id leaves the document unchanged. Only the first match is edited, and ID
            // itself is never rewritten.
            if (elements.Any())
            {
                XElement element = elements.First();

                UpdateElement(element, "FullName", customer.Name);
                UpdateElement(element, "Nip", customer.TaxNumber);
                UpdateElement(element, "Number", customer.Number);
                UpdateElement(element, "City", customer.City);
                UpdateElement(element, "Street", customer.Address);
                UpdateElement(element, "ZipCode", customer.PostCode);
                UpdateElement(element, "Phone", customer.Phone);
                UpdateElement(element, "Mobile", customer.Mobile);
                UpdateElement(element, "Country", customer.Country);
                UpdateElement(element, "WWW", customer.WWW);
                UpdateElement(element, "Email", customer.Email);
                UpdateElement(element, "Person", customer.Person);
                UpdateElement(element, "State", customer.State);
                UpdateElement(element, "DeliveryName", customer.DeliveryName);
                UpdateElement(element, "DeliveryAddress", customer.DeliveryAddress);
                UpdateElement(element, "IsCustomer", customer.IsCustomer);
                UpdateElement(element, "IsSupplier", customer.IsSupplier);

                // A null category is stored as empty text, not passed as null, so the element
                // stays and Collection reads it back as null. Records that lack the element get
                // one appended.
                if (element.Descendants("CategoryID").Any())
                    element.SetElementValue("CategoryID", customer.CategoryId.HasValue ? customer.CategoryId.ToString() : string.Empty);
                else
                    element.Add(new XElement("CategoryID", customer.CategoryId.HasValue ? customer.CategoryId.ToString() : string.Empty));
            }
        }

        /// <summary>
        /// Deletes the specified contractor.
        /// </summary>
        /// <param name="contractor">The contractor.</param>
        public void Delete(CustomerModel contractor)
        {
            // Single throws on zero or several matches. The counter is not lowered, so this
            // instance does not reuse a deleted number.
            CustomersXml.Descendants("Contractor").Single(c => c.Element("ID").Value == contractor.Id.ToString()).Remove();
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        public void SaveChanges()
        {
            // Writes the in-memory document, including all unsaved edits and the counter-based IDs
            // assigned by Add.
            SaveDocument(customersXml);
        }
    }
}
