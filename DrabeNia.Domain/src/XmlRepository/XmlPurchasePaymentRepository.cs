/*
 * Stores payments against purchases in a per-company XML document and maps each PurchasePayment
 * element to a PurchasePaymentModel. The constructor creates an empty document only for a missing
 * file. Collection parses the records on each enumeration, Add assigns the ID from GetLastId, and
 * Update and Delete find a payment by its ID text. All edits remain in memory until SaveChanges.
 */
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.Properties;
using DrabeNia.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DrabeNia.Domain.XmlRepository
{
    /// <summary>
    /// Keeps payments made against purchases, one PurchasePayment element per payment, linked by
    /// PurchaseID.
    /// </summary>
    public class XmlPurchasePaymentRepository : BaseXMLCompanyPath, IRepository<PurchasePaymentModel>
    {
        public XmlPurchasePaymentRepository(IPaths paths) : base(paths, Settings.Default.PurchasePaymentFileName, "PurchasePayment")
        {
            if (!this.FileExists())
            {
                base.CreateXDocument("PurchasePayments", "purchase payments list");
            }
        }

        public IEnumerable<PurchasePaymentModel> Collection
        {
            get
            {
                // Dates are read in the en-GB short form, the same form Add and Update write, so
                // day and month keep their order; amounts use the invariant culture.
                var payments = from p in DocumentXML.Root.Elements("PurchasePayment")
                               select new PurchasePaymentModel
                               {
                                   // Note, PaymentDate and Amount are required; a record without
                                   // one throws during enumeration.
                                   Id = int.Parse(p.Element("ID").Value),
                                   PurchaseId = int.Parse(p.Element("PurchaseID").Value),
                                   Note = p.Element("Note").Value,
                                   PaymentDate = DateTime.Parse(p.Element("PaymentDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                   Amount = decimal.Parse(p.Element("Amount").Value, CultureInfo.InvariantCulture)
                               };
                return payments;
            }
        }

        public void Add(PurchasePaymentModel payment)
        {
            // A null Note is written as an empty element, so it reads back as empty text, the same
            // result Update's null handling gives.
            DocumentXML.Root.Add(
                new XElement("PurchasePayment",
                    new XElement("ID", payment.Id = GetLastId),
                    new XElement("PurchaseID", payment.PurchaseId),
                    new XElement("Note", payment.Note),
                    new XElement("PaymentDate", payment.PaymentDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                    new XElement("Amount", payment.Amount)));
        }

        /// <summary>
        /// Only Note, PaymentDate and Amount change; the link to the purchase stays as stored.
        /// </summary>
        public void Update(PurchasePaymentModel payment)
        {
            var purchasePayment = from c in DocumentXML.Root.Elements("PurchasePayment")
                                  where c.Element("ID").Value == payment.Id.ToString()
                                  select c;

            // An unknown ID is ignored silently, unlike Delete which throws.
            if (purchasePayment.Any())
            {
                XElement p = purchasePayment.First();
                p.SetElementValue("Note", payment.Note ?? string.Empty);
                // The "d" short date format drops any time of day, so the payment reads back at
                // midnight.
                p.SetElementValue("PaymentDate", payment.PaymentDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
                // XElement writes the decimal in invariant form, which Collection parses with
                // CultureInfo.InvariantCulture.
                p.SetElementValue("Amount", payment.Amount);
            }
        }

        public void Delete(PurchasePaymentModel payment)
        {
            // Single throws when the ID is absent or duplicated.
            XElement p = DocumentXML.Descendants("PurchasePayment").Single(c => c.Element("ID").Value == payment.Id.ToString());
            p.Remove();
        }

        public void SaveChanges()
        {
            // Add, Update and Delete change only DocumentXML, and this call is what persists them.
            base.SaveDocument();
        }
    }
}
