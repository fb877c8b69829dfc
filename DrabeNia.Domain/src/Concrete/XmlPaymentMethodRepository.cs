/*
 * Stores payment methods as Payment elements under a PaymentMethods root in an XML document held
 * in memory, and writes edits back only when SaveChanges is called. The constructor creates and
 * saves an empty document when none exists, loads it, and seeds a static ID counter from the last
 * stored entry. Add, Update and Delete then change the in-memory tree, and Collection projects it
 * into models on demand. Adding a method marked as default first clears the flag on every other
 * method.
 */
using DrabeNia.Shared;
using DrabeNia.Data.Repository;
using DrabeNia.Data.Model;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace DrabeNia.Domain.Concrete
{
    public class XmlPaymentMethodRepository : BaseXML, IPaymentMethodRepository
    {
        /// <summary>
        /// Static, so one counter is shared by every instance, and each constructor resets it from
        /// the file it loads. Add increments it before use, so IDs start at 1 for an empty file.
        /// </summary>
        private static int lastId;
        private IEnumerable<PaymentMethodModel> collection;
        private XDocument paymentMethodXml;

        public XmlPaymentMethodRepository(IPaths paths)
            : base(paths, Properties.Settings.Default.PaymentMethodsFileName)
        {
            // check if PaymentMethodXml File Exists
            if (!FileExists())
            {
                paymentMethodXml = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("payment method"),
                    new XElement("PaymentMethods"));

                SaveChanges();
            }

            // load payment method xml doc
            paymentMethodXml = LoadDocument();
            // The last Payment element is the newest because Add appends. For entries ending with
            // ID 7 the counter becomes 7, and the next Add assigns 8.
            string paymentMethodID = paymentMethodXml.Root.Elements("Payment").Select(s => s.Element("ID").Value).LastOrDefault();

            if (paymentMethodID != null) lastId = int.Parse(paymentMethodID);
        }

        public IEnumerable<PaymentMethodModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // The query is deferred, so every read of Collection re-reads the current XML.
                    // A missing IsDefault element maps to false.
                    collection = PaymentMethodXML.Root.Elements("Payment").Select(p => new PaymentMethodModel
                    {
                        Id = int.Parse(p.Element("ID").Value),
                        Name = p.Element("Name").Value,
                        IsDefault = p.Descendants("IsDefault").Any() ? bool.Parse(p.Element("IsDefault").Value) : false
                    });
                }
                return collection.OrderBy(s => s.Id);
            }
        }

        public XDocument PaymentMethodXML { get { return paymentMethodXml; } }

        public void ChangeDefault()
        {
            // Matches the lowercase "true" that XElement writes for a bool value, so flags set by
            // Add are found here.
            foreach (XElement item in PaymentMethodXML.Root.Elements("Payment").Where(s => (string)s.Element("IsDefault") == "true"))
            {
                item.Element("IsDefault").Value = "false";
            }
        }

        public void Add(PaymentMethodModel paymentMethod)
        {
            if (paymentMethod.IsDefault)
            {
                ChangeDefault();
            }
            PaymentMethodXML.Root.Add(new XElement("Payment",
                new XElement("ID", paymentMethod.Id = ++lastId),
                new XElement("Name", paymentMethod.Name),
                new XElement("IsDefault", paymentMethod.IsDefault)));
        }

        public void Update(PaymentMethodModel paymentMethod)
        {
            IEnumerable<XElement> element = PaymentMethodXML.Root.Elements("Payment").Where(e =>
               e.Element("ID").Value == paymentMethod.Id.ToString());

            if (element.Any())
            {
                XElement pMethod = element.First();
                pMethod.SetElementValue("Name", paymentMethod.Name);
                UpdateElement(pMethod, "IsDefault", paymentMethod.IsDefault);
            }
        }

        public void Delete(PaymentMethodModel paymentMethod)
        {
            PaymentMethodXML.Descendants("Payment").Single(c =>
                c.Element("ID").Value == paymentMethod.Id.ToString()).Remove();
        }

        public void SaveChanges()
        {
            SaveDocument(paymentMethodXml);
        }
    }
}
