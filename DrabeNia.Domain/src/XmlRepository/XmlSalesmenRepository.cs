/*
 * Keeps salespeople as Salesman elements in an XML document, which is created with a Salesperson
 * root when the file is missing. Collection maps each element to SalesmanModel, Add, Update and
 * Delete edit DocumentXML in memory, and SaveChanges passes the result to SaveDocument.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.Properties;
using System.Xml.Linq;
using DrabeNia.Shared;

namespace DrabeNia.Domain.XmlRepository
{
    public class XmlSalesmenRepository : BaseXMLCompanyPath, IRepository<SalesmanModel>
    {
        public XmlSalesmenRepository(IPaths paths) : base(paths, Settings.Default.SalespersonFileName, "Salesman")

        {
            if (!FileExists())
            {
                CreateXDocument("Salesperson", "salesperson list");
            }
        }

        public IEnumerable<SalesmanModel> Collection
        {
            get
            {
                // An element without IsActive reads as active. The query is deferred and re-reads
                // the document on each enumeration.
                var contractors = from s in DocumentXML.Root.Elements("Salesman")
                                  select new SalesmanModel
                                  {
                                      Id = int.Parse(s.Element("ID").Value),
                                      Name = s.Element("Name").Value,
                                      IsActive = s.Descendants("IsActive").Any() ? bool.Parse(s.Element("IsActive").Value) : true,
                                  };
                return contractors;
            }
        }

        public void Add(SalesmanModel salesman)
        {
            // The id from GetLastId is stored on the model as it is written. IsActive is always
            // written, so new records do not depend on the missing-element default.
            DocumentXML.Root.Add(new XElement("Salesman",
                                new XElement("ID", salesman.Id = GetLastId),
                                new XElement("Name", salesman.Name),
                                new XElement("IsActive", salesman.IsActive)
                                ));
        }

        public void Update(SalesmanModel c)
        {
            // An unknown Id is silently ignored, and if several elements share the Id, only the
            // first is changed.
            var source = DocumentXML.Root.Elements("Salesman").Where(e => e.Element("ID").Value == c.Id.ToString());
            if (source.Any())
            {
                var element = source.First();
                element.SetElementValue("Name", c.Name);
                UpdateElement(element, "IsActive", c.IsActive);
            }
        }

        public void Delete(SalesmanModel salesman)
        {
            // Single throws when the Id matches no element or more than one.
            var source = DocumentXML.Descendants("Salesman").Single(c => c.Element("ID").Value == salesman.Id.ToString());
            source.Remove();
        }

       
        public void SaveChanges()
        {
            SaveDocument();
        }
    }
}
