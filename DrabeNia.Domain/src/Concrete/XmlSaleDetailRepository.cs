/*
 * Stores sale line items as SaleItem elements under the root of one XML document and maps them to
 * and from SaleDetailModel. The constructor makes sure the file exists, either by renaming an
 * older DocumentItems.xml or by creating an empty SaleItems document. It then loads the file,
 * renames legacy DocumentItem elements and seeds the static ID counter from the last stored item.
 * Add, Update and Delete edit only the in-memory XDocument, which Collection reads lazily, and
 * nothing reaches disk until SaveChanges runs.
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
    public class XmlSaleDetailRepository : BaseXML, ISaleDetailRepository
    {
        /// <summary>
        /// Shared by every instance of the class. Each constructor call resets it from the last
        /// SaleItem in the file, but leaves it as it was when the file has no items.
        /// </summary>
        static int lastId;
        IEnumerable<SaleDetailModel> collection;
        XDocument documentItemXML;

        public XmlSaleDetailRepository(IPaths paths) : base(paths, Settings.Default.DocumentItemsFileName)
        {
            // This first load is replaced in the branch that creates a new file, and on every path
            // it is replaced again by LoadDocument below.
            documentItemXML = paths.LoadXDocumentCompanyPath(Settings.Default.DocumentItemsFileName);

            if (!FileExists())
            {
                if (paths.FileExistInCompanyPath("DocumentItems.xml"))
                {
                    paths.RenameFile("DocumentItems.xml", documentName);
                }
                else
                {
                    documentItemXML = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"),
                        new XComment("items list"),
                        new XElement("SaleItems"));
                    // Written to disk at once so that LoadDocument below reads this empty
                    // SaleItems root.
                    SaveChanges();
                }
            }

            documentItemXML = LoadDocument();

            // The renames happen in memory only and reach the file the next time SaveChanges runs.
            ChangeDocumentName();

            // Uses the ID of the last SaleItem in document order. Add appends with increasing IDs,
            // so that is the newest item: a last ID of 12 makes the next Add issue 13.
            var lastIdInCollection = documentItemXML.Root.Elements("SaleItem")
                                                         .Select(s => s.Element("ID").Value)
                                                         .LastOrDefault();
            // An empty document leaves lastId untouched, and a non-numeric ID throws
            // FormatException.
            if (lastIdInCollection != null)
                lastId = int.Parse(lastIdInCollection);
        }

        public IEnumerable<SaleDetailModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // The query is cached but deferred, so each enumeration reads the live XML and
                    // sees later Add, Update and Delete calls. ID, DocumentID, ProductID, Amount,
                    // Quantity, TaxRateID, NetAmount, GrossAmount and TaxAmount are required, and
                    // a missing one throws during enumeration. Optional second and third tax rates
                    // default to 1 and amounts to 0. Discount and Cost become null when the element is
                    // absent or empty.
                    collection = DocumentItemXML.Root.Elements("SaleItem")
                        .Select(c => new SaleDetailModel
                        {
                            Id = int.Parse(c.Element("ID").Value),
                            SaleId = int.Parse(c.Element("DocumentID").Value),
                            ProductId = int.Parse(c.Element("ProductID").Value),
                            UnitPrice = decimal.Parse(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                            ProductName = c.Descendants("ProductName").Any() ? c.Element("ProductName").Value : string.Empty,
                            Description = c.Descendants("Description").Any() ? c.Element("Description").Value : string.Empty,
                            Units = c.Descendants("Units").Any() ? c.Element("Units").Value : string.Empty,
                            Quantity = decimal.Parse(c.Element("Quantity").Value, CultureInfo.InvariantCulture),
                            TaxRateId = int.Parse(c.Element("TaxRateID").Value),
                            TaxRate2Id = c.Descendants("TaxRate2ID").Any() ? int.Parse(c.Element("TaxRate2ID").Value) : 1,
                            TaxRate3Id = c.Descendants("TaxRate3ID").Any() ? int.Parse(c.Element("TaxRate3ID").Value) : 1,
                            Discount = c.Descendants("Discount").Any() && !string.IsNullOrEmpty(c.Element("Discount").Value) ? decimal.Parse(c.Element("Discount").Value, CultureInfo.InvariantCulture) : (decimal?)null,
                            SubTotal = decimal.Parse(c.Element("NetAmount").Value, CultureInfo.InvariantCulture),
                            Total = decimal.Parse(c.Element("GrossAmount").Value, CultureInfo.InvariantCulture),
                            TaxAmount = decimal.Parse(c.Element("TaxAmount").Value, CultureInfo.InvariantCulture),
                            Tax2Amount = c.Descendants("Tax2Amount").Any() ? decimal.Parse(c.Element("Tax2Amount").Value, CultureInfo.InvariantCulture) : decimal.Zero,
                            Tax3Amount = c.Descendants("Tax3Amount").Any() ? decimal.Parse(c.Element("Tax3Amount").Value, CultureInfo.InvariantCulture) : decimal.Zero,
                            Cost = c.Descendants("Cost").Any() && !string.IsNullOrEmpty(c.Element("Cost").Value) ? decimal.Parse(c.Element("Cost").Value, CultureInfo.InvariantCulture) : (decimal?)null,
                            Index = c.Descendants("Index").Any() ? int.Parse(c.Element("Index").Value) : 0
                        });
                }
                return collection;
            }
        }

        public XDocument DocumentItemXML
        {
            // Exposes the live document, so a caller's edits through it share the same state as
            // Add, Update and Delete and also wait for SaveChanges.
            get { return documentItemXML; }
        }

        public void Add(SaleDetailModel item)
        {
            // The new ID is assigned here and written back to item.Id, so the caller sees the key.
            // A null Discount or Cost yields an empty element, which Collection reads back as
            // null. Decimals are written in XML invariant format, matching the InvariantCulture
            // parsing in Collection. The change stays in memory until SaveChanges.
            DocumentItemXML.Root.Add(new XElement("SaleItem",
                new XElement("ID", item.Id = ++lastId),
                new XElement("DocumentID", item.SaleId),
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
                new XElement("Cost", item.Cost),
                new XElement("Index", item.Index)));
        }

        public void Delete(SaleDetailModel item)
        {
            // Matches on the ID text, so Id 7 matches "7". Single throws InvalidOperationException
            // when no element, or more than one, has that ID.
            documentItemXML.Descendants("SaleItem").Single(c => c.Element("ID").Value == item.Id.ToString()).Remove();
        }

        public void Update(SaleDetailModel item)
        {
            // Searches only direct children of the root, and Single throws the same way as in
            // Delete. The ID element itself is never changed.
            var currentItem = DocumentItemXML.Root.Elements("SaleItem").Single(c => c.Element("ID").Value == item.Id.ToString());

            // SetElementValue creates a missing child and removes the child when it is given null.
            currentItem.SetElementValue("DocumentID", item.SaleId);
            currentItem.SetElementValue("ProductID", item.ProductId);
            currentItem.SetElementValue("Amount", item.UnitPrice);
            // ProductName and Description are added when absent. When present, their text is
            // replaced, and a null value removes the element.
            if (currentItem.Descendants("ProductName").Any())
                currentItem.SetElementValue("ProductName", item.ProductName);
            else
                currentItem.Add(new XElement("ProductName", item.ProductName));
            if (currentItem.Descendants("Description").Any())
                currentItem.SetElementValue("Description", item.Description);
            else
                currentItem.Add(new XElement("Description", item.Description));
            // A null Units removes the element, and Collection then yields an empty string for it.
            currentItem.SetElementValue("Units", item.Units);
            currentItem.SetElementValue("Quantity", item.Quantity);
            UpdateElement(currentItem, "Discount", item.Discount);
            currentItem.SetElementValue("TaxRateID", item.TaxRateId);
            UpdateElement(currentItem, "TaxRate2ID", item.TaxRate2Id);
            UpdateElement(currentItem, "TaxRate3ID", item.TaxRate3Id);
            currentItem.SetElementValue("TaxAmount", item.TaxAmount);
            UpdateElement(currentItem, "Tax2Amount", item.Tax2Amount);
            UpdateElement(currentItem, "Tax3Amount", item.Tax3Amount);
            currentItem.SetElementValue("NetAmount", item.SubTotal);
            currentItem.SetElementValue("GrossAmount", item.Total);
            UpdateElement(currentItem, "Index", item.Index);
            UpdateElement(currentItem, "Cost", item.Cost);
        }

        private void ChangeDocumentName()
        {
            // The check looks only at direct children of the root, but the renaming below covers
            // DocumentItem elements at any depth.
            if (DocumentItemXML.Root.Elements("DocumentItem").Any())
            {
                // Materialized with ToList so the loop works on a fixed snapshot while the element
                // names change.
                List<XElement> itemsWithDocumentItemName = DocumentItemXML.Descendants("DocumentItem").ToList();

                foreach (XElement documenItem in itemsWithDocumentItemName)
                {
                    documenItem.Name = "SaleItem";
                }
            }
        }

        public void SaveChanges()
        {
            // Writes the whole in-memory document through the base class. The constructor relies
            // on this to create the file before loading it.
            SaveDocument(documentItemXML);
        }
    }
}
