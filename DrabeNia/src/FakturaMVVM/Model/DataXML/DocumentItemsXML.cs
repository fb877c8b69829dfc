/*
 * Keeps invoice line items in one XML file under the company folder and maps its DocumentItem
 * elements to DocumentItem objects. The static constructor creates the file with an empty root if
 * needed, loads it once into a shared XDocument, and takes its ID counter from the last element.
 * Add, Update and Remove change only that in-memory tree, and nothing reaches disk until
 * SaveChanges runs or Remove is called with saveChanges set. Collection reads from the same tree,
 * so edits show up in later enumerations.
 */
using FakturaMVVM.Interfaces;
using FakturaMVVM.Properties;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class DocumentItemsXML : BaseXML
    {
        /// <summary>
        /// Taken from the ID of the last DocumentItem element in file order, not the largest ID.
        /// Add pre-increments it, so if the last ID is 7 the next item gets 8. It stays 0 for an
        /// empty file.
        /// </summary>
        private static int lastId;
        private static string path;
        private IEnumerable<DocumentItem> collection;
        /// <summary>
        /// Static, so every instance of this class reads and edits the same loaded tree.
        /// </summary>
        private static XDocument documentItemXML;

        public IEnumerable<DocumentItem> Collection
        {
            get
            {
                if (collection == null)
                {
                    decimal? valueNull = null;

                    // Only the query is cached, not its results. Select is deferred, so each
                    // enumeration walks the current XML again and builds new DocumentItem objects,
                    // which lets later Add or Update calls show up. The element names differ from
                    // the properties: Amount holds UnitPrice, NetAmount holds SubTotal and
                    // GrossAmount holds Total. Numbers are parsed with InvariantCulture to match
                    // the invariant text XElement writes. Discount becomes null when its element
                    // is missing or empty, and ProductName and Description fall back to an empty
                    // string.
                    collection = DocumentItemXML.Root.Elements("DocumentItem")
                    .Select(c => new DocumentItem
                    {
                        ID = int.Parse(c.Element("ID").Value),
                        DocumentID = int.Parse(c.Element("DocumentID").Value),
                        ProductID = int.Parse(c.Element("ProductID").Value),
                        UnitPrice = decimal.Parse(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                        ProductName = c.Descendants("ProductName").Any() ? c.Element("ProductName").Value : string.Empty,
                        Description = c.Descendants("Description").Any() ? c.Element("Description").Value : string.Empty,
                        Units = c.Element("Units").Value,
                        Quantity = decimal.Parse(c.Element("Quantity").Value, CultureInfo.InvariantCulture),
                        TaxRateID = int.Parse(c.Element("TaxRateID").Value),
                        SubTotal = decimal.Parse(c.Element("NetAmount").Value, CultureInfo.InvariantCulture),
                        Total = decimal.Parse(c.Element("GrossAmount").Value, CultureInfo.InvariantCulture),
                        TaxAmount = decimal.Parse(c.Element("TaxAmount").Value, CultureInfo.InvariantCulture),
                        Discount = c.Descendants("Discount").Any() ? string.IsNullOrEmpty(c.Element("Discount").Value) == false ?
                    decimal.Parse(c.Element("Discount").Value, CultureInfo.InvariantCulture) : valueNull : valueNull
                    });
                }

                return collection;
            }
        }

        public XDocument DocumentItemXML
        {
            get { return documentItemXML; }
        }

        /// <summary>
        /// Runs once, before the class is first used. A missing file is first written with only a
        /// declaration, a comment and an empty DocumentItems root, and in either case the file is
        /// then read back from disk.
        /// </summary>
        static DocumentItemsXML()
        {
            path = Path.Combine(Configuration.CompanyPath, Settings.Default.DocumentItemsFileName);

            if (File.Exists(path) == false)
            {
                documentItemXML = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("items list"),
                    new XElement("DocumentItems"));

                documentItemXML.Save(path);
            }

            documentItemXML = XDocument.Load(path);

            string lastTreeC = documentItemXML.Root.Elements("DocumentItem").Select(s => s.Element("ID").Value).LastOrDefault();

            if (lastTreeC != null)
            {
                lastId = int.Parse(lastTreeC);
            }
        }

        /// <summary>
        /// The new ID is assigned back onto item inside the element constructor, so the caller sees
        /// it right away. A null Discount becomes an empty element, which Collection reads back as
        /// null. The element is only appended in memory.
        /// </summary>
        public void Add(IDocumentItem item)
        {
            DocumentItemXML.Root.Add(new XElement("DocumentItem",
                new XElement("ID", item.ID = ++lastId),
                new XElement("DocumentID", item.DocumentID),
                new XElement("ProductID", item.ProductID),
                new XElement("Amount", item.UnitPrice),
                new XElement("ProductName", item.ProductName),
                new XElement("Description", item.Description),
                new XElement("Units", item.Units),
                new XElement("Quantity", item.Quantity),
                new XElement("TaxRateID", item.TaxRateID),
                new XElement("Discount", item.Discount),
                new XElement("NetAmount", item.SubTotal),
                new XElement("GrossAmount", item.Total),
                new XElement("TaxAmount", item.TaxAmount)));
        }

        /// <summary>
        /// Filters the live Collection query, so the result is evaluated again each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<DocumentItem> Load(int documentID)
        {
            return Collection.Where(s => s.DocumentID == documentID);
        }

        /// <summary>
        /// Single throws when no element, or more than one, carries the item's ID, so removing the
        /// same item twice fails.
        /// </summary>
        public void Remove(IDocumentItem item, bool saveChanges = false)
        {
            DocumentItemXML.Descendants("DocumentItem")
               .Single(c => c.Element("ID").Value == item.ID.ToString()).Remove();

            // Only relevant if it is to be removed while keeping changes
            if (saveChanges)
                SaveChanges();
        }

        /// <summary>
        /// Uses the same lookup as Remove, so exactly one element with the ID must exist.
        /// SetElementValue deletes a child when given null, so a null Discount removes that
        /// element, and Collection then reads it as null.
        /// </summary>
        public void Update(IDocumentItem item)
        {
            XElement documentItem = DocumentItemXML.Root.Elements("DocumentItem")
               .Single(c => c.Element("ID").Value == item.ID.ToString());

            documentItem.SetElementValue("DocumentID", item.DocumentID);
            documentItem.SetElementValue("ProductID", item.ProductID);
            documentItem.SetElementValue("Amount", item.UnitPrice);

            if (documentItem.Descendants("ProductName").Any())
                documentItem.SetElementValue("ProductName", item.ProductName);
            else
                documentItem.Add(new XElement("ProductName", item.ProductName));

            if (documentItem.Descendants("Description").Any())
                documentItem.SetElementValue("Description", item.Description);
            else
                documentItem.Add(new XElement("Description", item.Description));

            documentItem.SetElementValue("Units", item.Units);
            documentItem.SetElementValue("Quantity", item.Quantity);
            documentItem.SetElementValue("TaxRateID", item.TaxRateID);

            if (documentItem.Descendants("Discount").Any())
                documentItem.SetElementValue("Discount", item.Discount);
            else
                documentItem.Add(new XElement("Discount", item.Discount));

            documentItem.SetElementValue("NetAmount", item.SubTotal);
            documentItem.SetElementValue("GrossAmount", item.Total);
            documentItem.SetElementValue("TaxAmount", item.TaxAmount);
        }

        /// <summary>
        /// Writes the whole shared tree over the file. Add and Update rely on this call to persist
        /// their changes.
        /// </summary>
        public void SaveChanges()
        {
            DocumentItemXML.Save(path);
        }
    }
}
