/*
 * Keeps payments in one XML file under Configuration.CompanyPath, through a static XDocument that
 * every instance shares. The static constructor creates the file with an empty Payments root if it
 * is missing, loads it, and seeds lastId from the last Payment element. Add, Update and Remove
 * change only the in-memory document. The file is written only when their flag is true or when
 * SaveChanges is called. Dates are stored in the en-GB short form, which puts the day first, and
 * amounts are parsed with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class PaymentsXML
    {
        static int lastId;

        static string path;

        IEnumerable<Payment> collection;
        public IEnumerable<Payment> Collection
        {
            get
            {
                if (collection == null)
                {
                    // The query is built once per instance but is deferred. Each enumeration
                    // re-reads the current elements and creates new Payment objects, so later
                    // edits show up, and a malformed value throws only at enumeration time.
                    collection = PaymentXML.Root.Elements("Payment").Select(p =>
                        new Payment
                        {
                            ID = int.Parse(p.Element("ID").Value),
                            DocumentID = int.Parse(p.Element("DocumentID").Value),
                            Note = p.Element("Note").Value,
                            PaymentDate = DateTime.Parse(p.Element("PaymentDate").Value, System.Globalization.CultureInfo.GetCultureInfo("en-GB")),
                            Amount = decimal.Parse(p.Element("Amount").Value, System.Globalization.CultureInfo.InvariantCulture)
                        }
                     );
                }

                return collection;
            }
        }

        static XDocument paymentXML;
        public XDocument PaymentXML
        {
            get { return paymentXML; }
        }


        static PaymentsXML()
        {
            path = Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.PaymentsFileName);

            if (!File.Exists(path))
            {
                paymentXML = new XDocument(
                   new XDeclaration("1.0", "utf-8", "yes"),
                   new XComment("payments list"),
                   new XElement("Payments")
                );

                paymentXML.Save(path);
            }

            paymentXML = XDocument.Load(path);

            // The seed comes from the last element in document order, not the largest ID. For IDs
            // 1, 5, 3 in that order, lastId is 3 and the next Add uses 4. With no payments, lastId
            // stays 0 and the first ID is 1.
            var ss = paymentXML.Root.Elements("Payment").Select(s => s.Element("ID").Value).LastOrDefault();
            if (ss != null)
            {
                lastId = int.Parse(ss);
            }
        }

        public void Add(Payment payment, bool save = false)
        {
            // Any ID on the incoming payment is ignored: ++lastId is written back to payment.ID,
            // so the caller's object ends up with the stored ID.
            PaymentXML.Root.Add(
                    new XElement("Payment",
                        new XElement("ID", (payment.ID = ++lastId)),
                        new XElement("DocumentID", payment.DocumentID),
                        new XElement("Note", payment.Note),
                        new XElement("PaymentDate", payment.PaymentDate.ToString("d", System.Globalization.CultureInfo.GetCultureInfo("en-GB"))),
                        new XElement("Amount", payment.Amount))
                );

            if (save)
                SaveChanges();
        }

        public IEnumerable<Payment> Load(int Id)
        {
            return Collection.Where(s => s.ID == Id);
        }

        public void Update(Payment payment, bool save = false)
        {
            // Matches on the ID text. DocumentID is never changed, and when no element matches
            // nothing is edited, although save still writes the file.
            IEnumerable<XElement> payments = PaymentXML.Root.Elements("Payment").
                                Where(c => c.Element("ID").Value == payment.ID.ToString());

            if (payments.Any())
            {
                XElement xElement = payments.First();
                xElement.SetElementValue("Note", payment.Note);
                xElement.SetElementValue("PaymentDate", payment.PaymentDate.ToString("d", System.Globalization.CultureInfo.GetCultureInfo("en-GB")));
                xElement.SetElementValue("Amount", payment.Amount);
            }

            if (save)
                SaveChanges();
        }

        public void Remove(Payment payment, bool saveChanges = false)
        {
            // Single throws InvalidOperationException when no payment, or more than one, has this
            // ID.
            PaymentXML.Descendants("Payment").
                Single(c => c.Element("ID").Value == payment.ID.ToString()).Remove();

            if (saveChanges)
                SaveChanges();
        }

        public void SaveChanges()
        {
            PaymentXML.Save(path);
        }
    }
}
