/*
 * Stores sale line items as SaleItem elements in an XML document handled by the base class,
 * mapping each element's children to SaleDetailModel properties. The constructor makes sure a file
 * exists, either by renaming a DocumentItems.xml found in the company path to the configured name
 * or by creating a document with a SaleItems root. It then renames any DocumentItem elements to
 * SaleItem. Collection reads the elements through a deferred query, while Add, Update and Delete
 * edit the document in memory, and only SaveChanges passes the result to SaveDocument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Shared;
using DrabeNia.Domain.Properties;

namespace DrabeNia.Domain.XmlRepository
{
    /// <summary>
    /// "SaleItem" is passed to the base as the element name, and every query below matches
    /// elementName against it.
    /// </summary>
    public class XmlSaleDetailRepository : BaseXMLCompanyPath, IRepository<SaleDetailModel>
    {
        public XmlSaleDetailRepository(IPaths paths) : base(paths, Settings.Default.DocumentItemsFileName, "SaleItem")
        {
            if (!FileExists())
            {
                // When the company path holds DocumentItems.xml, that file is renamed to the
                // configured name and its items are kept. An empty document is created only when
                // neither file exists.
                if (paths.FileExistInCompanyPath("DocumentItems.xml"))
                {
                    paths.RenameFile("DocumentItems.xml", Settings.Default.DocumentItemsFileName);
                } 
                else
                {
                    CreateXDocument("SaleItems", "items list");
                }
            }

            // Runs on every construction, not only after a rename, so DocumentItem elements in any
            // existing file take the SaleItem name and become visible to Collection, which matches
            // only elementName.
            ChangeDocumentName();
        }

        public IEnumerable<SaleDetailModel> Collection
        {
            get
            {
                // The query is deferred, so each enumeration re-reads DocumentXML and reflects
                // edits that are not yet saved, and a parse error appears only while enumerating.
                // Missing optional children get defaults: ProductName, Description and Units
                // become empty strings, TaxRate2ID and TaxRate3ID become 1, Tax2Amount and
                // Tax3Amount become 0, Index becomes 0. A Discount or Cost that is missing or
                // empty becomes null.
                IEnumerable<SaleDetailModel> items = from c in DocumentXML.Root.Elements(elementName)
                                                   select new SaleDetailModel
                                                   {
                                                       // ID, DocumentID, ProductID, Amount, Quantity,
                                                       // TaxRateID, NetAmount, GrossAmount and TaxAmount
                                                       // are required, because Element returns null for a
                                                       // missing child and .Value then throws. Stored names
                                                       // differ from model names: DocumentID is SaleId,
                                                       // Amount is UnitPrice, NetAmount is SubTotal,
                                                       // GrossAmount is Total. Decimals are parsed with the
                                                       // invariant culture, so "12.5" reads as 12.5
                                                       // whatever the machine culture.
                                                       Id = Int32.Parse(c.Element("ID").Value),
                                                       SaleId = Int32.Parse(c.Element("DocumentID").Value),
                                                       ProductId = Int32.Parse(c.Element("ProductID").Value),
                                                       UnitPrice = Decimal.Parse(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                                                       ProductName = c.Descendants("ProductName").Any() ? c.Element("ProductName").Value : String.Empty,
                                                       Description = c.Descendants("Description").Any() ? c.Element("Description").Value : String.Empty,
                                                       Units = c.Descendants("Units").Any() ? c.Element("Units").Value : String.Empty,
                                                       Quantity = Decimal.Parse(c.Element("Quantity").Value, CultureInfo.InvariantCulture),
                                                       TaxRateId = Int32.Parse(c.Element("TaxRateID").Value),
                                                       TaxRate2Id = c.Descendants("TaxRate2ID").Any() ? Int32.Parse(c.Element("TaxRate2ID").Value) : 1,
                                                       TaxRate3Id = c.Descendants("TaxRate3ID").Any() ? Int32.Parse(c.Element("TaxRate3ID").Value) : 1,
                                                       SubTotal = Decimal.Parse(c.Element("NetAmount").Value, CultureInfo.InvariantCulture),
                                                       Total = Decimal.Parse(c.Element("GrossAmount").Value, CultureInfo.InvariantCulture),
                                                       TaxAmount = Decimal.Parse(c.Element("TaxAmount").Value, CultureInfo.InvariantCulture),
                                                       Tax2Amount = c.Descendants("Tax2Amount").Any() ? Decimal.Parse(c.Element("Tax2Amount").Value, CultureInfo.InvariantCulture) : 0,
                                                       Tax3Amount = c.Descendants("Tax3Amount").Any() ? Decimal.Parse(c.Element("Tax3Amount").Value, CultureInfo.InvariantCulture) : 0,
                                                       Discount = c.Descendants("Discount").Any() && !String.IsNullOrEmpty(c.Element("Discount").Value) ? Decimal.Parse(c.Element("Discount").Value, CultureInfo.InvariantCulture) : (decimal?)null,
                                                       Cost = c.Descendants("Cost").Any() && !String.IsNullOrEmpty(c.Element("Cost").Value) ? Decimal.Parse(c.Element("Cost").Value, CultureInfo.InvariantCulture) : (decimal?)null,
                                                       Index = c.Descendants("Index").Any() ? Int32.Parse(c.Element("Index").Value) : 0
                                                   };

                return items;
            }
        }

        /// <summary>
        /// Writes every child, optional ones included. A null Discount or Cost becomes an empty
        /// element, which Collection reads back as null. Decimals are formatted by LINQ to XML
        /// without culture, for example 12.5 as "12.5", which matches the invariant parse in
        /// Collection.
        /// </summary>
        public void Add(SaleDetailModel item)
        {

            // The assignment inside the ID element stores GetLastId into item.Id and writes that
            // same value, so after the call the caller's object carries the id that was saved.
            DocumentXML.Root.Add(new XElement(elementName,
                                   new XElement("ID", item.Id = GetLastId),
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
                                   new XElement("Index", item.Index)
                               ));
        }

        public void Delete(SaleDetailModel item)
        {
            // Single throws InvalidOperationException when no element, or more than one, has this
            // id. It searches Descendants, so a match at any depth counts, while Update looks only
            // at direct children of the root.
            DocumentXML.Descendants(elementName).Single(c => c.Element("ID").Value == item.Id.ToString()).Remove();
        }

        public void Update(SaleDetailModel item)
        {
            // Same rule as Delete: exactly one direct child of the root must have the id, or
            // Single throws. SetElementValue adds a missing child, and removes it when the value
            // is null.
            XElement xitem = DocumentXML.Root.Elements(elementName).Single(c => c.Element("ID").Value == item.Id.ToString());
            xitem.SetElementValue("DocumentID", item.SaleId);
            xitem.SetElementValue("ProductID", item.ProductId);
            xitem.SetElementValue("Amount", item.UnitPrice);

            // If ProductName exists it is set, and removed when the value is null. If it is
            // absent, an element is added, and that element is empty when the value is null.
            // Collection reads both outcomes as an empty string.
            if (xitem.Descendants("ProductName").Any())
                xitem.SetElementValue("ProductName", item.ProductName);
            else
                xitem.Add(new XElement("ProductName", item.ProductName));

            if (xitem.Descendants("Description").Any())
                xitem.SetElementValue("Description", item.Description);
            else
                xitem.Add(new XElement("Description", item.Description));

            // A null Units removes the element, which Collection then reads as an empty string.
            xitem.SetElementValue("Units", item.Units);
            xitem.SetElementValue("Quantity", item.Quantity);

            UpdateElement(xitem, "Discount", item.Discount);

            xitem.SetElementValue("TaxRateID", item.TaxRateId);
            UpdateElement(xitem, "TaxRate2ID", item.TaxRate2Id);
            UpdateElement(xitem, "TaxRate3ID", item.TaxRate3Id);

            xitem.SetElementValue("TaxAmount", item.TaxAmount);
            UpdateElement(xitem, "Tax2Amount", item.Tax2Amount);
            UpdateElement(xitem, "Tax3Amount", item.Tax3Amount);

            
            // Cost is updated like the other optional elements.
            UpdateElement(xitem, "Cost", item.Cost);
            xitem.SetElementValue("NetAmount", item.SubTotal);
            xitem.SetElementValue("GrossAmount", item.Total);

            UpdateElement(xitem, "Index", item.Index);
        }

        /// <summary>
        /// Checks only direct children of the root for DocumentItem, but renames every DocumentItem
        /// descendant. ToList fixes the set of matches before any name changes during the loop.
        /// </summary>
        private void ChangeDocumentName()
        {
            if (DocumentXML.Root.Elements("DocumentItem").Any())
            {
                List<XElement> DocumentItems = DocumentXML.Descendants("DocumentItem").ToList();

                foreach (XElement item in DocumentItems)
                {
                    item.Name = elementName;
                }
            }
        }

        /// <summary>
        /// Add, Update, Delete and the constructor's element renaming change only DocumentXML; they
        /// reach SaveDocument only through this call.
        /// </summary>
        public void SaveChanges()
        {
            this.SaveDocument();
        }
    }
}
