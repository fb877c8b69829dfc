/*
 * Keeps sale payments as Payment elements under a Payments root in an XML document held in memory,
 * each linked to a sale through its DocumentID element. The constructor loads the document, builds
 * and saves an empty one when loading returns null, and seeds an ID counter from the last stored
 * entry. Add, Update and Delete change only the in-memory tree until SaveChanges writes it. The
 * sale repository also removes Payment elements directly through PaymentXML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using DrabeNia.Shared;
using DrabeNia.Data.Repository;
using DrabeNia.Data.Model;
using System.Xml.Linq;

namespace DrabeNia.Domain.Concrete
{
    public class XmlPaymentRepository : BaseXML, ISalePaymentRepository
    {
        private int lastId;
        private IEnumerable<SalePaymentModel> collection;
        /// <summary>
        /// The document this instance reads and changes.
        /// </summary>
        private XDocument paymentXML;

        public XmlPaymentRepository(IPaths paths)
            : base(paths, Properties.Settings.Default.PaymentsFileName)
        {
            // load payment xml doc
            paymentXML = LoadDocument();

            // if it doesnt exist create new payment xml doc
            if (paymentXML == null)
            {
                paymentXML = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("payments list"),
                    new XElement("Payments"));

                SaveChanges();
            }

            // set the id
            string paymentID = paymentXML.Root.Elements("Payment").Select(s => s.Element("ID").Value).LastOrDefault();
            // IDs come from the last Payment element because Add appends. With no entries the
            // counter stays 0, and the first Add assigns 1.
            if (paymentID != null) lastId = int.Parse(paymentID);
        }

        public IEnumerable<SalePaymentModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // The query is deferred and re-evaluated on each enumeration against the
                    // current XML. Dates are parsed with en-GB (day/month/year) to match how Add
                    // and Update write them. Amount is read with the invariant culture, which
                    // matches the culture-independent form XElement uses for decimals.
                    collection = PaymentXML.Root.Elements("Payment").Select(p => new SalePaymentModel
                    {
                        Id = int.Parse(p.Element("ID").Value),
                        SaleId = int.Parse(p.Element("DocumentID").Value),
                        Note = p.Element("Note").Value,
                        PaymentDate = DateTime.Parse(p.Element("PaymentDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                        Amount = decimal.Parse(p.Element("Amount").Value, CultureInfo.InvariantCulture)
                    });
                }
                return collection;
            }
        }

        public XDocument PaymentXML { get { return paymentXML; } }

        public void Add(SalePaymentModel payment)
        {
            PaymentXML.Root.Add(new XElement("Payment",
                new XElement("ID", payment.Id = ++lastId),
                new XElement("DocumentID", payment.SaleId),
                new XElement("Note", payment.Note),
                new XElement("PaymentDate", payment.PaymentDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                new XElement("Amount", payment.Amount)
                ));
        }

        /// <summary>
        /// Filters on the payment's own Id, not on SaleId, so with unique IDs it yields one payment
        /// or none.
        /// </summary>
        public IEnumerable<SalePaymentModel> Load(int Id)
        {
            return Collection.Where(s => s.Id == Id);
        }

        public void Update(SalePaymentModel payment)
        {
            // Only Note, PaymentDate and Amount are rewritten, and the DocumentID set by Add
            // stays. An unknown Id changes nothing.
            IEnumerable<XElement> element = PaymentXML.Root.Elements("Payment").Where(c =>
                c.Element("ID").Value == payment.Id.ToString());

            if (element.Any())
            {
                XElement xmlePayment = element.First();
                xmlePayment.SetElementValue("Note", payment.Note);
                xmlePayment.SetElementValue("PaymentDate", payment.PaymentDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
                xmlePayment.SetElementValue("Amount", payment.Amount);
            }
        }

        public void Delete(SalePaymentModel payment)
        {
            // Single throws if no Payment element, or more than one, carries this Id.
            PaymentXML.Descendants("Payment").Single(c =>
                c.Element("ID").Value == payment.Id.ToString()).Remove();
        }

        public void SaveChanges()
        {
            SaveDocument(paymentXML);
        }
    }
}
