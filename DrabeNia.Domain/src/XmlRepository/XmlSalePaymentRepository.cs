/*
 * Keeps sale payments as Payment elements in an XML document, creating a document with a Payments
 * root when the configured file does not exist. Collection maps each element to a SalePaymentModel
 * through a deferred query. Add and Update write dates with the en-GB short date pattern, which is
 * the pattern Collection parses with. Edits stay in memory until SaveChanges passes the document
 * to SaveDocument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Shared;
using DrabeNia.Domain.Properties;

namespace DrabeNia.Domain.XmlRepository
{
    public class XmlSalePaymentRepository : BaseXMLCompanyPath, IRepository<SalePaymentModel>
    {
        public XmlSalePaymentRepository(IPaths paths) : base(paths, Settings.Default.PaymentsFileName, "Payment")
        {
            if (!FileExists())
            {
                CreateXDocument("Payments", "sale payments list");
            }
        }

        public IEnumerable<SalePaymentModel> Collection
        {
            get
            {
                // ID, DocumentID, Note, PaymentDate and Amount are all required; a missing child
                // makes .Value throw during enumeration. Dates are read day before month, matching
                // how they are written.
                IEnumerable<SalePaymentModel> payments = from p in DocumentXML.Root.Elements(elementName)
                                                       select new SalePaymentModel
                                                       {
                                                           Id = Int32.Parse(p.Element("ID").Value),
                                                           SaleId = Int32.Parse(p.Element("DocumentID").Value),
                                                           Note  = p.Element("Note").Value,
                                                           PaymentDate = DateTime.Parse(p.Element("PaymentDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                                           Amount = Decimal.Parse(p.Element("Amount").Value, CultureInfo.InvariantCulture)
                                                       };

                return payments;
            }
        }

        public void Add(SalePaymentModel payment)
        {
            // The ID assignment writes GetLastId back into payment.Id. The en-GB "d" pattern keeps
            // only day, month and year, so any time of day on PaymentDate is lost. A null Note is
            // written as an empty element, which reads back as an empty string.
            DocumentXML.Root.Add(new XElement(elementName,
                    new XElement("ID", payment.Id = GetLastId),
                    new XElement("DocumentID", payment.SaleId),
                    new XElement("Note", payment.Note),
                    new XElement("PaymentDate", payment.PaymentDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                    new XElement("Amount", payment.Amount)
                ));
        }

        /// <summary>
        /// Matches on the payment's own Id, not SaleId, and stays deferred like Collection.
        /// </summary>
        public IEnumerable<SalePaymentModel> Load(int Id)
        {
            var payments = this.Collection.Where(s => s.Id == Id);
            return payments;
        }

        public void Update(SalePaymentModel payment)
        {
            // An unknown id is ignored rather than throwing, and if several elements match, only
            // the first is edited. SaleId is never changed here. Note falls back to an empty
            // string because SetElementValue would remove the element on null, and Collection
            // requires it.
            var payments = DocumentXML.Root.Elements(elementName).Where(c => c.Element("ID").Value == payment.Id.ToString());
            if (payments.Any())
            {
                XElement xPayment = payments.First();
                xPayment.SetElementValue("Note", payment.Note ?? string.Empty);
                xPayment.SetElementValue("PaymentDate", payment.PaymentDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
                xPayment.SetElementValue("Amount", payment.Amount);
            }
        }

        public void Delete(SalePaymentModel payment)
        {
            // Single throws InvalidOperationException when the id matches no element or more than
            // one.
            DocumentXML.Descendants(elementName).Single(c => c.Element("ID").Value == payment.Id.ToString()).Remove();
        }

        public void SaveChanges()
        {
            this.SaveDocument();
        }
    }
}
