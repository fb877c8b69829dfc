/*
 * Keeps supplier prices as Supplier elements in an XML document with a Suppliers root that is
 * created when the file is missing. Each element links a CustomerId and a ProductId to a cost.
 * Collection reads them, Add and Update work on one element chosen by Id, and Delete removes
 * groups of elements by customer or by product rather than by Id. Edits stay in DocumentXML until
 * SaveChanges.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.Properties;
using System.Xml.Linq;
using DrabeNia.Shared;

namespace DrabeNia.Domain.XmlRepository
{
    public class XmlSupplierRepository : BaseXMLCompanyPath, IRepository<SupplierModel>
    {
        public XmlSupplierRepository(IPaths paths) : base(paths, Settings.Default.SuppliersFileName, "Supplier")
        {
            if (!FileExists())
            {
                CreateXDocument("Suppliers", "suppliers list");
            }
        }

        public IEnumerable<SupplierModel> Collection
        {
            get
            {
                // Cost comes from the Price element and is parsed with the invariant culture,
                // matching the decimal form that XElement writes in Add.
                var prices = from s in DocumentXML.Root.Elements("Supplier")
                             select new SupplierModel
                             {
                                 Id = int.Parse(s.Element("ID").Value),
                                 CustomerId = int.Parse(s.Element("CustomerId").Value),
                                 ProductId = int.Parse(s.Element("ProductId").Value),
                                 Cost = decimal.Parse(s.Element("Price").Value, CultureInfo.InvariantCulture)
                             };
                return prices;
            }
        }

        public void Add(SupplierModel supplier)
        {
            DocumentXML.Root.Add(new XElement("Supplier", new XElement("ID", supplier.Id = GetLastId),
                    new XElement("CustomerId", supplier.CustomerId),
                    new XElement("ProductId", supplier.ProductId),
                    new XElement("Price", supplier.Cost)
                    ));
        }

        public void Update(SupplierModel supplier)
        {
            // A missing Id is ignored, and when Ids are duplicated, only the first element is
            // updated.
            var source = DocumentXML.Root.Elements("Supplier").Where(e => e.Element("ID").Value == supplier.Id.ToString());
            if (source.Any())
            {
                var element = source.First();
                element.SetElementValue("CustomerId", supplier.CustomerId);
                element.SetElementValue("ProductId", supplier.ProductId);
                element.SetElementValue("Price", supplier.Cost);
            }
        }

        public void Delete(SupplierModel supplier)
        {
            // Deletion is keyed by whichever of CustomerId or ProductId is non-zero, and Id is not
            // used. With CustomerId 7 and ProductId 0, every Supplier whose CustomerId is 7 is
            // removed. When both are non-zero, or both are zero, nothing is removed.
            if (supplier.CustomerId != 0 && supplier.ProductId == 0)
            {
                DocumentXML.Descendants("Supplier").Where(c => c.Element("CustomerId").Value == supplier.CustomerId.ToString()).Remove();
            }
            else if (supplier.CustomerId == 0 && supplier.ProductId != 0)
            {
                DocumentXML.Descendants("Supplier").Where(c => c.Element("ProductId").Value == supplier.ProductId.ToString()).Remove();
            }
        }

        public void SaveChanges()
        {
            SaveDocument();
        }
    }
}
