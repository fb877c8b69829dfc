/*
 * Keeps the category list, each entry with an ID, a name and a short name, as one XML document
 * shared by all instances. The static constructor loads it from the company folder and first
 * creates an empty file if none exists. Add, Update and Remove change the document in memory and
 * write the file only when their save flag is set or SaveChanges is called. New IDs come from a
 * shared counter seeded from the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class CategoriesXML
    {
        private static int lastId;
        private static string path;
        private IEnumerable<Category> collection;
        private static XDocument categoryXML;

        public IEnumerable<Category> Collection
        {
            get
            {
                if (collection == null)
                {
                    // This deferred query is built once and cached. Each enumeration builds new
                    // Category objects from the current document, so reading the results twice
                    // gives distinct instances.
                    collection = from cat in CategoryXML.Root.Elements(XName.Get("Category"))
                                 select new Category
                                     (
                                     int.Parse(cat.Element(XName.Get("ID")).Value),
                                     cat.Element(XName.Get("Name")).Value,
                                     cat.Element(XName.Get("ShortName")).Value
                                     );
                }

                return collection;
            }
        }

        public XDocument CategoryXML
        {
            get { return categoryXML; }
        }

        static CategoriesXML()
        {
            path = Path.Combine(Configuration.CompanyPath, FakturaMVVM.Properties.Settings.Default.CategoryFileName);
            if (!File.Exists(path))
            {
                categoryXML = new XDocument
                (
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("categories list"),
                    new XElement(XName.Get("Categories"))
                );

                categoryXML.Save(path);

            }

            categoryXML = XDocument.Load(path);

            var collection = from s in categoryXML.Root.Elements(XName.Get("Category"))
                             select s.Element(XName.Get("ID")).Value;

            // Takes the ID of the last Category in document order, so for IDs 3, 4 the next Add
            // assigns 5. With no categories lastId stays 0, and the first category gets 1.
            string item = collection.LastOrDefault();

            if (item != null)
                lastId = int.Parse(item);
        }

        public void Add(Category category, bool save = false)
        {
            CategoryXML.Root.Add(new XElement(XName.Get("Category"),
                new XElement(XName.Get("ID"), category.ID = ++lastId),
                new XElement(XName.Get("Name"), category.Name),
                new XElement(XName.Get("ShortName"), category.ShortName)));

            if (save)
            {
                SaveChanges();
            }
        }

        public IEnumerable<Category> Load(int Id)
        {
            return from s in Collection
                   where s.ID == Id
                   select s;
        }

        public void Update(Category category, bool save = false)
        {
            IEnumerable<XElement> categoryCollection =
              from c in CategoryXML.Root.Elements("Category")
              where c.Element("ID").Value == category.ID.ToString()
              select c;

            if (categoryCollection.Any())
            {
                XElement editedContractor = categoryCollection.First();
                // Only Name and ShortName change. If no element has this ID nothing changes,
                // though the file is still saved when save is true.
                editedContractor.SetElementValue(XName.Get("Name"), category.Name);
                editedContractor.SetElementValue(XName.Get("ShortName"), category.ShortName);

            }

            if (save)
            {
                SaveChanges();
            }
        }

        public void Remove(Category category, bool saveChanges = false)
        {
            // Throws InvalidOperationException when no Category, or more than one, carries this
            // ID.
            CategoryXML.Descendants(XName.Get("Category")).Single(c => c.Element(XName.Get("ID")).Value == category.ID.ToString()).Remove();

            if (saveChanges)
            {
                SaveChanges();
            }
        }

        public void SaveChanges()
        {
            CategoryXML.Save(path);
        }
    }
}
