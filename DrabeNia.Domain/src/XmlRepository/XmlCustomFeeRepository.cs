/*
 * Stores custom fees as Fee elements in an XML document held by the base class and maps each one
 * to and from CustomFeeModel. The constructor ensures a document exists. Collection reads it
 * lazily. Add, Update and Delete only edit that document in memory, and SaveChanges hands the
 * edits to SaveDocument. A record is located by comparing the text of its ID child with the
 * model's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using DrabeNia.Data;
using DrabeNia.Shared;
using DrabeNia.Data.Model;

namespace DrabeNia.Domain.XmlRepository
{
    public class XmlCustomFeeRepository : BaseXMLCompanyPath, IRepository<CustomFeeModel>
    {
        /// <summary>
        /// The base class receives the file name from settings and the element name Fee. When the
        /// file is missing, an empty document with no Fee entries is created through
        /// CreateXDocument.
        /// </summary>
        public XmlCustomFeeRepository(IPaths paths) : base(paths, Properties.Settings.Default.CustomFeeFileName, "Fee")
        {
            if (!FileExists())
            {
                var elements = new XElement[] { };
                CreateXDocument("CustomFees", "fee list", elements);
            }
        }

        public IEnumerable<CustomFeeModel> Collection
        {
            get
            {
                // This is a deferred query, so it runs against the current DocumentXML each time
                // the result is enumerated; unsaved additions therefore appear, and parse errors
                // surface during enumeration rather than when the property is read.
                var query = from f in DocumentXML.Root.Elements("Fee")
                            select new CustomFeeModel
                            {
                                // Every listed child must exist, because Element returns null for
                                // a missing child and reading .Value on it throws. The invariant
                                // culture matches how XElement writes a decimal, for example 12.5,
                                // whatever the machine culture.
                                Id = int.Parse(f.Element("ID").Value),
                                ProductId = int.Parse(f.Element("ProductID").Value),
                                Name = f.Element("Name").Value,
                                TypeId = int.Parse(f.Element("Type").Value),
                                PlacementId = int.Parse(f.Element("Placement").Value),
                                Value = decimal.Parse(f.Element("Value").Value, CultureInfo.InvariantCulture),
                                ApplyAuto = bool.Parse(f.Element("ApplyAuto").Value),
                                ApplyInSales = bool.Parse(f.Element("ApplyInSales").Value),
                                ApplyInPurchases = bool.Parse(f.Element("ApplyInPurchases").Value),
                                IsActive = bool.Parse(f.Element("IsActive").Value)
                            };

                return query;

            }
        }

        public void Add(CustomFeeModel fee)
        {
            // The assignment inside the ID element stores whatever GetLastId returns both on the
            // caller's model and in the new element.
            DocumentXML.Root.Add(
                new XElement("Fee",
                            new XElement("ID", fee.Id = GetLastId),
                            new XElement("ProductID", fee.ProductId),
                            new XElement("Name", fee.Name),
                            new XElement("Type", fee.TypeId),
                            new XElement("Placement", fee.PlacementId),
                            new XElement("Value", fee.Value),
                            new XElement("ApplyAuto", fee.ApplyAuto),
                            new XElement("ApplyInSales", fee.ApplyInSales),
                            new XElement("ApplyInPurchases", fee.ApplyInPurchases),
                            new XElement("IsActive", fee.IsActive)
                            ));
        }

        public void Update(CustomFeeModel fee)
        {
            var fees = from e in DocumentXML.Root.Elements("Fee")
                       where e.Element("ID").Value == fee.Id.ToString()
                       select e;
            // If no Fee has this ID the update does nothing; if several do, only the first is
            // changed.
            if (fees.Any())
            {
                var item = fees.First();
                // SetElementValue replaces the child's value or adds the child when it is missing.
                // The ID child is never rewritten.
                item.SetElementValue("ProductID", fee.ProductId);
                item.SetElementValue("Name", fee.Name);
                item.SetElementValue("Type", fee.TypeId);
                item.SetElementValue("Placement", fee.PlacementId);
                item.SetElementValue("Value", fee.Value);
                item.SetElementValue("ApplyAuto", fee.ApplyAuto);
                item.SetElementValue("ApplyInSales", fee.ApplyInSales);
                item.SetElementValue("ApplyInPurchases", fee.ApplyInPurchases);
                UpdateElement(item, "IsActive", fee.IsActive);
            }
        }

        public void Delete(CustomFeeModel fee)
        {
            // Single throws InvalidOperationException when no Fee, or more than one, has this ID.
            // It searches all descendants of the document, not only the children of Root.
            DocumentXML.Descendants("Fee").Single(c => c.Element("ID").Value == fee.Id.ToString()).Remove();

        }

        public void SaveChanges()
        {
            // None of Add, Update or Delete calls SaveDocument, so their edits reach it only
            // through this call.
            SaveDocument();
        }
    }
}
