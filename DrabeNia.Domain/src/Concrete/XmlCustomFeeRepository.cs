/*
 * Keeps custom fee records in one XML document in memory and writes it to disk only through
 * SaveChanges. The constructor creates and saves an empty CustomFees root when the file is
 * missing, then loads the file. Add, Update and Delete edit the loaded document, and Add takes its
 * number from LastID. Collection maps each Fee element to a CustomFeeModel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Shared;

namespace DrabeNia.Domain.Concrete
{
    public class XmlCustomFeeRepository : BaseXML, ICustomFeeRepository
    {
        /// <summary>
        /// Deferred query that is built once and cached. It is never materialized, so each
        /// enumeration walks the current Fee elements again. Later Add, Update and Delete calls
        /// therefore show up, and each enumeration creates fresh model objects.
        /// </summary>
        IEnumerable<CustomFeeModel> collection;
        XDocument feesXml;

        public XmlCustomFeeRepository(IPaths paths)
            : base(paths, DrabeNia.Domain.Properties.Settings.Default.CustomFeeFileName)
        {
            if (!FileExists())
            {
                // The new document must be in the field before SaveChanges runs, because
                // SaveChanges writes the field. The file is then reloaded below, so new and
                // existing files are read the same way.
                feesXml = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("Fee list"), new XElement("CustomFees"));
                SaveChanges();
            }
            feesXml = LoadDocument();
        }

        /// <summary>
        /// Gets the last ID.
        /// </summary>
        public int LastID
        {
            get
            {
                // Despite its name, this returns the next number to hand out. It takes the ID of
                // the last Fee element in document order and adds one, or returns 1 when the root
                // has no Fee children. Example: IDs 3, 7, 4 in that order give 5, not 8.
                int lastId = 1;
                string test = CustomFeesXml.Root.Elements("Fee").Select(s => s.Element("ID").Value).LastOrDefault();
                if (test != null)
                    lastId = Int32.Parse(test) + 1;
                return lastId;
            }
        }

        /// <summary>
        /// Gets a collection of CustomFee.
        /// </summary>
        public IEnumerable<CustomFeeModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // Every child element is required. A missing one makes .Value throw, and bad
                    // text makes Parse throw, but only when the collection is enumerated. Value is
                    // read with the invariant culture, which matches the dot-decimal text XElement
                    // writes for a decimal.
                    collection = CustomFeesXml.Root.Elements("Fee").Select(f => new CustomFeeModel
                    {
                        Id = Int32.Parse(f.Element("ID").Value),
                        ProductId = Int32.Parse(f.Element("ProductID").Value),
                        Name = f.Element("Name").Value,
                        TypeId = Int32.Parse(f.Element("Type").Value),
                        PlacementId = Int32.Parse(f.Element("Placement").Value),
                        Value = Decimal.Parse(f.Element("Value").Value, CultureInfo.InvariantCulture),
                        ApplyAuto = Boolean.Parse(f.Element("ApplyAuto").Value),
                        ApplyInSales = Boolean.Parse(f.Element("ApplyInSales").Value),
                        ApplyInPurchases = Boolean.Parse(f.Element("ApplyInPurchases").Value),
                        IsActive = Boolean.Parse(f.Element("IsActive").Value)
                    });
                }
                // Sorted by Id on every read, whatever the element order in the file.
                return collection.OrderBy(s => s.Id);
            }
        }

        /// <summary>
        /// Gets the cf XML document.
        /// </summary>
        /// <value>The cf XML.</value>
        public XDocument CustomFeesXml
        {
            get { return feesXml; }
        }

        /// <summary>
        /// Adds the specified fee.
        /// </summary>
        /// <param name="fee">The fee.</param>
        public void Add(CustomFeeModel fee)
        {
            // The assignment inside the ID element also writes the new number onto the passed
            // model, so the caller sees its Id after Add. Nothing reaches disk until SaveChanges.
            CustomFeesXml.Root.Add(
                new XElement("Fee",
                    new XElement("ID", fee.Id = LastID),
                    new XElement("ProductID", fee.ProductId),
                    new XElement("Name", fee.Name),
                    new XElement("Type", fee.TypeId),
                    new XElement("Placement", fee.PlacementId),
                    new XElement("Value", fee.Value),
                    new XElement("ApplyAuto", fee.ApplyAuto),
                    new XElement("ApplyInSales", fee.ApplyInSales),
                    new XElement("ApplyInPurchases", fee.ApplyInPurchases),
                    new XElement("IsActive", fee.IsActive)));
        }

        public void Update(CustomFeeModel fee)
        {
            IEnumerable<XElement> elements =
                from e in CustomFeesXml.Root.Elements("Fee")
                where e.Element("ID").Value == fee.Id.ToString()
                select e;

            // An unknown Id is silently ignored. Only the first element with matching ID text is
            // changed, and its ID is never rewritten.
            if (elements.Any())
            {
                XElement element = elements.First();
                // SetElementValue adds a missing child, and it removes the child when given null.
                element.SetElementValue("ProductID", fee.ProductId);
                element.SetElementValue("Name", fee.Name);
                element.SetElementValue("Type", fee.TypeId);
                element.SetElementValue("Placement", fee.PlacementId);
                element.SetElementValue("Value", fee.Value);
                element.SetElementValue("ApplyAuto", fee.ApplyAuto);
                element.SetElementValue("ApplyInSales", fee.ApplyInSales);
                element.SetElementValue("ApplyInPurchases", fee.ApplyInPurchases);
                UpdateElement(element, "IsActive", fee.IsActive);
            }
        }

        /// <summary>
        /// Deletes the specified fee.
        /// </summary>
        /// <param name="fee">The fee.</param>
        public void Delete(CustomFeeModel fee)
        {
            // Single throws when no Fee, or more than one Fee, has this ID. Descendants searches
            // the whole document, not only the root's children.
            CustomFeesXml.Descendants("Fee").Single(c => c.Element("ID").Value == fee.Id.ToString()).Remove();
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        public void SaveChanges()
        {
            // Persists every in-memory change made since the last save.
            SaveDocument(feesXml);
        }
    }
}
