using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Shared;

namespace DrabeNia.Domain.Concrete
{
    /// <summary>
    /// <see cref="ISalesmanRepository"/> XML Class
    /// </summary>
    public class XmlSalesmenRepository : BaseXML, ISalesmanRepository
    {
        /// <summary>
        /// Per instance, unlike the purchase store; two instances would each count from the file
        /// and could hand out the same ID.
        /// </summary>
        private int lastId;
        private IEnumerable<SalesmanModel> collection;
        private XDocument salesmanXml;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSalesmenRepository"/> class.
        /// </summary>
        /// <param name="paths">An <see cref="IPaths"/> object containing paths of files.</param>
        public XmlSalesmenRepository(IPaths paths)
            : base(paths, Properties.Settings.Default.SalespersonFileName)
        {
            // Creates the file with an empty Salesperson root when missing, so loading always
            // succeeds.
            if (!FileExists())
            {
                salesmanXml = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("salesperson"),
                    new XElement("Salesperson"));

                SaveChanges();
            }

            salesmanXml = LoadDocument();

            // Uses the last Salesman element in document order, not the highest ID.
            var lastSalesmanID = (from s in salesmanXml.Root.Elements("Salesman")
                                  select s.Element("ID").Value).LastOrDefault();

            if (lastSalesmanID != null)
                lastId = int.Parse(lastSalesmanID);
        }

        /// <summary>
        /// Gets the <see cref="SalesmanModel"/> collection.
        /// </summary>
        /// <value>The collection of <see cref="SalesmanModel"/>.</value>
        public IEnumerable<SalesmanModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    collection = from s in SalesmanXML.Root.Elements("Salesman")

                                 select new SalesmanModel
                                 {
                                     Id = int.Parse(s.Element("ID").Value),
                                     Name = s.Element("Name").Value,
                                     IsActive = s.Descendants("IsActive").Any() ? bool.Parse(s.Element("IsActive").Value) : true
                                 };
                }

                // Sorted by ID on every read; the underlying query stays deferred, so it reflects
                // later changes.
                return collection.OrderBy(s => s.Id);
            }
        }

        /// <summary>
        /// Gets the SalesmanXml.
        /// </summary>
        /// <value>The salesman XML.</value>
        public XDocument SalesmanXML
        {
            get
            {
                return salesmanXml;
            }
        }

        /// <summary>
        /// Adds the specified new sales item.
        /// </summary>
        /// <param name="salesman">The <see cref="SalesmanModel"/> to add.</param>
        public void Add(SalesmanModel salesman)
        {
            SalesmanXML.Root.Add(new XElement("Salesman",
                                      new XElement("ID", salesman.Id = ++lastId),
                                      new XElement("Name", salesman.Name),
                                      new XElement("IsActive", salesman.IsActive)));
        }

        /// <summary>
        /// Updates the specified sales item.
        /// </summary>
        /// <param name="salesman">The <see cref="SalesmanModel"/> to be updated.</param>
        public void Update(SalesmanModel salesman)
        {
            var update = from s in SalesmanXML.Root.Elements("Salesman")
                         where s.Element("ID").Value == salesman.Id.ToString()
                         select s;

            // An unknown ID is ignored here, while Delete throws for one.
            if (update.Any())
            {
                var updated = update.First();

                updated.SetElementValue("Name", salesman.Name);
                UpdateElement(updated, "IsActive", salesman.IsActive);
            }
        }

        /// <summary>
        /// Deletes the specified salesman.
        /// </summary>
        /// <param name="salesman">The <see cref="SalesmanModel"/> to be removed from the file.</param>
        public void Delete(SalesmanModel salesman)
        {
            // Throws unless exactly one salesman has this ID; nothing else is removed with it.
            XElement oldSalesman =
                   (from c in SalesmanXML.Descendants("Salesman")
                    where c.Element("ID").Value == salesman.Id.ToString()
                    select c).Single();

            oldSalesman.Remove();
        }

        /// <summary>
        /// SaveChanges
        /// </summary>
        public void SaveChanges()
        {
            SaveDocument(salesmanXml);
        }
    }
}
