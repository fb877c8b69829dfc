/*
 * Keeps products in one XML file under Configuration.CompanyPath, through a static XDocument that
 * every instance shares, and maps each Product element to a Product object. The static constructor
 * creates an empty file if needed and seeds lastId from the last Product element. Add, Update and
 * Remove edit the in-memory document, and SaveChanges writes it back. Optional fields are stored
 * as empty elements rather than left out, so reads can tell "no value" from a missing element.
 * GetDiscountID and GetDeliveryID return the single product of their type, creating and saving one
 * on first use.
 */
using FakturaMVVM.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class ProductsXML
    {
        static int lastId;

        static string path;

        IEnumerable<Product> collection;
        public IEnumerable<Product> Collection
        {
            get
            {
                if (collection == null)
                {
                    decimal? value = null;

                    // A deferred query, so every enumeration re-parses the current elements. The
                    // nullable prices and stock values become null when their element text is
                    // empty.
                    collection = ProductXML.Root.Elements("Product").Select(p =>
                        new Product
                        {
                            ID = int.Parse(p.Element("ID").Value),
                            Name = p.Element("Name").Value,
                            CategoryID = p.Descendants("CategoryID").Any() ? CategoryIdVersion(p.Element("CategoryID").Value) : (int?)null,
                            CategoryName = p.Descendants("CategoryID").Any() ? CategoryNameVersion(p.Element("CategoryID").Value) : null,
                            Index = p.Element("Index").Value,
                            TypeID = int.Parse(p.Element("Type").Value),
                            Units = p.Element("Units").Value,
                            TaxRateID = int.Parse(p.Element("TaxRateID").Value),
                            Description = p.Element("Description").Value,
                            Price1 = !string.IsNullOrEmpty(p.Element("Price1").Value) ? decimal.Parse(p.Element("Price1").Value, System.Globalization.CultureInfo.InvariantCulture) : value,
                            Price2 = !string.IsNullOrEmpty(p.Element("Price2").Value) ? decimal.Parse(p.Element("Price2").Value, System.Globalization.CultureInfo.InvariantCulture) : value,
                            Price3 = !string.IsNullOrEmpty(p.Element("Price3").Value) ? decimal.Parse(p.Element("Price3").Value, System.Globalization.CultureInfo.InvariantCulture) : value,
                            Price4 = !string.IsNullOrEmpty(p.Element("Price4").Value) ? decimal.Parse(p.Element("Price4").Value, System.Globalization.CultureInfo.InvariantCulture) : value,
                            Stock = p.Descendants("Stock").Any() && !string.IsNullOrEmpty(p.Element("Stock").Value) ? decimal.Parse(p.Element("Stock").Value, System.Globalization.CultureInfo.InvariantCulture) : (decimal?)null,
                            StockLowLevel = p.Descendants("StockLowLevel").Any() && !string.IsNullOrEmpty(p.Element("StockLowLevel").Value) ? decimal.Parse(p.Element("StockLowLevel").Value, System.Globalization.CultureInfo.InvariantCulture) : (decimal?)null,
                            Type = (ProductType)Enum.Parse(typeof(ProductType), p.Element("Type").Value)
                        }
                     );
                }

                return collection;
            }
        }

        static XDocument productXML;
        public XDocument ProductXML
        {
            get { return productXML; }
        }

        static ProductsXML()
        {
            path = Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.ProductsFileName);

            if (!File.Exists(path))
            {
                productXML = new XDocument(
                   new XDeclaration("1.0", "utf-8", "yes"),
                   new XComment("products list"),
                   new XElement("Products")
                );

                productXML.Save(path);
            }

            productXML = XDocument.Load(path);

            // The seed comes from the last element in document order, not the largest ID. With no
            // products, lastId stays 0 and the first product gets ID 1.
            var ss = productXML.Root.Elements("Product").Select(s => s.Element("ID").Value).LastOrDefault();
            if (ss != null)
            {
                lastId = int.Parse(ss);
            }
        }

        /// <summary>
        /// Unlike Update and Remove, this defaults to saving at once. The new ID from ++lastId is
        /// written back to p.ID.
        /// </summary>
        public void Add(Product p, bool saveChanges = true)
        {
            ProductXML.Root.Add(
                   new XElement("Product",
                        new XElement("ID", (p.ID = ++lastId)),
                        new XElement("Name", p.Name),
                        new XElement("CategoryID", p.CategoryID),
                        new XElement("Index", p.Index),
                        new XElement("Type", p.TypeID),
                        new XElement("Units", p.Units),
                        new XElement("TaxRateID", p.TaxRateID),
                        new XElement("Description", p.Description),
                        new XElement("Price1", p.Price1),
                        new XElement("Price2", p.Price2),
                        new XElement("Price3", p.Price3),
                        new XElement("Price4", p.Price4),
                        new XElement("Stock", p.Stock),
                        new XElement("StockLowLevel", p.StockLowLevel)
                   )
               );

            if (saveChanges)
                SaveChanges();
        }

        /// <summary>
        /// Matches the Type text against the Discount member's numeric value and takes the first
        /// match. TaxRateID 1 is the ID TaxRatesXML gives its initial rate when it creates a new
        /// file.
        /// </summary>
        public int GetDiscountID()
        {
            var product = ProductXML.Root.Elements("Product")
                                            .Where(s => s.Element("Type").Value == ((int)ProductType.Discount).ToString())
                                            .FirstOrDefault();
            if (product == null)
            {
                var prod = new Product {Name = Configuration.DocumentSettings.DiscountName, TypeID = (int)ProductType.Discount, Type = ProductType.Discount, TaxRateID = 1};
                // Add saves the file straight away, so the created product persists and later
                // calls find it instead of making another.
                this.Add(prod, true);
                return prod.ID;
            }
	        return int.Parse(product.Element("ID").Value);            
        }

        public int GetDeliveryID()
        {
            var product = ProductXML.Root.Elements("Product")
                                            .Where(s => s.Element("Type").Value == ((int)ProductType.Shipping).ToString())
                                            .FirstOrDefault();
            if (product == null)
            {
                // Same pattern as GetDiscountID, for the Shipping type and the configured shipping
                // name.
                var prod = new Product {Name = Configuration.DocumentSettings.ShippingName, TypeID = (int)ProductType.Shipping, Type = ProductType.Shipping, TaxRateID = 1};
                this.Add(prod, true);
                return prod.ID;
            }
            return int.Parse(product.Element("ID").Value);  
        }

        /// <summary>
        /// Empty text gives null. Any other non-numeric text makes int.Parse throw.
        /// </summary>
        private int? CategoryIdVersion(string element)
        {
            return string.IsNullOrEmpty(element) ? default(int?) : int.Parse(element);            
        }

        private string CategoryNameVersion(string element)
        {
            if (string.IsNullOrEmpty(element)) return null;
            else
            {
                var id = int.Parse(element);
                // Single throws when the category ID has no match in the category collection,
                // which breaks enumeration of the whole product collection.
                return FakturaModel.Categories.Collection.Single(s => s.ID == id).Name;
            }
        }

        public IEnumerable<Product> Load(int Id)
        {
            return Collection.Where(s => s.ID == Id);
        }

        /// <summary>
        /// Only the first element with the matching ID is updated. With no match nothing changes,
        /// but saveChanges still writes the file.
        /// </summary>
        public void Update(Product p, bool saveChanges = false)
        {
            IEnumerable<XElement> products = ProductXML.Root.Elements("Product").
                                    Where(c => c.Element("ID").Value == p.ID.ToString());
            if (products.Any())
            {
                XElement product = products.First();
                product.SetElementValue("Name", p.Name);
                // Adds CategoryID when it is missing, so every product that has been updated
                // carries the element from then on.
                if (product.Descendants("CategoryID").Any())
                {
                    product.SetElementValue("CategoryID", p.CategoryID.HasValue ? p.CategoryID.ToString() : string.Empty);
                }
                else
                {                    
                    product.Add(new XElement("CategoryID", p.CategoryID.HasValue ? p.CategoryID.ToString() : string.Empty));
                }
                // Nulls become empty strings because SetElementValue with null removes the child
                // element. Collection would then throw on .Value for the missing Index, Units or
                // Description.
                product.SetElementValue("Index", p.Index == null ? string.Empty : p.Index);
                product.SetElementValue("Type", p.TypeID);
                product.SetElementValue("Units", p.Units == null ? string.Empty : p.Units);
                product.SetElementValue("TaxRateID", p.TaxRateID);
                product.SetElementValue("Description", p.Description == null ? string.Empty : p.Description);

                // Writing an empty string keeps the element present, for the same removal reason.
                // Collection then reads that empty text back as null.
                if (p.Price1.HasValue)
                    product.SetElementValue("Price1", p.Price1);
                else
                    product.SetElementValue("Price1", string.Empty);

                if (p.Price2.HasValue)
                    product.SetElementValue("Price2", p.Price2);
                else
                    product.SetElementValue("Price2", string.Empty);

                if (p.Price3.HasValue)
                    product.SetElementValue("Price3", p.Price3);
                else
                    product.SetElementValue("Price3", string.Empty);

                if (p.Price4.HasValue)
                    product.SetElementValue("Price4", p.Price4);
                else
                    product.SetElementValue("Price4", string.Empty);

                if (p.Stock.HasValue)
                    product.SetElementValue("Stock", p.Stock);
                else
                    product.SetElementValue("Stock", string.Empty);

                if (p.StockLowLevel.HasValue)
                    product.SetElementValue("StockLowLevel", p.StockLowLevel);
                else
                    product.SetElementValue("StockLowLevel", string.Empty);
            }

            if (saveChanges)
                SaveChanges();
        }

        /// <summary>
        /// Single throws unless exactly one product has this ID, so the result is true whenever the
        /// method returns.
        /// </summary>
        public bool Remove(Product product, bool saveChanges = false)
        {
            ProductXML.Descendants("Product").
                        Single(p => p.Element("ID").Value == product.ID.ToString()).Remove();

            if (saveChanges)
                SaveChanges();

            return true;
        }

        public void SaveChanges()
        {
            ProductXML.Save(path);
        }
    }

}
