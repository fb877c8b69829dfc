/*
 * Keeps the supplier list in an XML file in the company folder and edits it in memory. The static
 * constructor builds the file path, writes an empty Suppliers document if no file exists, loads it
 * into a document shared by every instance, and seeds the ID counter. Add, Update and Remove
 * change only the loaded tree. The file is written only when their save flag is true or
 * SaveChanges is called. Collection reads Supplier objects from that same tree.
 */
using FakturaMVVM.Interfaces;
using FakturaMVVM.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class SuppliersXML
    {
        /// <summary>
        /// Shared by all instances and seeded from the ID of the last Supplier element in file
        /// order, not the largest one. It stays 0 for an empty file, so the first Add gives ID 1.
        /// </summary>
        private static int lastId;
        private static string path;
        private IEnumerable<Supplier> collection;
        public IEnumerable<Supplier> Collection
        {
            get
            {
                if (collection == null)
                {
                    // The query is deferred, so each enumeration rereads the current elements and
                    // builds new Supplier objects. Later Add or Remove calls therefore show up,
                    // and edits to returned objects are not written back. Price is parsed with the
                    // invariant culture, matching how it is written.
                    collection = from s in SupplierXML.Root.Elements("Supplier")
                                 select new Supplier
                                 {
                                     ID = int.Parse(s.Element("ID").Value),
                                     CustomerId = int.Parse(s.Element("CustomerId").Value),
                                     ProductId = int.Parse(s.Element("ProductId").Value),
                                     Price = decimal.Parse(s.Element("Price").Value, System.Globalization.CultureInfo.InvariantCulture)
                                 };
                }

                return collection;
            }
        }

        private static XDocument supplierXml;
        public XDocument SupplierXML
        {
            get
            {
                return supplierXml;
            }
        } 

        static SuppliersXML()
        {
            path = System.IO.Path.Combine(Configuration.CompanyPath, Settings.Default.SuppliersFileName);

            // A missing file is created with an empty root first, so the Load below always has a
            // file to read.
            if (!File.Exists(path))
            {
                supplierXml = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("suppliers list"),
                    new XElement("Suppliers"));

                supplierXml.Save(path);
            }

            supplierXml = XDocument.Load(path);

            // LastOrDefault yields null when there are no Supplier elements, which leaves lastId
            // at 0.
            var lastSupplier = supplierXml.Root.Elements("Supplier").Select(s => s.Element("ID").Value).LastOrDefault();
            if(lastSupplier != null)
                lastId = int.Parse(lastSupplier);
        }

        public void Add(Supplier supplier, bool save = false)
        {
            this.SupplierXML.Root.Add(
                    new XElement("Supplier",
                        new XElement("ID", supplier.ID = ++lastId),
                        new XElement("CustomerId", supplier.CustomerId),
                        new XElement("ProductId", supplier.ProductId),
                        new XElement("Price", supplier.Price)
                        ));

            if (save)
                this.SaveChanges();
        }

        /// <summary>
        /// Load Supplier by ID.
        /// </summary>
        public IEnumerable<Supplier> Load(int Id)
        {
            // Returns an empty sequence when no supplier has this ID.
            return Collection.Where(s => s.ID == Id);
        }

        public void Update(Supplier supplier, bool save = false)
        {
            // IDs are matched as text against the number's ToString form.
            var result = from c in this.SupplierXML.Root.Elements("Supplier")
                         where c.Element("ID").Value == supplier.ID.ToString()
                         select c;

            // If no element matches, nothing changes, but the save below still runs when
            // requested.
            if (result.Any())
            {
                XElement editSupplier = result.First();

                editSupplier.SetElementValue("CustomerId", supplier.CustomerId);
                editSupplier.SetElementValue("ProductId", supplier.ProductId);
                editSupplier.SetElementValue("Price", supplier.Price);
            }

            if (save)
                this.SaveChanges();
        }

        public void Remove(Supplier supplier, bool saveChanges = false)
        {
            // Single throws if no Supplier element, or more than one, has this ID.
            this.SupplierXML.Descendants("Supplier").Single(c => c.Element("ID").Value == supplier.ID.ToString()).Remove();

            if (saveChanges)
                this.SaveChanges();
        }

        public void SaveChanges()
        {
            this.SupplierXML.Save(path);
        }
    }
}
