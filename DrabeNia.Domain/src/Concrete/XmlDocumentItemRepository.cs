/*
 * Stores document line items as DocumentItem elements in an XML file under the company path and
 * maps them to DocumentItem objects. The constructor loads that file, or builds and saves an empty
 * one, and then seeds the shared ID counter from the last stored item. Add, Update and Remove
 * change only the in-memory XDocument. Nothing reaches disk until SaveChanges runs, either called
 * directly or through Remove with saveChanges set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Domain.Entities;
using DrabeNia.Domain.Abstract;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Domain.Properties;
using System.Globalization;

namespace DrabeNia.Domain.Concrete
{
    /// <summary>
    /// Repozytorium dokumentu elementu
    /// </summary>
    public class XmlDocumentItemRepository : BaseXML, IDocumentItemRepository
    {
        /// <summary>
        /// Konstruktor repozytorium elementu
        /// </summary>
        /// <param name="paths">service do paths</param>
        public XmlDocumentItemRepository(IPaths paths)
            : base(paths, DrabeNia.Domain.Properties.Settings.Default.DocumentItemsFileName)
        {
            // A null result from the loader is taken to mean there is no file yet, so an empty
            // DocumentItems root is built and saved at once, giving the constructor a Root to
            // read.
            this.documentItemXML = paths.LoadXDocumentCompanyPath(Settings.Default.DocumentItemsFileName);
            if (documentItemXML == null)
            {
                documentItemXML = new XDocument(
                                  new XDeclaration("1.0", "utf-8", "yes"),
                                  new XComment("items list"),
                                  new XElement("DocumentItems"));
                SaveChanges();
            }

            // The counter takes the ID of the last element in file order, not the largest: items
            // with IDs 3, 7, 5 give lastId 5, so the next Add assigns 6. With no items the counter
            // keeps its current value, and because the field is static that value may come from an
            // earlier instance.
            string lastID = documentItemXML.Root.Elements("DocumentItem").Select(s => s.Element("ID").Value).LastOrDefault();
            if (lastID != null) lastId = int.Parse(lastID);
        }

        #region Private Members

        // Identyfikator ostatniego elementu
        private static int lastId;

        private IEnumerable<DocumentItem> collection;

        // dokument xml z elementami dokumentow
        private XDocument documentItemXML;
        #endregion

        #region IDocumentItemRepository Members

        #region Properties

        public IEnumerable<DocumentItem> Collection
        {
            get
            {
                // The query is built once and never materialised, so each enumeration re-reads the
                // current XML, including later Adds, and yields new objects. Changing a returned
                // item stores nothing until that item is passed to Update.
                if (collection == null)
                {
                    // Element names differ from property names: Amount fills UnitPrice, NetAmount
                    // fills SubTotal and GrossAmount fills Total. A missing ProductName,
                    // Description or Units reads as an empty string, and Discount or Cost reads as
                    // null when absent or empty. Numbers parse with the invariant culture, so
                    // "12.50" reads the same on any locale, and a missing required element such as
                    // Quantity throws during enumeration.
                    collection = DocumentItemXML.Root.Elements("DocumentItem").Select(
                        c => new DocumentItem
                        {
                            ID = int.Parse(c.Element("ID").Value),
                            DocumentID = int.Parse(c.Element("DocumentID").Value),
                            ProductID = int.Parse(c.Element("ProductID").Value),
                            UnitPrice = decimal.Parse(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                            ProductName = c.Descendants("ProductName").Any() ? c.Element("ProductName").Value : String.Empty,
                            Description = c.Descendants("Description").Any() ? c.Element("Description").Value : string.Empty,
                            Units = c.Descendants("Units").Any() ? c.Element("Units").Value : string.Empty,
                            Quantity = decimal.Parse(c.Element("Quantity").Value, CultureInfo.InvariantCulture),
                            TaxRateID = int.Parse(c.Element("TaxRateID").Value),
                            Discount = (c.Descendants("Discount").Any() && !string.IsNullOrEmpty(c.Element("Discount").Value)) ? decimal.Parse(c.Element("Discount").Value, CultureInfo.InvariantCulture) : (decimal?)null,
                            SubTotal = decimal.Parse(c.Element("NetAmount").Value, CultureInfo.InvariantCulture),
                            Total = decimal.Parse(c.Element("GrossAmount").Value, CultureInfo.InvariantCulture),
                            TaxAmount = decimal.Parse(c.Element("TaxAmount").Value, CultureInfo.InvariantCulture),
                            Cost = (c.Descendants("Cost").Any() && !string.IsNullOrEmpty(c.Element("Cost").Value)) ?
                            decimal.Parse(c.Element("Cost").Value, CultureInfo.InvariantCulture) : (decimal?)null
                        });
                }
                return collection;
            }
        }

        /// <summary>
        /// Dokument z danymi repozytorium
        /// </summary>
        public XDocument DocumentItemXML
        {
            get { return documentItemXML; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add new DocumentItem to Repository
        /// </summary>
        /// <param name="item">DocumentItem to add</param>
        public void Add(DocumentItem item)
        {
            // The pre-increment bumps the shared counter and also writes the new ID back into
            // item, so with lastId 5 the item gets ID 6. Decimals are written in invariant form,
            // matching the reader, and a null Discount or Cost becomes an empty element that
            // Collection reads back as null. Nothing is saved here.
            DocumentItemXML.Root.Add(
                               new XElement("DocumentItem",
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
                                         new XElement("TaxAmount", item.TaxAmount),
                                         new XElement("Cost", item.Cost)
                                         )
                              );
        }

        /// <summary>
        /// Delete DocumentItem and save changes if set true
        /// </summary>
        /// <param name="item">DocumentItem to delete</param>
        /// <param name="saveChanges">true - save changes</param>
        public void Remove(DocumentItem item, bool saveChanges = false)
        {
            // Single throws when no item, or more than one, carries this ID, and the removal stays
            // in memory unless saveChanges is true.
            documentItemXML.Descendants("DocumentItem").Single(c => c.Element("ID").Value == item.ID.ToString()).Remove();
            if (saveChanges) SaveChanges();
        }

        /// <summary>
        /// Update DocumentItem in Repository and save changes if set true
        /// </summary>
        /// <param name="item">DocuemntItem to update - give paramester with new values and with set ID</param>
        public void Update(DocumentItem item)
        {
            // Only the listed fields change.
            XElement element = this.DocumentItemXML.Root.Elements("DocumentItem").Single(c => c.Element("ID").Value == item.ID.ToString());
            // SetElementValue replaces the value of an existing child, adds the child when it is
            // missing and removes it when the value is null, so a null Units or Cost drops its
            // element.
            element.SetElementValue("DocumentID", item.DocumentID);
            element.SetElementValue("ProductID", item.ProductID);
            element.SetElementValue("Amount", item.UnitPrice);
            // The two branches differ only for null: an existing ProductName is removed, while a
            // missing one is added empty, and either way Collection reads it back as an empty
            // string.
            if (element.Descendants("ProductName").Any())
                element.SetElementValue("ProductName", item.ProductName);
            else
                element.Add(new XElement("ProductName", item.ProductName));
            if (element.Descendants("Description").Any())
                element.SetElementValue("Description", item.Description);
            else
                element.Add(new XElement("Description", item.Description));
            element.SetElementValue("Units", item.Units);
            element.SetElementValue("Quantity", item.Quantity);
            element.SetElementValue("TaxRateID", item.TaxRateID);
            if (element.Descendants("Discount").Any())
                element.SetElementValue("Discount", item.Discount);
            else
                element.Add(new XElement("Discount", item.Discount));
            element.SetElementValue("NetAmount", item.SubTotal);
            element.SetElementValue("GrossAmount", item.Total);
            element.SetElementValue("TaxAmount", item.TaxAmount);
            // Update never saves, so SaveChanges must follow for these edits to persist.
            element.SetElementValue("Cost", item.Cost);
        }

        /// <summary>
        /// Sent documentItemXML to method SaveDocument in BaseClass
        /// </summary>
        public void SaveChanges()
        {
            SaveDocument(documentItemXML);
        }

        #endregion
        #endregion
    }
}
