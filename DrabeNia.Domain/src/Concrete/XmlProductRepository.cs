/*
 * Keeps the product catalogue in an XML document, loaded through the base class from the file
 * named in settings, and maps each Product element to and from a ProductModel. The constructor
 * either loads the file or seeds a new document with three fixed products and saves it, then sets
 * the ID counter from the stored products. Add, Update and Delete change only the in-memory
 * document, so SaveChanges must be called to write them to disk. Collection and the tax-rate
 * repair both read the same document that the write methods change.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Shared;
using DrabeNia.Domain.Properties;

namespace DrabeNia.Domain.Concrete
{
    public class XmlProductRepository : BaseXML, IProductRepository
    {
        /// <summary>
        /// Last ID handed out; Add and the three seeding methods pre-increment it, so a new product
        /// gets the next ID. It stays 0 when the document has no products.
        /// </summary>
        private int lastId;
        private ICategoryRepository categoryRepository;
        /// <summary>
        /// Cached deferred query over the document, built on first use of Collection.
        /// </summary>
        private IEnumerable<ProductModel> products;
        private XDocument productXML;

        /// <summary>
        /// The base constructor runs first with the settings file name, so LoadDocument can find
        /// the file before this body runs.
        /// </summary>
        public XmlProductRepository(IPaths paths, ICategoryRepository categoryRepository)
            : base(paths, Settings.Default.ProductsFileName)
        {
            this.categoryRepository = categoryRepository;
            productXML = LoadDocument();
            // A null result from LoadDocument means there is no usable stored document, so a fresh
            // one is built and saved at once.
            if (productXML == null)
            {
                productXML = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("products list"),
                    new XElement("Products")
                );
                // The seeding order fixes the IDs: starting from 0, Discount gets 1, Shipping 2
                // and Stamp Duty 3.
                AddDiscount();
                AddShipping();
                AddStampDuty();
                SaveChanges();
            }

            // Takes the ID of the last Product element in document order, not the largest value.
            // After seeding that is 3, so the next Add gives 4.
            var maxId = productXML.Root.Elements("Product").Select(s => s.Element("ID").Value).LastOrDefault();
            if (maxId != null)
                lastId = int.Parse(maxId);
        }

        public IEnumerable<ProductModel> Collection
        {
            get
            {
                // The query is built only once but is not materialised. Each enumeration re-reads
                // the current elements, so later Add, Update and Delete calls show up without
                // rebuilding it.
                if (products == null)
                {
                    // Empty price and stock elements map to null rather than 0.
                    decimal? defaultDecimalValue = null;
                    // Optional elements fall back to defaults when absent or empty: TaxRate2ID and
                    // TaxRate3ID become 1, StockControl and SalesItem become true, PurchaseItem
                    // becomes false, and Inactive, ExpiryDate and BatchNo become null. Prices and
                    // stock use the invariant culture, so "12.50" parses the same everywhere.
                    // ExpiryDate is parsed with the en-GB culture.
                    products = ProductXML.Root.Elements("Product").Select(
                        p => new ProductModel
                        {
                            Id = int.Parse(p.Element("ID").Value),
                            Name = p.Element("Name").Value,
                            CategoryId = p.Descendants("CategoryID").Any() ? 
                                CategoryIdVersion(p.Element("CategoryID").Value) : default(int?),
                            Code = p.Element("Index").Value,
                            TypeId = int.Parse(p.Element("Type").Value),
                            Units = p.Element("Units").Value,
                            TaxRateId = int.Parse(p.Element("TaxRateID").Value),
                            TaxRate2Id = p.Descendants("TaxRate2ID").Any() ? int.Parse(p.Element("TaxRate2ID").Value) : 1,
                            TaxRate3Id = p.Descendants("TaxRate3ID").Any() ? int.Parse(p.Element("TaxRate3ID").Value) : 1,
                            Description = p.Element("Description").Value,
                            Price1 = !string.IsNullOrEmpty(p.Element("Price1").Value) ? decimal.Parse(p.Element("Price1").Value, CultureInfo.InvariantCulture) : defaultDecimalValue,
                            Price2 = !string.IsNullOrEmpty(p.Element("Price2").Value) ? decimal.Parse(p.Element("Price2").Value, CultureInfo.InvariantCulture) : defaultDecimalValue,
                            Price3 = !string.IsNullOrEmpty(p.Element("Price3").Value) ? decimal.Parse(p.Element("Price3").Value, CultureInfo.InvariantCulture) : defaultDecimalValue,
                            Price4 = !string.IsNullOrEmpty(p.Element("Price4").Value) ? decimal.Parse(p.Element("Price4").Value, CultureInfo.InvariantCulture) : defaultDecimalValue,
                            Stock = p.Descendants("Stock").Any() && !string.IsNullOrEmpty(p.Element("Stock").Value) ? decimal.Parse(p.Element("Stock").Value, CultureInfo.InvariantCulture) : defaultDecimalValue,
                            StockLowLevel = p.Descendants("StockLowLevel").Any() && !string.IsNullOrEmpty(p.Element("StockLowLevel").Value) ? decimal.Parse(p.Element("StockLowLevel").Value, CultureInfo.InvariantCulture) : defaultDecimalValue,
                            StockControl = p.Descendants("StockControl").Any() && !string.IsNullOrEmpty(p.Element("StockControl").Value) ? bool.Parse(p.Element("StockControl").Value) : true,
                            SalesItem = p.Descendants("SalesItem").Any() && !string.IsNullOrEmpty(p.Element("SalesItem").Value) ? bool.Parse(p.Element("SalesItem").Value) : true,
                            PurchaseItem = p.Descendants("PurchaseItem").Any() && !string.IsNullOrEmpty(p.Element("PurchaseItem").Value) ? bool.Parse(p.Element("PurchaseItem").Value) : false,
                            Inactive = p.Descendants("Inactive").Any() && !string.IsNullOrEmpty(p.Element("Inactive").Value) ? (bool?)bool.Parse(p.Element("Inactive").Value) : null,
                            ExpiryDate = p.Descendants("ExpiryDate").Any() && !string.IsNullOrEmpty(p.Element("ExpiryDate").Value) ? DateTime.Parse(p.Element("ExpiryDate").Value, CultureInfo.GetCultureInfo("en-GB")) : default(DateTime?),
                            BatchNo = p.Descendants("BatchNo").Any() && !string.IsNullOrEmpty(p.Element("BatchNo").Value) ? p.Element("BatchNo").Value : null
                        });
                }
                // check TaxRate
                FixTaxRate();

                // FixTaxRate has already run at this point. Because the query is deferred, the
                // caller's enumeration sees the repaired values.
                return products;
            }
        }

        public XDocument ProductXML { get { return productXML; } }

        /// <summary>
        /// Writes the new ID back into the caller's model, so p.Id is set after the call. A null
        /// value produces an empty element, which Collection reads back as null. ExpiryDate and
        /// BatchNo are written only when set.
        /// </summary>
        public void Add(ProductModel p)
        {
            XElement e = new XElement("Product");
            e.Add(new XElement("ID", p.Id = ++lastId));

            e.Add(new XElement("Name", p.Name));
            e.Add(new XElement("CategoryID", p.CategoryId));
            e.Add(new XElement("Index", p.Code));
            e.Add(new XElement("Type", p.TypeId));
            e.Add(new XElement("Units", p.Units));
            e.Add(new XElement("TaxRateID", p.TaxRateId));
            e.Add(new XElement("TaxRate2ID", p.TaxRate2Id));
            e.Add(new XElement("TaxRate3ID", p.TaxRate3Id));
            e.Add(new XElement("Description", p.Description));
            e.Add(new XElement("Price1", p.Price1));
            e.Add(new XElement("Price2", p.Price2));
            e.Add(new XElement("Price3", p.Price3));
            e.Add(new XElement("Price4", p.Price4));
            e.Add(new XElement("Stock", p.Stock));
            e.Add(new XElement("StockLowLevel", p.StockLowLevel));
            e.Add(new XElement("StockControl", p.StockControl));
            e.Add(new XElement("SalesItem", p.SalesItem));
            e.Add(new XElement("PurchaseItem", p.PurchaseItem));
            e.Add(new XElement("Inactive", p.Inactive));
            if (p.ExpiryDate.HasValue)
                e.Add(new XElement("ExpiryDate", p.ExpiryDate));
            if (p.BatchNo != null)
                e.Add(new XElement("BatchNo", p.BatchNo));

            // The product exists only in memory until SaveChanges is called.
            ProductXML.Root.Add(e);
        }

        /// <summary>
        /// Seeds a fixed Discount product and returns its new ID. Most fields are left empty, so
        /// Collection gives null prices and stock and its default SalesItem and PurchaseItem
        /// values.
        /// </summary>
        public int AddDiscount()
        {
            // Uses the field directly rather than ProductXML, since this also runs from the
            // constructor.
            productXML.Root.Add(new XElement("Product",
                new XElement("ID", ++lastId),
                new XElement("Name", "Discount"),
                new XElement("CategoryID"),
                new XElement("Index"),
                new XElement("Type", 3),
                new XElement("Units"),
                new XElement("TaxRateID", 1),
                new XElement("TaxRate2ID", 1),
                new XElement("TaxRate3ID", 1),
                new XElement("Description"),
                new XElement("Price1"),
                new XElement("Price2"),
                new XElement("Price3"),
                new XElement("Price4"),
                new XElement("Stock"),
                new XElement("StockLowLevel"),
                new XElement("StockControl", true),
                new XElement("SalesItem"),
                new XElement("PurchaseItem"),
                new XElement("Inactive")
            ));

            return lastId;
        }

        /// <summary>
        /// Same as AddDiscount, but with Type 4 and StockControl false.
        /// </summary>
        public int AddShipping()
        {
            productXML.Root.Add(new XElement("Product",
                new XElement("ID", ++lastId),
                new XElement("Name", "Shipping"),
                new XElement("CategoryID"),
                new XElement("Index"),
                new XElement("Type", 4),
                new XElement("Units"),
                new XElement("TaxRateID", 1),
                new XElement("TaxRate2ID", 1),
                new XElement("TaxRate3ID", 1),
                new XElement("Description"),
                new XElement("Price1"),
                new XElement("Price2"),
                new XElement("Price3"),
                new XElement("Price4"),
                new XElement("Stock"),
                new XElement("StockLowLevel"),
                new XElement("StockControl", false),
                new XElement("SalesItem"),
                new XElement("PurchaseItem"),
                new XElement("Inactive")
            ));

            return lastId;
        }

        /// <summary>
        /// Same as AddDiscount, including Type 3, but with StockControl false.
        /// </summary>
        public int AddStampDuty()
        {
            productXML.Root.Add(new XElement("Product",
                new XElement("ID", ++lastId),
                new XElement("Name", "Stamp Duty"),
                new XElement("CategoryID"),
                new XElement("Index"),
                new XElement("Type", 3),
                new XElement("Units"),
                new XElement("TaxRateID", 1),
                new XElement("TaxRate2ID", 1),
                new XElement("TaxRate3ID", 1),
                new XElement("Description"),
                new XElement("Price1"),
                new XElement("Price2"),
                new XElement("Price3"),
                new XElement("Price4"),
                new XElement("Stock"),
                new XElement("StockLowLevel"),
                new XElement("StockControl", false),
                new XElement("SalesItem"),
                new XElement("PurchaseItem"),
                new XElement("Inactive")
            ));

            return lastId;
        }

        /// <summary>
        /// Lets an empty CategoryID element stand for "no category" instead of failing in
        /// int.Parse.
        /// </summary>
        private int? CategoryIdVersion(string element)
        {
            if (string.IsNullOrEmpty(element))
                return default(int?);
            else
                return int.Parse(element);
        }

        /// <summary>
        /// Resolves a stored category ID to its name through the category repository. It returns
        /// null for an empty ID or an ID with no match, and SingleOrDefault throws if two
        /// categories share the ID.
        /// </summary>
        private string CategoryNameVersion(string element)
        {
            if (!string.IsNullOrEmpty(element))
            {
                var id = int.Parse(element);
                var category = this.categoryRepository.Collection.SingleOrDefault(s => s.Id == id);
                if (category != null) return category.Name;
            }
            return null;
        }

        /// <summary>
        /// Matches the product by comparing the ID text with p.Id.ToString(). If nothing matches,
        /// the call does nothing.
        /// </summary>
        public void Update(ProductModel p)
        {
            IEnumerable<XElement> elements = ProductXML.Root.Elements("Product").Where(c => c.Element("ID").Value == p.Id.ToString());
            if (elements.Any())
            {
                XElement productElement = elements.First();
                // Null strings are written as empty text rather than null, because SetElementValue
                // removes the element on null and Collection needs these elements to exist.
                productElement.SetElementValue("Name", p.Name == null ? string.Empty : p.Name);
                // Older records may lack CategoryID, so the element is added when missing.
                if (productElement.Descendants("CategoryID").Any())
                    productElement.SetElementValue("CategoryID", p.CategoryId.HasValue ? p.CategoryId.ToString() : string.Empty);
                else
                    productElement.Add(new XElement("CategoryID", p.CategoryId.HasValue ? p.CategoryId.ToString() : string.Empty));
                productElement.SetElementValue("Index", p.Code == null ? string.Empty : p.Code);
                productElement.SetElementValue("Type", p.TypeId);
                productElement.SetElementValue("Units", p.Units == null ? string.Empty : p.Units);
                productElement.SetElementValue("TaxRateID", p.TaxRateId);
                productElement.SetElementValue("Description", p.Description == null ? string.Empty : p.Description);
                // A missing price is stored as an empty string, which keeps the element and reads
                // back as null.
                if (p.Price1.HasValue)
                    productElement.SetElementValue("Price1", p.Price1);
                else
                    productElement.SetElementValue("Price1", string.Empty);
                if (p.Price2.HasValue)
                    productElement.SetElementValue("Price2", p.Price2);
                else
                    productElement.SetElementValue("Price2", string.Empty);
                if (p.Price3.HasValue)
                    productElement.SetElementValue("Price3", p.Price3);
                else
                    productElement.SetElementValue("Price3", string.Empty);
                if (p.Price4.HasValue)
                    productElement.SetElementValue("Price4", p.Price4);
                else
                    productElement.SetElementValue("Price4", string.Empty);
                // Stock, StockLowLevel, StockControl, Inactive, ExpiryDate and BatchNo are written
                // only when the model has a value. A null in the model leaves whatever was stored
                // before.
                if (p.Stock.HasValue)
                {
                    UpdateElement(productElement, "Stock", p.Stock); 
                }
                if (p.StockLowLevel.HasValue)
                {
                    UpdateElement(productElement, "StockLowLevel", p.StockLowLevel); 
                }
                if (p.StockControl.HasValue)
                {
                    UpdateElement(productElement, "StockControl", p.StockControl); 
                }
                UpdateElement(productElement, "TaxRate2ID", p.TaxRate2Id);
                UpdateElement(productElement, "TaxRate3ID", p.TaxRate3Id);
                UpdateElement(productElement, "SalesItem", p.SalesItem);
                UpdateElement(productElement, "PurchaseItem", p.PurchaseItem);
                if (p.Inactive.HasValue)
                {
                    UpdateElement(productElement, "Inactive", p.Inactive);
                }
                if (p.ExpiryDate.HasValue)
                {
                    UpdateElement(productElement, "ExpiryDate", p.ExpiryDate);
                }
                if (p.BatchNo != null)
                {
                    UpdateElement(productElement, "BatchNo", p.BatchNo);
                }

            }
        }

        public void Delete(ProductModel product)
        {
            // Single throws when no product has this ID or when more than one does. The removal
            // stays in memory until SaveChanges.
            ProductXML.Descendants("Product").Single(p => p.Element("ID").Value == product.Id.ToString()).Remove();
        }

        /// <summary>
        /// Rewrites any TaxRate2ID of "0" to "1" and sets TaxRate3ID of the same product to "1".
        /// ToList collects the matches before any values change.
        /// </summary>
        private void FixTaxRate()
        {
            var invalidTaxRates = ProductXML.Descendants("Product")
                .Where(p => p.Descendants("TaxRate2ID").Any() && p.Element("TaxRate2ID").Value == "0")
                .ToList();
            foreach (var element in invalidTaxRates)
            {
                element.Element("TaxRate2ID").Value = "1";
                element.Element("TaxRate3ID").Value = "1";
            }
        }

        /// <summary>
        /// Hands the current document to the base class to write it out. This is the only step that
        /// persists Add, Update, Delete and the tax-rate repair.
        /// </summary>
        public void SaveChanges()
        {
            SaveDocument(productXML);
        }
    }
}
