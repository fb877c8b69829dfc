/*
 * Keeps tax rates in an XML file through BaseXML. When the file is missing, the constructor builds
 * a document with one default rate (ID 1, "N/A", rate 0, active), saves it, and then loads the
 * file. Add, Update and Delete change only the in-memory document, and SaveChanges must be called
 * to write those edits to the file. Collection is a deferred query over the loaded document, so
 * each enumeration reads the current elements. New ids come from LastID.
 */
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Domain.Properties;
using DrabeNia.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DrabeNia.Domain.Concrete
{
    public class XmlTaxRateRepository : BaseXML, ITaxRateRepository
    {
        private IEnumerable<TaxRateModel> collection;
        private XDocument taxRatesXml;

        public XmlTaxRateRepository(IPaths paths)
            : base(paths, Settings.Default.TaxRatesFileName)
        {
            if (!FileExists())
            {
                taxRatesXml = new XDocument(
                                new XDeclaration("1.0", "utf-8", "yes"),
                                new XComment("tax list"),
                                new XElement("TaxRates")
                              );

                taxRatesXml.Root.Add(
                        new XElement("TaxRate",
                                        new XElement("ID", 1),
                                        new XElement("Name", "N/A"),
                                        new XElement("Rate", 0),
                                        new XElement("IsActive", true)
                                    ));

                // SaveChanges writes taxRatesXml, so the default document must be assigned before
                // this call; the next step then replaces it with the copy read back from the file.
                SaveChanges();
            }

            taxRatesXml = LoadDocument();
        }

        #region Properties

        public int LastID
        {
            get
            {
                // Starting at 1 means a TaxRates root with no children gives the first added rate
                // the id 1.
                var lastId = 1;
                var lastProduct = taxRatesXml.Root
                                  .Elements("TaxRate")
                                  .Select(s => s.Element("ID").Value)
                                  .LastOrDefault();

                // Takes the ID of the last TaxRate in document order, not the largest ID, plus
                // one; with IDs 1, 5, 3 in that order the result is 4.
                if (lastProduct != null)
                    lastId = Int32.Parse(lastProduct) + 1;

                return lastId;
            }
        }

        /// <summary>
        /// Gets the Collection in TaxRates document. This method uses a defferred execution.
        /// </summary>
        public IEnumerable<TaxRateModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // The query is built once and cached, but it is deferred, so each enumeration
                    // re-reads the current elements and parses them again. Rate is parsed with the
                    // invariant culture, and a TaxRate without an IsActive element counts as
                    // active.
                    collection = TaxRatesXml.Root.Elements("TaxRate")
                                         .Select(t => new TaxRateModel
                                         {
                                             Id = Int32.Parse(t.Element("ID").Value),
                                             Name = t.Element("Name").Value,
                                             Rate = Decimal.Parse(t.Element("Rate").Value, CultureInfo.InvariantCulture),
                                             IsActive = t.Descendants("IsActive").Any()
                                                        ? Boolean.Parse(t.Element("IsActive").Value)
                                                        : true
                                         });
                }

                // Sorting by Id ascending is applied on every get; the cached query itself stays
                // in document order.
                return collection.OrderBy(s => s.Id);
            }
        }

        public XDocument TaxRatesXml
        {
            get { return taxRatesXml; }
        }

        #endregion Properties

        #region Manage Tax Rates

        /// <summary>
        /// Adds a TaxRate element to tax rates document and assigns an Id to it.
        /// </summary>
        /// <param name="taxRate">The tax rate to be added.</param>
        public void Add(TaxRateModel taxRate)
        {
            TaxRatesXml.Root.Add(
                      new XElement("TaxRate",
                                new XElement("ID", taxRate.Id = LastID),
                                new XElement("Name", taxRate.Name),
                                new XElement("Rate", taxRate.Rate),
                                new XElement("IsActive", taxRate.IsActive)
                          ));
        }

        /// <summary>
        /// Updates an existing TaxRate's Name, Rate and IsActive properties.
        /// </summary>
        /// <param name="c">The taxrate to be updated</param>
        public void Update(TaxRateModel c)
        {
            var taxRates = from e in TaxRatesXml.Root.Elements("TaxRate")
                           where e.Element("ID").Value == c.Id.ToString()
                           select e;

            // An Id with no matching element leaves the document unchanged and raises no error.
            if (taxRates.Any())
            {
                var e = taxRates.First();
                // SetElementValue replaces the child's value and adds the child if it is absent.
                e.SetElementValue("Name", c.Name);
                e.SetElementValue("Rate", c.Rate);
                UpdateElement(e, "IsActive", c.IsActive);
            }
        }

        /// <summary>
        /// Removes the specified TaxRate based on its id.
        /// </summary>
        /// <param name="taxRate">The taxrate to be deleted.</param>
        public void Delete(TaxRateModel taxRate)
        {
            // Descendants searches the whole document, and Single throws when no TaxRate, or more
            // than one, has this ID.
            this.TaxRatesXml.Descendants("TaxRate")
                .Single(c => c.Element("ID").Value == taxRate.Id.ToString())
                .Remove();
        }

        /// <summary>
        /// Saves all the changes to taxrate xml external file
        /// </summary>
        public void SaveChanges()
        {
            SaveDocument(taxRatesXml);
        }

        #endregion Manage Tax Rates
    }
}
