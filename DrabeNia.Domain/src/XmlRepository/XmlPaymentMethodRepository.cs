/*
 * Stores payment methods as Payment elements in an XML document held by the base class and maps
 * each one to a PaymentMethodModel with an Id, a Name and an IsDefault flag. Before appending a
 * new default, Add clears every IsDefault that reads "true" through ChangeDefault. Update writes
 * the flag without touching the other records. Edits stay in DocumentXML until SaveChanges.
 */
using DrabeNia.Data;
using DrabeNia.Shared;
using DrabeNia.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DrabeNia.Domain.XmlRepository
{
    public class XmlPaymentMethodRepository : BaseXMLCompanyPath, IRepository<PaymentMethodModel>
    {
        public XmlPaymentMethodRepository(IPaths paths) : base(paths, Properties.Settings.Default.PaymentMethodsFileName, "Payment")
        {
            if (!FileExists())
            {
                var elements = new XElement[] { };
                CreateXDocument("PaymentMethods", "payment method", elements);
            }
        }

        public IEnumerable<PaymentMethodModel> Collection
        {
            get
            {
                var query = from p in DocumentXML.Root.Elements("Payment")
                            select new PaymentMethodModel
                            {
                                // A record without an IsDefault child reads as not default. The
                                // query is deferred and re-runs on every enumeration.
                                Id = int.Parse(p.Element("ID").Value),
                                Name = p.Element("Name").Value,                                
                                IsDefault = p.Descendants("IsDefault").Any() ? bool.Parse(p.Element("IsDefault").Value) : false
                            };

                return query;

            }
        }

        public void ChangeDefault()
        {
            // A Payment element without an IsDefault child is skipped here.
            var changeDefaultlist = from s in DocumentXML.Root.Elements("Payment") where (string)s.Element("IsDefault") == "true" select s;
            // The match is exact and case-sensitive. It fits the lowercase "true" that XElement
            // writes for a bool in Add.
            foreach (var s in changeDefaultlist)
            {
                s.Element("IsDefault").Value = "false";
            }
        }

        public void Add(PaymentMethodModel paymentMethod)
        {
            // Flags are cleared before the new element is appended, so the new method is left as
            // the only one whose IsDefault reads "true".
            if (paymentMethod.IsDefault) { ChangeDefault(); }
            DocumentXML.Root.Add(
                new XElement("Payment",
                            new XElement("ID", paymentMethod.Id = GetLastId),
                            new XElement("Name", paymentMethod.Name),                           
                            new XElement("IsDefault", paymentMethod.IsDefault)
                            ));

        }

        public void Update(PaymentMethodModel paymentMethod)
        {
            var paymentMethods = from e in DocumentXML.Root.Elements("Payment")
                                 where e.Element("ID").Value == paymentMethod.Id.ToString()
                                 select e;
            if (paymentMethods.Any())
            {
                var item = paymentMethods.First();
                item.SetElementValue("Name", paymentMethod.Name);
                // Unlike Add, this does not call ChangeDefault, so other methods keep their flags
                // unless ChangeDefault is called separately.
                UpdateElement(item, "IsDefault", paymentMethod.IsDefault);
            }
        }

        public void Delete(PaymentMethodModel paymentMethod)
        {
            // Single throws InvalidOperationException when no Payment, or more than one, has this
            // ID.
            DocumentXML.Descendants("Payment").Single(c => c.Element("ID").Value == paymentMethod.Id.ToString()).Remove();
        }

        public void SaveChanges()
        {
            SaveDocument();
        }
    }
}
