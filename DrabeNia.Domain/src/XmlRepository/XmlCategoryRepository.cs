/*
 * Reads and writes category records in a per-company XML document whose root holds Category
 * elements, each with ID, TypeID, Name and ShortName children. The constructor creates the
 * document when the file is missing. Collection maps the elements to CategoryModel, while Add,
 * Update and Delete edit only the in-memory document until SaveChanges is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DrabeNia.Shared;
using DrabeNia.Data.Model;

using DrabeNia.Data;

namespace DrabeNia.Domain.XmlRepository
{
    /// <summary>
    /// Categories are kept per company folder, each with a numeric ID taken from GetLastId.
    /// </summary>
    public class XmlCategoryRepository : BaseXMLCompanyPath, IRepository<CategoryModel>
    {
        public XmlCategoryRepository(IPaths paths)
            : base(paths, Properties.Settings.Default.CategoryFileName, "Category")
        {
            // Only a missing file gets a fresh "Categories" root; an existing file is left as it
            // is.
            if (!FileExists())
            {
                CreateXDocument("Categories", "category list");
            }
        }

        public IEnumerable<CategoryModel> Collection
        {
            get
            {
                var models = from c in DocumentXML.Root.Elements("Category")
                             select new CategoryModel()
                             {
                                 // ID and Name must exist on every record, while TypeID falls back
                                 // to 1 and ShortName to empty text, so an element holding only ID
                                 // 4 and Name "Rent" loads with TypeId 1 and an empty ShortName.
                                 Id = int.Parse(c.Element("ID").Value),
                                 TypeId = c.Descendants("TypeID").Any() ? int.Parse(c.Element("TypeID").Value) : 1,
                                 Name = c.Element("Name").Value,
                                 ShortName = c.Descendants("ShortName").Any() ? c.Element("ShortName").Value : string.Empty
                             };
                return models;
            }
        }

        public void Add(CategoryModel category)
        {
            // The new ID is written into the caller's model as well as the element, and a null
            // ShortName becomes an empty element that Collection reads back as empty text.
            DocumentXML.Root.Add(new XElement("Category",
                            new XElement("ID", category.Id = GetLastId),
                            new XElement("TypeID", category.TypeId),
                            new XElement("Name", category.Name),
                            new XElement("ShortName", category.ShortName)));
        }

        public void Update(CategoryModel category)
        {
            var categoryElements = DocumentXML.Root.Elements("Category")
                                    .Where((c) => c.Element("ID").Value == category.Id.ToString());
            // An ID with no match is ignored without error, unlike Delete.
            if (categoryElements.Any())
            {
                XElement updateRecord = categoryElements.First();
                UpdateElement(updateRecord, "TypeID", category.TypeId);
                // Name is set directly, while TypeID and ShortName go through UpdateElement so
                // older entries lacking them get the element added.
                updateRecord.SetElementValue("Name", category.Name);
                UpdateElement(updateRecord, "ShortName", category.ShortName);
            }

        }

        public void Delete(CategoryModel category)
        {
            // Single throws when the ID is absent or duplicated, so deleting an unknown category
            // fails rather than being ignored.
            DocumentXML.Descendants("Category")
                            .Single((c) => c.Element("ID").Value == category.Id.ToString())
                            .Remove();
        }

        /// <summary>
        /// Edits from Add, Update and Delete are persisted only through this call.
        /// </summary>
        public void SaveChanges() => SaveDocument();
    }
}
