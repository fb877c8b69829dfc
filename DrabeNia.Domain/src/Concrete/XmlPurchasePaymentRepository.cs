/*
 * Keeps purchase payments in an XML document held in memory and maps each PurchasePayment element
 * to and from a PurchasePaymentModel. The constructor loads the file or creates and saves an empty
 * one, then seeds the ID counter from the last stored payment. Add, Update and Delete edit only in
 * memory, and SaveChanges persists the result. Payment dates are written and parsed with the en-GB
 * short date format, so the stored text does not depend on the current culture.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Domain.Properties;
using DrabeNia.Shared;
using System;
using System.Globalization;

namespace DrabeNia.Domain.Concrete
{
    public class XmlPurchasePaymentRepository : BaseXML, IPurchasePaymentRepository
    {
        /// <summary>
        /// Kept per instance, unlike the static counter of the item store. It stays 0 when the file
        /// has no payments, so the first Add writes ID 1.
        /// </summary>
        int lastId = 0;
        IEnumerable<PurchasePaymentModel> collection;
        /// <summary>
        /// The document this instance reads and changes.
        /// </summary>
        XDocument purchasePaymentXML;
        public XmlPurchasePaymentRepository(IPaths paths)
            : base(paths, Settings.Default.PurchasePaymentFileName)
        {
            purchasePaymentXML = this.LoadDocument();
            // A null result from LoadDocument leads to a new document with a PurchasePayments
            // root, which is saved immediately.
            if (purchasePaymentXML == null)
            {
                purchasePaymentXML = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("purchase payments list"),
                    new XElement("PurchasePayments"));
                this.SaveChanges();
            }

            var lastUsedId = (from s in purchasePaymentXML.Root.Elements("PurchasePayment")
                              select s.Element("ID").Value).LastOrDefault();

            if (lastUsedId != null) lastId = int.Parse(lastUsedId);

        }

        public IEnumerable<PurchasePaymentModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // A deferred query that is re-run over the current document on every
                    // enumeration, so it sees Add, Update and Delete.
                    collection = from p in PurchasePaymentXML.Root.Elements("PurchasePayment")
                                 select new PurchasePaymentModel
                                 {
                                     Id = int.Parse(p.Element("ID").Value),
                                     PurchaseId = int.Parse(p.Element("PurchaseID").Value),
                                     Note = p.Element("Note").Value,
                                     PaymentDate = DateTime.Parse(p.Element("PaymentDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                     Amount = decimal.Parse(p.Element("Amount").Value, CultureInfo.InvariantCulture)
                                 };
                }
                return collection;
            }
        }

        public XDocument PurchasePaymentXML
        {
            get
            {
                return purchasePaymentXML;
            }
        }

        public void Add(PurchasePaymentModel payment)
        {
            PurchasePaymentXML.Root.Add(
                    new XElement("PurchasePayment",
                    new XElement("ID", payment.Id = ++lastId),
                    new XElement("PurchaseID", payment.PurchaseId),
                    new XElement("Note", payment.Note),
                    new XElement("PaymentDate", payment.PaymentDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                    new XElement("Amount", payment.Amount)));
        }

        /// <summary>
        /// Changes only Note, PaymentDate and Amount, leaving ID and PurchaseID as stored. If no
        /// payment has the ID, nothing happens; if several do, only the first is changed.
        /// </summary>
        public void Update(PurchasePaymentModel payment)
        {
            {
                var payme = from c in PurchasePaymentXML.Root.Elements("PurchasePayment")
                            where c.Element("ID").Value == payment.Id.ToString()
                            select c;

                if (payme.Any())
                {
                    var person = payme.First();
                    person.SetElementValue("Note", payment.Note);
                    person.SetElementValue("PaymentDate", payment.PaymentDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
                    person.SetElementValue("Amount", payment.Amount);
                }
            }

        }

        public void Delete(PurchasePaymentModel payment)
        {
            // Single throws InvalidOperationException when the ID matches no payment or more than
            // one.
            PurchasePaymentXML.Descendants("PurchasePayment").Single(a => a.Element("ID").Value == payment.Id.ToString()).Remove();
        }


        public void SaveChanges()
        {
            // Writes the in-memory document through the base class. Without this call, edits from
            // Add, Update and Delete are not saved.
            SaveDocument(purchasePaymentXML);
        }
    }
}
