/*
 * Keeps purchase line items in an XML document held in memory and maps each PurchaseItem element
 * to and from a PurchaseDetailModel. The constructor loads the document, or creates and saves an
 * empty one, then seeds the ID counter from the last stored item. Add, Update and Delete change
 * only the in-memory document, and nothing is persisted until SaveChanges passes it to the base
 * class. Collection is a deferred query over that same document, so it reflects those edits
 * whenever it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Domain.Properties;
using DrabeNia.Shared;

namespace DrabeNia.Domain.Concrete
{
    public class XmlPurchaseDetailRepository : BaseXML, IPurchaseDetailRepository
    {
        /// <summary>
        /// Static, so every instance of this class shares it. Each constructor overwrites it from
        /// its own file, and Add increments it. When the file has no items the constructor leaves
        /// it unchanged, so it can keep a value set by an earlier instance.
        /// </summary>
        static int lastId = 0;
        /// <summary>
        /// Holds the query rather than its results, and is built once on first access.
        /// </summary>
        IEnumerable<PurchaseDetailModel> collection;
        XDocument purchaseItemXML;
        public XmlPurchaseDetailRepository(IPaths paths)
            : base(paths, Settings.Default.PurchaseItemFileName)
        {
            purchaseItemXML = paths.LoadXDocumentCompanyPath(Settings.Default.PurchaseItemFileName);
            // On a null result this branch builds an empty document with a PurchaseItems root and
            // writes it out at once, so later reads always find a root.
            if (purchaseItemXML == null)
            {
                purchaseItemXML = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("purchase items list"),
                    new XElement("PurchaseItems"));
                this.SaveChanges();
            }

            // Takes the ID of the last PurchaseItem in document order, not the largest ID. For
            // example, with IDs stored as 1, 2, 5 the counter starts at 5 and the next Add writes
            // 6.
            var lastUsedId = (from s in purchaseItemXML.Root.Elements("PurchaseItem")
                              select s.Element("ID").Value).LastOrDefault();

            if (lastUsedId != null) lastId = int.Parse(lastUsedId);
        }

        public IEnumerable<PurchaseDetailModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // A deferred LINQ query, so every enumeration walks the current document and
                    // builds fresh models. Edits to the returned models don't touch the XML. A
                    // required element that is absent or unparsable throws during enumeration, not
                    // here.
                    collection = from c in PurchaseItemXML.Root.Elements("PurchaseItem")
                                 select new PurchaseDetailModel
                                 {
                                     // Elements missing from older records get defaults: empty
                                     // text, 1 for the second and third tax rates, 0 for their amounts and Index. A
                                     // missing or empty Discount becomes null.
                                     Id = int.Parse(c.Element("ID").Value),
                                     PurchaseId = int.Parse(c.Element("PurchaseID").Value),
                                     ProductId = int.Parse(c.Element("ProductID").Value),
                                     UnitPrice = decimal.Parse(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                                     ProductName = c.Descendants("ProductName").Any() ? c.Element("ProductName").Value : String.Empty,
                                     Description = c.Descendants("Description").Any() ? c.Element("Description").Value : String.Empty,
                                     Units = c.Element("Units").Value,
                                     Quantity = decimal.Parse(c.Element("Quantity").Value, CultureInfo.InvariantCulture),
                                     TaxRateId = int.Parse(c.Element("TaxRateID").Value),
                                     TaxRate2Id = c.Descendants("TaxRate2ID").Any() ? int.Parse(c.Element("TaxRate2ID").Value) : 1,
                                     TaxRate3Id = c.Descendants("TaxRate3ID").Any() ? int.Parse(c.Element("TaxRate3ID").Value) : 1,
                                     SubTotal = decimal.Parse(c.Element("NetAmount").Value, CultureInfo.InvariantCulture),
                                     Total = decimal.Parse(c.Element("GrossAmount").Value, CultureInfo.InvariantCulture),
                                     TaxAmount = decimal.Parse(c.Element("TaxAmount").Value, CultureInfo.InvariantCulture),
                                     Tax2Amount = c.Descendants("Tax2Amount").Any() ? decimal.Parse(c.Element("Tax2Amount").Value, CultureInfo.InvariantCulture) : 0,
                                     Tax3Amount = c.Descendants("Tax3Amount").Any() ? decimal.Parse(c.Element("Tax3Amount").Value, CultureInfo.InvariantCulture) : 0,
                                     Discount = (c.Descendants("Discount").Any() && !String.IsNullOrEmpty(c.Element("Discount").Value)) ? decimal.Parse(c.Element("Discount").Value, CultureInfo.InvariantCulture) : (decimal?)null,
                                     Index = c.Descendants("Index").Any() ? int.Parse(c.Element("Index").Value) : 0
                                 };
                }
                return collection;
            }
        }

        public XDocument PurchaseItemXML
        {
            get
            {
                return this.purchaseItemXML;
            }
        }

        /// <summary>
        /// Appends a new PurchaseItem and writes the new ID back into the passed model: with lastId
        /// at 7, both the element and item.Id get 8. Element names must match those Collection
        /// reads, so UnitPrice goes to Amount, SubTotal to NetAmount and Total to GrossAmount. A
        /// null Discount yields an empty element, which Collection reads back as null.
        /// </summary>
        public void Add(PurchaseDetailModel item)
        {
            PurchaseItemXML.Root.Add(
                    new XElement("PurchaseItem",
                        new XElement("ID", item.Id = ++lastId),
                        new XElement("PurchaseID", item.PurchaseId),
                        new XElement("ProductID", item.ProductId),
                        new XElement("Amount", item.UnitPrice),
                        new XElement("ProductName", item.ProductName),
                        new XElement("Description", item.Description),
                        new XElement("Units", item.Units),
                        new XElement("Quantity", item.Quantity),
                        new XElement("TaxRateID", item.TaxRateId),
                        new XElement("TaxRate2ID", item.TaxRate2Id),
                        new XElement("TaxRate3ID", item.TaxRate3Id),
                        new XElement("Discount", item.Discount),
                        new XElement("NetAmount", item.SubTotal),
                        new XElement("GrossAmount", item.Total),
                        new XElement("TaxAmount", item.TaxAmount),
                        new XElement("Tax2Amount", item.Tax2Amount),
                        new XElement("Tax3Amount", item.Tax3Amount),
                        new XElement("Index", item.Index)));
        }

        /// <summary>
        /// Searches the whole document by ID text. Single throws InvalidOperationException when no
        /// item, or more than one item, has that ID.
        /// </summary>
        public void Delete(PurchaseDetailModel item)
        {
            purchaseItemXML.Descendants("PurchaseItem").Single(a => a.Element("ID").Value == item.Id.ToString()).Remove();
        }

        /// <summary>
        /// Overwrites every stored field except ID for the item whose ID matches, and Single throws
        /// if none or several match. Changes stay in memory until SaveChanges.
        /// </summary>
        public void Update(PurchaseDetailModel item)
        {
            var payme = from c in PurchaseItemXML.Root.Elements("PurchaseItem")
                        where c.Element("ID").Value == item.Id.ToString()
                        select c;

            var person = payme.Single();
            person.SetElementValue("PurchaseID", item.PurchaseId);
            person.SetElementValue("ProductID", item.ProductId);
            person.SetElementValue("Amount", item.UnitPrice);
            person.SetElementValue("ProductName", item.ProductName);
            UpdateElement(person, "Description", item.Description);
            UpdateElement(person, "Units", item.Units);
            person.SetElementValue("Quantity", item.Quantity);
            // SetElementValue removes the element when the value is null and creates it when it is
            // absent, so a null Discount is read back as null.
            person.SetElementValue("Discount", item.Discount);
            person.SetElementValue("TaxRateID", item.TaxRateId);
            UpdateElement(person, "TaxRate2ID", item.TaxRate2Id);
            UpdateElement(person, "TaxRate3ID", item.TaxRate3Id);
            person.SetElementValue("TaxAmount", item.TaxAmount);
            UpdateElement(person, "Tax2Amount", item.Tax2Amount);
            UpdateElement(person, "Tax3Amount", item.Tax3Amount);
            person.SetElementValue("NetAmount", item.SubTotal);
            person.SetElementValue("GrossAmount", item.Total);
            UpdateElement(person, "Index", item.Index);
        }

        public void SaveChanges()
        {
            // Persists the in-memory document through the base class. Call it after Add, Update or
            // Delete to keep their changes.
            SaveDocument(purchaseItemXML);
        }
    }
}
