/*
 * Keeps product records as "Product" elements in an XML document held by the base class,
 * converting each element to a ProductModel and back. The constructor seeds three fixed products
 * and saves them when the products file is missing. Collection reads the document into models,
 * filling defaults for optional elements. Add, Update and Delete change only the in-memory
 * document, so SaveChanges must follow for the edits to reach the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Shared;

namespace DrabeNia.Domain.XmlRepository
{
	public class XmlProductRepository : BaseXMLCompanyPath, IRepository<ProductModel>
	{
		public XmlProductRepository(IPaths paths) : base(paths, Properties.Settings.Default.ProductsFileName, "Product")
		{
			// Seeding happens only when the file is absent; an existing file is never checked for
			// these three records, and their IDs 1 to 3 are fixed.
			if (!FileExists())
			{

				// Elements given null content are written empty, so Collection reads them back as
				// empty Code, Units and Description, null prices, stock and Inactive, and
				// SalesItem defaulting to true.
				var product1 = new XElement("Product",
					new XElement("ID", 1),
					new XElement("Name", "Discount"),
					new XElement("CategoryID", null),
					new XElement("Index", null),
					new XElement("Type", 3),
					new XElement("Units", null),
					new XElement("TaxRateID", 1),
					new XElement("TaxRate2ID", 1),
					new XElement("TaxRate3ID", 1),
					new XElement("Description", null),
					new XElement("Price1", null),
					new XElement("Price2", null),
					new XElement("Price3", null),
					new XElement("Price4", null),
					new XElement("Stock", null),
					new XElement("StockLowLevel", null),
					new XElement("StockControl", false),
					new XElement("SalesItem", null),
					new XElement("PurchaseItem", null),
					new XElement("Inactive", null)
					);

				var product2 = new XElement("Product",
					new XElement("ID", 2),
					new XElement("Name", "Shipping"),
					new XElement("CategoryID", null),
					new XElement("Index", null),
					new XElement("Type", 4),
					new XElement("Units", null),
					new XElement("TaxRateID", 1),
					new XElement("TaxRate2ID", 1),
					new XElement("TaxRate3ID", 1),
					new XElement("Description", null),
					new XElement("Price1", null),
					new XElement("Price2", null),
					new XElement("Price3", null),
					new XElement("Price4", null),
					new XElement("Stock", null),
					new XElement("StockLowLevel", null),
					new XElement("StockControl", false),
					new XElement("SalesItem", null),
					new XElement("PurchaseItem", null),
					new XElement("Inactive", null)
					);


				var product3 = new XElement("Product",
					new XElement("ID", 3),
					new XElement("Name", "Stamp Duty"),
					new XElement("CategoryID", null),
					new XElement("Index", null),
					new XElement("Type", 3),
					new XElement("Units", null),
					new XElement("TaxRateID", 1),
					new XElement("TaxRate2ID", 1),
					new XElement("TaxRate3ID", 1),
					new XElement("Description", null),
					new XElement("Price1", null),
					new XElement("Price2", null),
					new XElement("Price3", null),
					new XElement("Price4", null),
					new XElement("Stock", null),
					new XElement("StockLowLevel", null),
					new XElement("StockControl", false),
					new XElement("SalesItem", null),
					new XElement("PurchaseItem", null),
					new XElement("Inactive", null)
					);


				// The three seeded elements become the document's products, and saving at once
				// means later constructions find the file and skip seeding.
				CreateXDocument("Products", "products list", product1, product2, product3);
				SaveChanges();
			}
		}

		public IEnumerable<ProductModel> Collection
		{
			get
			{
				// Always null; it gives the empty branch of each price conditional the decimal?
				// type.
				decimal? PriceTempValue = null;

				// The query is deferred, so each enumeration re-reads the current document,
				// including unsaved edits, and any parse error surfaces while enumerating rather
				// than here.
				var products = from p in DocumentXML.Root.Elements("Product")
							   select new ProductModel
							   {
								   // ID, Name, Index, Type, Units, TaxRateID, Description and
								   // Price1 to Price4 are read without an existence check, so a
								   // record lacking one fails; the rest fall back when missing:
								   // TaxRate2ID and TaxRate3ID to 1, StockControl and SalesItem to
								   // true, PurchaseItem to false, the others to null.
								   Id = int.Parse(p.Element("ID").Value),
								   Name = p.Element("Name").Value,
								   CategoryId = (p.Descendants("CategoryID").Any()) ? CategoryIdVersion(p.Element("CategoryID").Value) : null,
								   Code = p.Element("Index").Value,
								   TypeId = int.Parse(p.Element("Type").Value),
								   Units = p.Element("Units").Value,
								   TaxRateId = int.Parse(p.Element("TaxRateID").Value),
								   TaxRate2Id = (p.Descendants("TaxRate2ID").Any()) ? int.Parse(p.Element("TaxRate2ID").Value) : 1,
								   TaxRate3Id = (p.Descendants("TaxRate3ID").Any()) ? int.Parse(p.Element("TaxRate3ID").Value) : 1,
								   Description = p.Element("Description").Value,
								   Price1 = (!string.IsNullOrEmpty(p.Element("Price1").Value)) ? (decimal?)decimal.Parse(p.Element("Price1").Value, CultureInfo.InvariantCulture) : PriceTempValue,
								   Price2 = (!string.IsNullOrEmpty(p.Element("Price2").Value)) ? (decimal?)decimal.Parse(p.Element("Price2").Value, CultureInfo.InvariantCulture) : PriceTempValue,
								   Price3 = (!string.IsNullOrEmpty(p.Element("Price3").Value)) ? (decimal?)decimal.Parse(p.Element("Price3").Value, CultureInfo.InvariantCulture) : PriceTempValue,
								   Price4 = (!string.IsNullOrEmpty(p.Element("Price4").Value)) ? (decimal?)decimal.Parse(p.Element("Price4").Value, CultureInfo.InvariantCulture) : PriceTempValue,
								   Stock = (p.Descendants("Stock").Any() && !string.IsNullOrEmpty(p.Element("Stock").Value)) ? (decimal?)decimal.Parse(p.Element("Stock").Value, CultureInfo.InvariantCulture) : null,
								   StockLowLevel = (p.Descendants("StockLowLevel").Any() && !string.IsNullOrEmpty(p.Element("StockLowLevel").Value)) ? (decimal?)decimal.Parse(p.Element("StockLowLevel").Value, CultureInfo.InvariantCulture) : null,
								   StockControl = (p.Descendants("StockControl").Any() && !string.IsNullOrEmpty(p.Element("StockControl").Value)) ? bool.Parse(p.Element("StockControl").Value) : true,
								   SalesItem = (p.Descendants("SalesItem").Any() && !string.IsNullOrEmpty(p.Element("SalesItem").Value)) ? bool.Parse(p.Element("SalesItem").Value) : true,
								   PurchaseItem = (p.Descendants("PurchaseItem").Any() && !string.IsNullOrEmpty(p.Element("PurchaseItem").Value)) ? bool.Parse(p.Element("PurchaseItem").Value) : false,
								   Inactive = (p.Descendants("Inactive").Any() && !string.IsNullOrEmpty(p.Element("Inactive").Value)) ? (bool?)bool.Parse(p.Element("Inactive").Value) : null,
								   ExpiryDate = (p.Descendants("ExpiryDate").Any() && !string.IsNullOrEmpty(p.Element("ExpiryDate").Value)) ? DateTime.Parse(p.Element("ExpiryDate").Value, CultureInfo.GetCultureInfo("en-GB").DateTimeFormat) : (DateTime?)null,
								   BatchNo = (p.Descendants("BatchNo").Any() && !string.IsNullOrEmpty(p.Element("BatchNo").Value)) ? p.Element("BatchNo").Value : null

							   };
				return products;
			}
		}

		public void Add(ProductModel p)
		{
			var product = new XElement("Product");

			// The ID is assigned into p as well as into the element, so the caller's model holds
			// the same ID that gets stored.
			product.Add(new XElement("ID", p.Id = GetLastId));
			product.Add(new XElement("Name", p.Name));
			product.Add(new XElement("CategoryID", p.CategoryId));
			product.Add(new XElement("Index", p.Code));
			product.Add(new XElement("Type", p.TypeId));
			product.Add(new XElement("Units", p.Units));
			product.Add(new XElement("TaxRateID", p.TaxRateId));
			product.Add(new XElement("TaxRate2ID", p.TaxRate2Id));
			product.Add(new XElement("TaxRate3ID", p.TaxRate3Id));
			product.Add(new XElement("Description", p.Description));
			product.Add(new XElement("Price1", p.Price1));
			product.Add(new XElement("Price2", p.Price2));
			product.Add(new XElement("Price3", p.Price3));
			product.Add(new XElement("Price4", p.Price4));
			product.Add(new XElement("Stock", p.Stock));
			product.Add(new XElement("StockLowLevel", p.StockLowLevel));
			product.Add(new XElement("StockControl", p.StockControl));
			product.Add(new XElement("SalesItem", p.SalesItem));
			product.Add(new XElement("PurchaseItem", p.PurchaseItem));
			product.Add(new XElement("Inactive", p.Inactive));
			// ExpiryDate and BatchNo are left out entirely when null, which Collection reads back
			// as null.
			if (p.ExpiryDate != null)
				product.Add(new XElement("ExpiryDate", p.ExpiryDate));
			if (p.BatchNo != null)
				product.Add(new XElement("BatchNo", p.BatchNo));

			// The new element exists only in memory until SaveChanges runs.
			DocumentXML.Root.Add(product);
		}

		private int? CategoryIdVersion(string element)
		{
			// Null or empty text gives null; otherwise the text must be an integer, as "7" gives
			// 7.
			return !string.IsNullOrEmpty(element) ? int.Parse(element) : (int?)null;
		}

		public void Update(ProductModel p)
		{
			// IDs are matched as text against p.Id.ToString(), so a stored "07" would not match 7;
			// only the first match is updated, and no match means nothing changes.
			IEnumerable<XElement> products = from c in DocumentXML.Root.Elements("Product")
											 where c.Element("ID").Value == p.Id.ToString()
											 select c;

			if (products.Any())
			{
				var product = products.First();

				product.SetElementValue("Name", p.Name ?? string.Empty);
				// CategoryID is optional for Collection, so it is appended when absent; a null
				// category is stored as empty, which CategoryIdVersion reads as null.
				if (product.Descendants("CategoryID").Any())
					product.SetElementValue("CategoryID", p.CategoryId.HasValue ? p.CategoryId.ToString() : string.Empty);
				else product.Add(new XElement("CategoryID", p.CategoryId.HasValue ? p.CategoryId.ToString() : string.Empty));
				// Null strings become empty because SetElementValue with null removes the element,
				// and Collection needs Index, Units and Description present.
				product.SetElementValue("Index", p.Code == null ? string.Empty : p.Code);
				product.SetElementValue("Type", p.TypeId);
				product.SetElementValue("Units", p.Units == null ? string.Empty : p.Units);
				product.SetElementValue("TaxRateID", p.TaxRateId);
				product.SetElementValue("Description", p.Description == null ? string.Empty : p.Description);

				// A null price is written as empty text rather than removed, keeping the element
				// Collection requires while still reading back as null.
				if (p.Price1 != null)
					product.SetElementValue("Price1", p.Price1);
				else
					product.SetElementValue("Price1", string.Empty);

				if (p.Price2 != null)
					product.SetElementValue("Price2", p.Price2);
				else
					product.SetElementValue("Price2", string.Empty);

				if (p.Price3 != null)
					product.SetElementValue("Price3", p.Price3);
				else
					product.SetElementValue("Price3", string.Empty);

				if (p.Price4 != null)
					product.SetElementValue("Price4", p.Price4);
				else
					product.SetElementValue("Price4", string.Empty);

				// Stock, StockLowLevel, StockControl, Inactive, ExpiryDate and BatchNo are written
				// only when non-null, so a null in the model leaves the stored value as it was.
				if (p.Stock != null)
				{
					UpdateElement(product, "Stock", p.Stock);
				}

				if (p.StockLowLevel != null)
				{
					UpdateElement(product, "StockLowLevel", p.StockLowLevel);
				}

				if (p.StockControl != null)
				{
					UpdateElement(product, "StockControl", p.StockControl);
				}

				// The tax rate IDs and the sales and purchase flags are always written.
				UpdateElement(product, "TaxRate2ID", p.TaxRate2Id);

				UpdateElement(product, "TaxRate3ID", p.TaxRate3Id);

				UpdateElement(product, "SalesItem", p.SalesItem);

				UpdateElement(product, "PurchaseItem", p.PurchaseItem);

				if (p.Inactive != null)
				{
					UpdateElement(product, "Inactive", p.Inactive);
				}

				if (p.ExpiryDate != null)
				{
					UpdateElement(product, "ExpiryDate", p.ExpiryDate);
				}

				if (p.BatchNo != null)
				{
					UpdateElement(product, "BatchNo", p.BatchNo);
				}
			}
		}

		public void Delete(ProductModel product)
		{
			// Single throws when no product, or more than one, has this ID; the search covers all
			// descendants, not only the root's children, and the removal is in memory until saved.
			var productToDelete = (from p in DocumentXML.Descendants("Product")
								   where p.Element("ID").Value == product.Id.ToString()
								   select p).Single();
			productToDelete.Remove();
		}

		private void FixTaxRate()
		{
			// The list is built first, then every product whose TaxRate2ID is "0" gets both
			// TaxRate2ID and TaxRate3ID set to "1", the value Collection uses when those elements
			// are missing.
			List<XElement> productEmptyTax = (from p in DocumentXML.Descendants("Product")
											  where p.Descendants("TaxRate2ID").Any() && p.Element("TaxRate2ID").Value == "0"
											  select p).ToList();

			foreach (XElement p in productEmptyTax)
			{
				p.Element("TaxRate2ID").Value = "1";
				p.Element("TaxRate3ID").Value = "1";
			}
		}

		/// <summary>
		/// Writes every pending Add, Update and Delete through the base class in one call.
		/// </summary>
		public void SaveChanges()
		{
			SaveDocument();
		}
	}
}
