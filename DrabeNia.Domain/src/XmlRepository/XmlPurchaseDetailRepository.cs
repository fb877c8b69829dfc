/*
 * Stores purchase line items in a per-company XML document, converting between PurchaseItem
 * elements and PurchaseDetailModel. Several stored names differ from the model: Amount holds
 * UnitPrice, NetAmount holds SubTotal and GrossAmount holds Total. A change to one side must
 * therefore be mirrored in Collection, Add and Update. Collection parses on each enumeration with
 * invariant-culture decimals, Add assigns a new ID, Update and Delete locate an item by its ID
 * text, and all edits stay in memory until SaveChanges.
 */
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.Properties;
using DrabeNia.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DrabeNia.Domain.XmlRepository
{
    /// <summary>
    /// Keeps line items of purchases in one XML file, one PurchaseItem element per line item, each
    /// linked to its purchase by PurchaseID.
    /// </summary>
    public class XmlPurchaseDetailRepository : BaseXMLCompanyPath, IRepository<PurchaseDetailModel>
    {
        /// <summary>
        /// The element name "PurchaseItem" passed to the base matches the name used by every query
        /// and by Add.
        /// </summary>
        public XmlPurchaseDetailRepository(IPaths paths) : base(paths, Settings.Default.PurchaseItemFileName, "PurchaseItem")
        {
            // The file is created with an empty root only the first time, so existing items are
            // never overwritten here.
            if (!this.FileExists())
            {
                base.CreateXDocument("PurchaseItems", "purchase items list");
            }
        }

        public IEnumerable<PurchaseDetailModel> Collection
        {
            get
            {
                // The query is deferred, so each enumeration re-reads the current document and
                // parses again; a missing required element such as ID or Amount throws while
                // enumerating, not here.
                var purchaseItems = from c in DocumentXML.Root.Elements("PurchaseItem")
                                    select new PurchaseDetailModel
                                    {
                                        // Besides the ids and Amount, the Units, Quantity,
                                        // TaxRateID, NetAmount, GrossAmount and TaxAmount elements
                                        // are required. The optional ones default so that older
                                        // items still load: an item without Tax2Amount,
                                        // Tax3Amount, TaxRate2ID or Index gets 0, 0, 1 and 0.
                                        Id = int.Parse(c.Element("ID").Value),
                                        PurchaseId = int.Parse(c.Element("PurchaseID").Value),
                                        ProductId = int.Parse(c.Element("ProductID").Value),
                                        UnitPrice = decimal.Parse(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                                        ProductName = c.Descendants("ProductName").Any() ? c.Element("ProductName").Value : string.Empty,
                                        Description = c.Descendants("Description").Any() ? c.Element("Description").Value : string.Empty,
                                        Units = c.Element("Units").Value,
                                        Quantity = decimal.Parse(c.Element("Quantity").Value, CultureInfo.InvariantCulture),
                                        TaxRateId = int.Parse(c.Element("TaxRateID").Value),
                                        TaxRate2Id = c.Descendants("TaxRate2ID").Any() ? int.Parse(c.Element("TaxRate2ID").Value) : 1,
                                        TaxRate3Id = c.Descendants("TaxRate3ID").Any() ? int.Parse(c.Element("TaxRate3ID").Value) : 1,
                                        SubTotal = decimal.Parse(c.Element("NetAmount").Value, CultureInfo.InvariantCulture),
                                        Total = decimal.Parse(c.Element("GrossAmount").Value, CultureInfo.InvariantCulture),
                                        TaxAmount = decimal.Parse(c.Element("TaxAmount").Value, CultureInfo.InvariantCulture),
                                        Tax2Amount = c.Descendants("Tax2Amount").Any() ? decimal.Parse(c.Element("Tax2Amount").Value, CultureInfo.InvariantCulture) : 0M,
                                        Tax3Amount = c.Descendants("Tax3Amount").Any() ? decimal.Parse(c.Element("Tax3Amount").Value, CultureInfo.InvariantCulture) : 0M,
                                        Discount = c.Descendants("Discount").Any() && !string.IsNullOrEmpty(c.Element("Discount").Value) ? decimal.Parse(c.Element("Discount").Value, CultureInfo.InvariantCulture) : (decimal?)null,
                                        Index = c.Descendants("Index").Any() ? int.Parse(c.Element("Index").Value) : 0
                                    };

                // Discount is the only nullable amount. A missing element and an empty one both
                // give null, so an item saved without a discount stays null on reload.
                return purchaseItems;
            }
        }

        public void Add(PurchaseDetailModel item)
        {
            // Values are written with XElement's own conversion, which formats decimals in the
            // invariant form Collection parses. A null Discount yields an empty element, and a
            // null ProductName or Description comes back as empty text on reload rather than null.
            DocumentXML.Root.Add(new XElement("PurchaseItem",
               new XElement("ID", item.Id = GetLastId),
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

        public void Delete(PurchaseDetailModel item)
        {
            // Single throws if no item or more than one item has this ID.
            XElement purchaseItem = DocumentXML.Descendants("PurchaseItem").Single(c => c.Element("ID").Value == item.Id.ToString());
            purchaseItem.Remove();
        }

        /// <summary>
        /// Unlike the purchase payment repository, this Update throws through Single when the ID is
        /// missing or repeated, instead of ignoring it.
        /// </summary>
        public void Update(PurchaseDetailModel item)
        {
            // Fields without a dedicated step are overwritten with SetElementValue, which removes
            // the element when the value is null.
            XElement purchaseItem = DocumentXML.Root.Elements("PurchaseItem").Single(c => c.Element("ID").Value == item.Id.ToString());
            purchaseItem.SetElementValue("PurchaseID", item.PurchaseId);
            purchaseItem.SetElementValue("ProductID", item.ProductId);
            purchaseItem.SetElementValue("Amount", item.UnitPrice);
            // A null ProductName removes the element, and Collection then reads it as empty text,
            // as it does for items that never had one.
            purchaseItem.SetElementValue("ProductName", item.ProductName);
            // UpdateElement is used for elements that older files may lack.
            UpdateElement(purchaseItem, "Description", item.Description);
            UpdateElement(purchaseItem, "Units", item.Units);
            purchaseItem.SetElementValue("Quantity", item.Quantity);
            // A null Discount removes the element, which Collection reads back as null, the same
            // result as the empty element Add writes.
            purchaseItem.SetElementValue("Discount", item.Discount);
            purchaseItem.SetElementValue("TaxRateID", item.TaxRateId);
            UpdateElement(purchaseItem, "TaxRate2ID", item.TaxRate2Id);
            UpdateElement(purchaseItem, "TaxRate3ID", item.TaxRate3Id);
            purchaseItem.SetElementValue("TaxAmount", item.TaxAmount);
            UpdateElement(purchaseItem, "Tax2Amount", item.Tax2Amount);
            UpdateElement(purchaseItem, "Tax3Amount", item.Tax3Amount);
            // NetAmount and GrossAmount are stored as given. Nothing here recomputes them from
            // Quantity, UnitPrice or the tax amounts, so the stored totals are whatever the caller
            // passed.
            purchaseItem.SetElementValue("NetAmount", item.SubTotal);
            purchaseItem.SetElementValue("GrossAmount", item.Total);
            UpdateElement(purchaseItem, "Index", item.Index);
        }

        /// <summary>
        /// Nothing reaches disk until this is called.
        /// </summary>
        public void SaveChanges()
        {
            base.SaveDocument();
        }
    }
}
