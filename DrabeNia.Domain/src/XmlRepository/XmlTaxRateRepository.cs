/*
 * Keeps tax rates as TaxRate elements in an XML document with a TaxRates root. When the file is
 * missing, the constructor passes one seed rate to CreateXDocument: ID 1, named N/A, with rate 0
 * and active. Collection, Add, Update and Delete work on DocumentXML in memory, and SaveChanges
 * hands it to SaveDocument.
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
    public class XmlTaxRateRepository : BaseXMLCompanyPath, IRepository<TaxRateModel>
    {
        public XmlTaxRateRepository(IPaths paths) : base(paths, Settings.Default.TaxRatesFileName, "TaxRate")
        {
            if (!FileExists())
            {
                var first = new XElement("TaxRate",
                                new XElement("ID", 1),
                                new XElement("Name", "N/A"),
                                new XElement("Rate", 00),
                                new XElement("IsActive", true)
                                );
                CreateXDocument("TaxRates", "tax list", first);
            }
        }

        public IEnumerable<TaxRateModel> Collection
        {
            get
            {
                // Rate is parsed with the invariant culture, and an element with no IsActive reads
                // as active. The query re-reads the document on each enumeration.
                var prices = from t in DocumentXML.Root.Elements("TaxRate")
                             select new TaxRateModel
                             {
                                 Id = int.Parse(t.Element("ID").Value),
                                 Name = t.Element("Name").Value,
                                 Rate = decimal.Parse(t.Element("Rate").Value, CultureInfo.InvariantCulture),
                                 IsActive = t.Descendants("IsActive").Any() ? bool.Parse(t.Element("IsActive").Value) : true
                             };
                return prices;
            }
        }

        public void Add(TaxRateModel taxRate)
        {
            // The value of GetLastId is written back to taxRate.Id, so the caller sees the id that
            // was stored.
            DocumentXML.Root.Add(new XElement("TaxRate", new XElement("ID", taxRate.Id = GetLastId),
                    new XElement("Name", taxRate.Name),
                    new XElement("Rate", taxRate.Rate),
                    new XElement("IsActive", taxRate.IsActive)
                    ));
        }


        public void Update(TaxRateModel c)
        {

            // An unknown Id changes nothing, and duplicate Ids update only the first match.
            // IsActive goes through UpdateElement, as in the salesmen repository.
            var source = DocumentXML.Root.Elements("TaxRate").Where(e => e.Element("ID").Value == c.Id.ToString());
            if (source.Any())
            {
                var element = source.First();
                element.SetElementValue("Name", c.Name);
                element.SetElementValue("Rate", c.Rate);
                UpdateElement(element, "IsActive", c.IsActive);
            }
        }

        public void Delete(TaxRateModel taxRate)
        {
            // Single throws unless exactly one TaxRate has this Id. The seed rate created by the
            // constructor is deleted like any other.
            var source = DocumentXML.Descendants("TaxRate").Single(c => c.Element("ID").Value == taxRate.Id.ToString());
            source.Remove();
        }

        public void SaveChanges()
        {
            SaveDocument();
        }
    }
}
