using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Domain.Properties;
using DrabeNia.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DrabeNia.Domain.Concrete
{
    /// <summary>
    /// Supplier XMLRepository for the Suppliers.xml file.
    /// </summary>
    public class XmlSupplierRepository : BaseXML, ISupplierRepository
    {
        /// <summary>
        /// Id counter of this instance, set from the file by the constructor.
        /// </summary>
        private int lastId;
        private IEnumerable<SupplierModel> collection;
        /// <summary>
        /// The document this instance reads and changes.
        /// </summary>
        private XDocument supplierXml;

        public XmlSupplierRepository(IPaths paths)
            : base(paths, Settings.Default.SuppliersFileName)
        {
            // A missing file is first written as an empty Suppliers root, so the LoadDocument call
            // below always has a file to read.
            if (!FileExists())
            {
                supplierXml = new XDocument(
                                new XDeclaration("1.0", "utf-8", "yes"),
                                new XComment("suppliers list"),
                                new XElement("Suppliers")
                              );
                SaveChanges();
            }

            // The document is always reloaded from disk, even right after creating it.
            supplierXml = LoadDocument();

            // Takes the ID of the last Supplier in document order, not the largest ID. Ids stay
            // increasing only while new entries are appended at the end.
            var lastProduct = supplierXml.Root
                             .Elements("Supplier")
                             .Select(s => s.Element("ID").Value)
                             .LastOrDefault();

            // When there are no suppliers, lastId keeps its initial value of 0, so the first Add
            // assigns 1.
            if (lastProduct != null)
                lastId = Int32.Parse(lastProduct);
        }

        /// <summary>
        /// Gets the Collection in suppliers document. This method uses a defferred execution.
        /// </summary>
        public IEnumerable<SupplierModel> Collection
        {
            get
            {
                // The query is built once and never cached as a list. Each enumeration re-reads
                // the current document, so later Add, Update and Delete calls show up without
                // rebuilding it.
                if (this.collection == null)
                {
                    // Every Supplier needs ID, CustomerId, ProductId and Price elements. A missing
                    // one throws during enumeration, not here.
                    this.collection = SupplierXML.Root.Elements("Supplier")
                                       .Select(s => new SupplierModel
                                       {
                                           Id = Int32.Parse(s.Element("ID").Value),
                                           CustomerId = Int32.Parse(s.Element("CustomerId").Value),
                                           ProductId = Int32.Parse(s.Element("ProductId").Value),
                                           Cost = Decimal.Parse(s.Element("Price").Value, CultureInfo.InvariantCulture)
                                       });
                }
                return this.collection;
            }
        }

        public XDocument SupplierXML
        {
            get { return supplierXml; }
        }

        #region Manage Suppliers

        /// <summary>
        /// Adds a Specified Supplier to suppliers Document and assing an id based on last supplier id.
        /// </summary>
        /// <param name="supplier">The supplier to be added.</param>
        public void Add(SupplierModel supplier)
        {
            // Pre-increments the shared counter and writes it back into the model, so the caller
            // sees the new id. For example, if the last id was 7, this supplier gets 8. Nothing is
            // written to disk until SaveChanges.
            this.SupplierXML.Root.Add(
                new XElement("Supplier",
                    new XElement("ID", supplier.Id = ++lastId),
                    new XElement("CustomerId", supplier.CustomerId),
                    new XElement("ProductId", supplier.ProductId),
                    new XElement("Price", supplier.Cost)));
        }

        /// <summary>
        /// Updates an existing Supplier based on the customer, product and the id.
        /// </summary>
        /// <param name="supplier">The supplier to be updated</param>
        public void Update(SupplierModel supplier)
        {
            // Ids are compared as text, so an element ID like "07" would not match the id 7.
            var suppliers = from c in SupplierXML.Root.Elements("Supplier")
                            where c.Element("ID").Value == supplier.Id.ToString()
                            select c;

            // An unknown id is silently ignored.
            if (suppliers.Any())
            {
                var c = suppliers.First();
                c.SetElementValue("CustomerId", supplier.CustomerId);
                c.SetElementValue("ProductId", supplier.ProductId);
                c.SetElementValue("Price", supplier.Cost);
            }
        }

        /// <summary>
        /// Removes the specified supplier based on its id.
        /// </summary>
        /// <param name="supplier">The supplier to be deleted</param>
        public void Delete(SupplierModel supplier)
        {
            // Single throws if no supplier, or more than one supplier, has this id.
            this.SupplierXML.Descendants("Supplier")
                .Single(c => c.Element("ID").Value == supplier.Id.ToString())
                .Remove();
        }

        /// <summary>
        /// Removes all suppliers based on Product Id.
        /// </summary>
        /// <param name="productId">Id of the product suppliers to be removed</param>
        /// <param name="saveChanges">Optional: Save the document immediately to suppliers File.</param>
        public void RemoveByProductId(int productId, bool saveChanges = false)
        {
            // Removes every match at once. Having no match is not an error.
            SupplierXML.Descendants("Supplier")
            .Where(c => c.Element("ProductId").Value == productId.ToString())
            .Remove();

            if (saveChanges)
                SaveChanges();
        }

        /// <summary>
        /// Removes all suppliers based on Customer Id.
        /// </summary>
        /// <param name="customerId">Id of the customer suppliers to be removed</param>
        /// <param name="saveChanges">Optional: Save the document immediately to suppliers File.</param>
        public void RemoveByCustomerId(int customerId, bool saveChanges = false)
        {
            SupplierXML.Descendants("Supplier")
            .Where(c => c.Element("CustomerId").Value == customerId.ToString())
            .Remove();

            if (saveChanges)
                SaveChanges();
        }

        /// <summary>
        /// Saves the changes to supplier xml external file
        /// </summary>
        public void SaveChanges()
        {
            SaveDocument(supplierXml);
        }

        #endregion Manage Suppliers
    }
}
