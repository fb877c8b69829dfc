/*
 * Stores categories in one XML file, one Category element each with ID, TypeID, Name and
 * ShortName. The constructor loads the file, or writes an empty Categories root at once when the
 * load returns null, then sets lastId from the last Category. Collection is a cached lazy query
 * over the document, so it reflects Add, Update and Delete. Those methods change only the document
 * in memory until SaveChanges writes it out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DrabeNia.Data.Repository;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Shared;

namespace DrabeNia.Domain.Concrete
{
    public class XmlCategoryRepository : BaseXML, ICategoryRepository
    {
        private IEnumerable<CategoryModel> collection;

        private XDocument categoryXML;

        /// <summary>
        /// Highest id given out so far; it belongs to this instance, and the
        /// constructor sets it from the document.
        /// </summary>
        private int lastId = 0;

        public XmlCategoryRepository(IPaths paths) : base(paths, Properties.Settings.Default.CategoryFileName)
        { 
            categoryXML = LoadDocument();

            if (categoryXML == null)
            {
                categoryXML = new XDocument(
                   new XDeclaration("1.0", "utf-8", "yes"),
                   new XComment("categories list"),
                   new XElement("Categories"));

                SaveChanges();
            }

             // The id is taken from the last Category in document order, not the largest one. For
             // example, with ids 3, 7, 5 the next Add gives out 6.
             string s = categoryXML.Root.Elements("Category").Select(c => c.Element("ID").Value).LastOrDefault();

             // With no Category elements lastId stays 0, so the first Add gives out id 1.
             if (s != null) lastId = int.Parse(s);
        }
        public IEnumerable<CategoryModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // A missing TypeID reads as 1 (Product) and a missing ShortName as empty,
                    // while a missing ID or Name throws; each enumeration builds new CategoryModel
                    // objects, so edits to them persist only through Update.
                    collection = CategoryXML.Root.Elements("Category").Select(c => new CategoryModel()
                    {
                        Id = int.Parse(c.Element("ID").Value),
                        TypeId = c.Descendants("TypeID").Any() ? int.Parse((c.Element("TypeID").Value)) : 1,
                        Name = c.Element("Name").Value,
                        ShortName = c.Descendants("ShortName").Any() ? c.Element("ShortName").Value : string.Empty,
                    });
                }

                return collection;
            }
        }

        public XDocument CategoryXML
        {
            get { return categoryXML; }
        }
        public void Add(CategoryModel category)
        {
            // The assignment writes the new id back into the caller's model as well as into the
            // XML.
            CategoryXML.Root.Add(new XElement("Category",
                new XElement("ID", category.Id = ++lastId),
                new XElement("TypeID", category.TypeId),
                new XElement("Name", category.Name),
                new XElement("ShortName", category.ShortName)
               ));
        }
      
        public void Update(CategoryModel category)
        {
            // Ids are compared as strings, and with no match Update changes nothing and adds no
            // category.
            IEnumerable<XElement> categoryNode = CategoryXML.Root.Elements("Category").Where(c => c.Element("ID").Value == category.Id.ToString());

            if (categoryNode.Any())
            {
                XElement element = categoryNode.First();

                UpdateElement(element, "TypeID", category.TypeId);
                element.SetElementValue("Name", category.Name);
                UpdateElement(element, "ShortName", category.ShortName);
            }
        }
      
        public void Delete(CategoryModel category)
        {
            // Single throws when no category has that id, or when more than one does.
            CategoryXML.Descendants("Category").Single(c => c.Element("ID").Value == category.Id.ToString()).Remove();
        }

        public void SaveChanges()
        {
            SaveDocument(categoryXML);
        }
    }
}
