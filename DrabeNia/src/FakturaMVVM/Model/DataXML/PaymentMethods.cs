/*
 * Keeps the list of payment methods in an XML file under the company folder, with one XDocument
 * per instance rather than a shared static tree. The file-based constructor seeds a missing file
 * with four methods named from resources in the document text language, with cash as the default,
 * saves it and then loads it. Collection maps Payment elements to PaymentMethod objects ordered by
 * ID. Add and Update edit the tree in memory and save only when asked, and Add clears other
 * defaults before it appends a default method.
 */
using FakturaMVVM.Properties;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class PaymentMethods : BaseXML
    {
        /// <summary>
        /// Taken from the last Payment element's ID in file order. On a freshly seeded file that is
        /// 4, so the first method added gets 5.
        /// </summary>
        private int lastId;
        private string path;
        private IEnumerable<PaymentMethod> collection;
        private XDocument paymentMethodXml;

        public IEnumerable<PaymentMethod> Collection
        {
            get
            {
                if (collection == null)
                {
                    // The query is built once and is deferred, so each get re-reads the tree and
                    // sorts by ID again. A missing IsDefault element counts as false.
                    collection = PaymentMethodXML.Root.Elements("Payment")
                        .Select(p => new PaymentMethod
                        {
                            ID = int.Parse(p.Element("ID").Value),
                            Name = p.Element("Name").Value,
                            IsDefault = p.Descendants("IsDefault").Any() ? bool.Parse(p.Element("IsDefault").Value) : false
                        });
                }

                return collection.OrderBy(s => s.ID);
            }
        }

        public XDocument PaymentMethodXML
        {
            get { return paymentMethodXml; }
        }

        public PaymentMethods()
        {
            path = Path.Combine(Configuration.CompanyPath, Settings.Default.PaymentMethodsFileName);

            if (File.Exists(path) == false)
            {
                path = Path.Combine(Configuration.CompanyPath, Settings.Default.PaymentMethodsFileName);

                // The seeded methods have fixed IDs 1 to 4, and the file is saved before the load
                // below reads it back.
                paymentMethodXml = GetNewPaymentMethodXml();

                addMethods();

                paymentMethodXml.Save(path);
            }

            paymentMethodXml = XDocument.Load(path);

            string lastTreeC = paymentMethodXml.Root.Elements("Payment")
                .Select(s => s.Element("ID").Value).LastOrDefault();

            if (lastTreeC != null)
            {
                lastId = int.Parse(lastTreeC);
            }
        }

        /// <summary>
        /// Wraps the given tree without touching disk. path and lastId are not set here, so IDs
        /// from Add start at 1.
        /// </summary>
        public PaymentMethods(XDocument paymentMethodXml)
        {
            this.paymentMethodXml = paymentMethodXml;
        }

        /// <summary>
        /// Names are looked up in the culture configured for text on documents, so they are stored
        /// in that language when the file is created.
        /// </summary>
        private void addMethods()
        {
            paymentMethodXml.Root.Add(new XElement("Payment",
                new XElement("ID", 1),
                new XElement("Name", Resources.ResourceManager.GetString("Cash", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))),
                new XElement("IsDefault", true)));

            paymentMethodXml.Root.Add(new XElement("Payment",
                new XElement("ID", 2),
                new XElement("Name", Resources.ResourceManager.GetString("BankTransfer", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))),
                new XElement("IsDefault", false)));

            paymentMethodXml.Root.Add(new XElement("Payment",
                new XElement("ID", 3),
                new XElement("Name", Resources.ResourceManager.GetString("CreditCard", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))),
                new XElement("IsDefault", false)));

            paymentMethodXml.Root.Add(new XElement("Payment",
                new XElement("ID", 4), new XElement("Name", Resources.ResourceManager.GetString("CashOnDelivery", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage))),
                new XElement("IsDefault", false)));
        }

        /// <summary>
        /// Returns an empty PaymentMethods tree with no Payment elements.
        /// </summary>
        public static XDocument GetNewPaymentMethodXml()
        {
            return new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("payment method"),
                    new XElement("PaymentMethods"));
        }

        /// <summary>
        /// Compares against lowercase "true", the text XElement writes for a true bool. Every
        /// Payment element must have an IsDefault child here, or reading its Value fails.
        /// </summary>
        public void ChangeDefault()
        {
            // Set all existing default payment methods as not default.
            foreach (XElement defaultPayment in PaymentMethodXML.Root.Elements("Payment")
            .Where(s => s.Element("IsDefault").Value == "true"))
            {
                defaultPayment.Element("IsDefault").Value = "false";
            }
        }

        /// <summary>
        /// When the new method is the default, the other defaults are cleared first so that only
        /// the new one stays marked. The new ID is written back onto paymentMethod.
        /// </summary>
        public void Add(PaymentMethod paymentMethod, bool save = false)
        {
            if (paymentMethod.IsDefault)
            {
                ChangeDefault();
            }

            PaymentMethodXML.Root.Add(new XElement("Payment",
               new XElement("ID", paymentMethod.ID = ++lastId),
                new XElement("Name", paymentMethod.Name),
                new XElement("IsDefault", paymentMethod.IsDefault)));

            if (save)
                SaveChanges();
        }

        public IEnumerable<PaymentMethod> Load(int Id)
        {
            return Collection.Where(s => s.ID == Id);
        }

        /// <summary>
        /// Leaves the tree unchanged when no element has this ID, whereas Remove throws. Setting
        /// IsDefault here leaves the flags of other methods as they are.
        /// </summary>
        public void Update(PaymentMethod c, bool save = false)
        {
            var linqCategories = PaymentMethodXML.Root.Elements("Payment")
                .Where(e => e.Element("ID").Value == c.ID.ToString());

            if (linqCategories.Any())
            {
                XElement xelement = linqCategories.First();
                xelement.SetElementValue("Name", c.Name);
                UpdateElement(xelement, "IsDefault", c.IsDefault);
            }

            if (save)
                SaveChanges();
        }

        /// <summary>
        /// Single throws unless exactly one Payment has this ID, so the call either throws or
        /// returns true.
        /// </summary>
        public bool Remove(PaymentMethod paymentMethod, bool saveChanges = false)
        {

            PaymentMethodXML.Descendants("Payment")
               .Single(c => c.Element("ID").Value == paymentMethod.ID.ToString()).Remove();

            // Only relevant if it is to be removed while keeping changes
            if (saveChanges)
                SaveChanges();

            return true;
        }

        /// <summary>
        /// Saves to the path set by the file-based constructor.
        /// </summary>
        public void SaveChanges()
        {
            PaymentMethodXML.Save(path);
        }
    }
}
