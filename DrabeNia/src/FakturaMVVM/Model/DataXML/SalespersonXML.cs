/*
 * Manages salespeople, each with an ID, a name and a default flag, in an XML document held per
 * instance rather than statically. The parameterless constructor loads or creates the file under
 * the company folder and seeds the ID counter; the other constructor wraps a document passed in.
 * Add clears any existing default before appending a new default entry. Edits reach the file only
 * through a save flag or SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class SalespersonXML
    {
        /// <summary>
        /// Per-instance counter, so two instances over the same file each count on from the value
        /// they loaded.
        /// </summary>
        private int lastId;
        private string path;
        private IEnumerable<Salesman> collection;
        private XDocument salesmanXml;

        public IEnumerable<Salesman> Collection
        {
            get
            {
                if (collection == null)
                {
                    collection = from s in SalesmanXML.Root.Elements(XName.Get("Salesman"))
                                 select new Salesman
                                 {
                                     ID = int.Parse(s.Element(XName.Get("ID")).Value),
                                     Name = s.Element(XName.Get("Name")).Value,
                                     IsDefault = bool.Parse(s.Element(XName.Get("IsDefault")).Value)
                                 };
                }

                // Sorted by ID on each read; the cached query re-reads the document, so later
                // changes appear.
                return collection.OrderBy(s => s.ID);
            }
        }

        public XDocument SalesmanXML
        {
            get { return salesmanXml; }
        }

        public SalespersonXML()
        {
            path = Path.Combine(Configuration.CompanyPath, FakturaMVVM.Properties.Settings.Default.SalespersonFileName);
            if (!File.Exists(path))
            {
                salesmanXml = GetNewSalespersonXml();
                salesmanXml.Save(path);
            }

            salesmanXml = XDocument.Load(path);
            var item = (from s in salesmanXml.Root.Elements(XName.Get("Salesman"))
                        select s.Element(XName.Get("ID")).Value).LastOrDefault();

            // Seeds the counter from the last Salesman in document order: IDs 1, 3 give 3, and the
            // next Add assigns 4. An empty list keeps 0.
            if (item != null)
                lastId = int.Parse(item);
        }

        public SalespersonXML(XDocument salespersonXml)
        {
            // Only the document is set here; lastId keeps its default of 0, so the first Add
            // assigns ID 1.
            this.salesmanXml = salespersonXml;
        }

        public void ChangeDefault()
        {
            // Exact text match on "true", which is how Add and Update write a true bool. Other
            // spellings such as "True" are left as they are.
            var all = from s in salesmanXml.Root.Elements(XName.Get("Salesman"))
                      where s.Element(XName.Get("IsDefault")).Value == "true"
                      select s;

            foreach (var s in all)
            {
                s.Element(XName.Get("IsDefault")).Value = "false";
            }
        }

        public static XDocument GetNewSalespersonXml()
        {
            return new XDocument
                (
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("salesperson"),
                    new XElement(XName.Get("Salesperson"))
                );
        }

        public void Add(Salesman salesman, bool save = false)
        {
            // Clearing before appending leaves the new entry as the only one stored as "true".
            if (salesman.IsDefault)
                ChangeDefault();

            SalesmanXML.Root.Add(new XElement(XName.Get("Salesman"),

                new XElement(XName.Get("ID"),
                    salesman.ID = ++lastId),
                new XElement(XName.Get("Name"), salesman.Name),
                new XElement(XName.Get("IsDefault"), salesman.IsDefault)));

            if (save)
            {
                SaveChanges();
            }
        }

        public IEnumerable<Salesman> Load(int Id)
        {
            return from s in Collection
                   where s.ID == Id
                   select s;
        }

        public void Update(Salesman c, bool save = false)
        {
            IEnumerable<XElement> salesmanCollection =
              from e in SalesmanXML.Root.Elements("Salesman")
              where e.Element("ID").Value == c.ID.ToString()
              select e;

            if (salesmanCollection.Any())
            {
                XElement salesman = salesmanCollection.First();

                salesman.SetElementValue(XName.Get("Name"), c.Name);
                // Unlike Add, Update does not call ChangeDefault, so setting IsDefault here leaves
                // the other entries' flags untouched.
                salesman.SetElementValue(XName.Get("IsDefault"), c.IsDefault);

            }

            if (save)
            {
                SaveChanges();
            }
        }

        public bool Remove(Salesman salesman, bool saveChanges = false)
        {
            // Throws InvalidOperationException unless exactly one Salesman has this ID; otherwise
            // it removes that element and returns true.
            SalesmanXML.Descendants(XName.Get("Salesman")).Single(c => c.Element(XName.Get("ID")).Value == salesman.ID.ToString()).Remove();

            if (saveChanges)
            {
                SaveChanges();
            }
            return true;
        }

        public void SaveChanges()
        {
            SalesmanXML.Save(path);
        }
    }
}
