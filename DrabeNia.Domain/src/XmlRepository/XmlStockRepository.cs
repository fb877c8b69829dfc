/*
 * Keeps stock records as child elements of an XML document's root, each with ID, ProductId, Amount
 * and BatchNo children. The constructor creates the document when its file is missing. Collection,
 * Add, Update and Delete read and edit the in-memory document, and the file changes only when
 * SaveChanges is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.Properties;
using DrabeNia.Shared;

namespace DrabeNia.Domain.XmlRepository
{
    public class XmlStockRepository : BaseXMLCompanyPath, IRepository<StockModel>
    {

        public XmlStockRepository(IPaths paths) : base(paths, Settings.Default.InventoryFileName, "Stock")
        {
            if (!FileExists())
                CreateXDocument("Inventory", "inventory list");
        }

        public IEnumerable<StockModel> Collection
        {
            get
            {
                // The query is deferred, so each enumeration reads the document as it is then.
                // Parse throws if a child element is missing or malformed.
                IEnumerable<StockModel> stock = from s in DocumentXML.Root.Elements(elementName)
                    select new StockModel
                    {
                        Id = int.Parse(s.Element("ID").Value),
                        ProductId = int.Parse(s.Element("ProductId").Value),
                        Amount = decimal.Parse(s.Element("Amount").Value, CultureInfo.InvariantCulture),
                        BatchNo = s.Element("BatchNo").Value
                    };

                return stock;
            }
        }

        public void Add(StockModel stock)
        {
            DocumentXML.Root.Add(
                new XElement(elementName,
                new XElement("ID", stock.Id = GetLastId),
                new XElement("ProductId", stock.ProductId),
                new XElement("Amount", stock.Amount),
                new XElement("BatchNo", stock.BatchNo)));
        }

        public void Update(StockModel stock)
        {
            // Records are matched by comparing the ID text with Id.ToString(). ProductId is never
            // changed here, and an unknown Id changes nothing.
            IEnumerable<XElement> company = from c in DocumentXML.Root.Elements("Stock")
                where c.Element("ID").Value == stock.Id.ToString()
                select c;

            if (company.Any())
            {
                var currentElement = company.First();
                currentElement.SetElementValue("Amount", stock.Amount);
                currentElement.SetElementValue("BatchNo", stock.BatchNo);
            }
        }

        public void Delete(StockModel stock)
        {
            // An Id of 0 removes every Stock element whose ProductId matches, wherever it is in
            // the document.
            if (stock.Id == 0)
            {
                IEnumerable<XElement> stockIN = from i in DocumentXML.Descendants("Stock")
                    where i.Element("ProductId").Value == stock.ProductId.ToString()
                    select i;
                stockIN.Remove();
            }
            else
            {
                // Single throws unless exactly one Stock element has this ID.
                DocumentXML.Descendants("Stock").Single(p => p.Element("ID").Value ==
                                                             stock.Id.ToString()).Remove();
            }
        }

        public void SaveChanges()
        {
            SaveDocument();
        }
    }
}
