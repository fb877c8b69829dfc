/*
 * Keeps tax rates in an XML file under Configuration.CompanyPath. Unlike the payment and product
 * stores, the document and path here are per instance, but lastId is static and shared. When the
 * file is created, the parameterless constructor seeds it with rate 1, named "N/A", at 0 and
 * marked default. Add and Update keep a single default by clearing every IsDefault flag before
 * setting a new one. Collection parses the document lazily and returns rates ordered by ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class TaxRatesXML : BaseXML
    {
        static int lastId;

        string path;

        IEnumerable<TaxRate> collection;
        public IEnumerable<TaxRate> Collection
        {
            get
            {
                if (collection == null)
                {
                    // A missing IsDefault element reads as false. XElement writes booleans as
                    // "true" or "false", which bool.Parse accepts.
                    collection = TaxRatesXml.Root.Elements("TaxRate").
                        Select(t => new TaxRate
                             {
                                 ID = int.Parse(t.Element("ID").Value),
                                 Name = t.Element("Name").Value,
                                 Rate = decimal.Parse(t.Element("Rate").Value, System.Globalization.CultureInfo.InvariantCulture),
                                 IsDefault = t.Descendants("IsDefault").Any()?bool.Parse(t.Element("IsDefault").Value): false
                             }
                    );
                }

                // The OrderBy is applied on every read, so callers always see rates sorted by ID,
                // whatever the document order.
                return collection.OrderBy(s => s.ID);
            }
        }

        XDocument taxRatesXml;
        public XDocument TaxRatesXml
        {
            get { return taxRatesXml; }
        }

        public TaxRatesXML()
        {
            path = Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.TaxRatesFileName);

            if (!File.Exists(path))
            {
                taxRatesXml = GetNewTaxRateXml();
                taxRatesXml.Root.Add(new XElement("TaxRate", new XElement("ID", 1),
                   new XElement("Name", "N/A"), new XElement("Rate", 0),
                   new XElement("IsDefault", true)));
                taxRatesXml.Save(path);
            }

            taxRatesXml = XDocument.Load(path);

            // Because lastId is static, each new instance resets it from this file's last TaxRate
            // element. Instances made with the other constructor leave it as it was.
            var ss = taxRatesXml.Root.Elements("TaxRate").Select(s => s.Element("ID").Value).LastOrDefault();
            if (ss != null)
            {
                lastId = int.Parse(ss);
            }
        }

        /// <summary>
        /// Wraps an existing document without reading a file or touching lastId.
        /// </summary>
        public TaxRatesXML(XDocument taxRatesXml)
        {
            this.taxRatesXml = taxRatesXml;
        }

        public void ChangeDefault()
        {
            // Only rates that already have an IsDefault element are changed. A rate without one
            // already reads as non-default. Nothing is saved here.
            foreach (var taxRate in TaxRatesXml.Root.Elements("TaxRate"))
            {
                if (taxRate.Descendants("IsDefault").Any()) taxRate.Element("IsDefault").Value = "false";
            }
        }

        public static XDocument GetNewTaxRateXml()
        {
            return new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XComment("tax list"),
                new XElement("TaxRates")
            );
        }

        public int Add(TaxRate taxRate, bool save = false)
        {
            // Clearing first leaves the new rate as the only one flagged default.
            if (taxRate.IsDefault)
            {
                ChangeDefault();
            }

            TaxRatesXml.Root.Add(
                    new XElement("TaxRate",
                        new XElement("ID", (taxRate.ID = ++lastId)),
                        new XElement("Name", taxRate.Name),
                        new XElement("Rate", taxRate.Rate),
                        new XElement("IsDefault", taxRate.IsDefault))
                );

            if (save)
                SaveChanges();

            // Returns the same ID that was just written to taxRate.ID.
            return lastId;
        }

        public TaxRate DefaultOrFirst()
        {
            try
            {
                // Gives the exceptions if not exactly 1 item have a IsDefault flag
                return Collection.Where(s => s.IsDefault).Single();
            }
            catch
            {
                // Because Collection is ordered by ID, two flagged rates, or none, fall back to
                // the lowest ID. An empty collection makes First throw, and that is not caught.
                return Collection.First();
            }
        }

        public void Update(TaxRate c, bool save = false)
        {
            // Matches on the ID text. When no element matches nothing changes, but save still
            // writes the file.
            IEnumerable<XElement> elements = TaxRatesXml.Root.Elements("TaxRate").Where(e => e.Element("ID").Value == c.ID.ToString());

            if (elements.Any())
            {
                XElement taxRate = elements.First();
                taxRate.SetElementValue("Name", c.Name);
                taxRate.SetElementValue("Rate", c.Rate);
                // Delegates to UpdateElement, which is not part of this class's own code. Other
                // defaults are cleared first when this rate becomes the default.
                if (c.IsDefault)
                {
                    ChangeDefault();
                }
                UpdateElement(taxRate, "IsDefault", c.IsDefault);
            }

            if (save)
                SaveChanges();
        }
        public bool Remove(TaxRate taxRate, bool saveChanges = false)
        {
            // Single throws unless exactly one rate has this ID. Removing the default leaves none
            // flagged, so DefaultOrFirst then falls back to the lowest ID.
            TaxRatesXml.Descendants("TaxRate").
                        Single(c => c.Element("ID").Value == taxRate.ID.ToString()).Remove();

            if (saveChanges)
                SaveChanges();

            return true;
        }

        public void SaveChanges()
        {
            TaxRatesXml.Save(path);
        }

    }
}
