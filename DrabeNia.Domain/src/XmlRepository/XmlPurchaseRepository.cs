/*
 * Stores purchases as "Purchase" elements under a "Purchases" root in an XML document held by the
 * base class, and maps them to and from PurchaseModel. Reading builds models from the elements on
 * demand, while Add, Update, Delete and UpdatePurchaseTypeID change only the in-memory document,
 * so SaveChanges must follow them for anything to persist. Dates are written and parsed as en-GB
 * short dates (day first), and amounts are read with the invariant culture, so values written here
 * parse back the same way.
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
    public class XmlPurchaseRepository : BaseXMLCompanyPath, IRepository<PurchaseModel>
    {
        /// <summary>
        /// A new document with a "Purchases" root is created only when FileExists reports false;
        /// the second text is passed to the base class as given.
        /// </summary>
        public XmlPurchaseRepository(IPaths paths) : base(paths, Settings.Default.PurchaseFileName, "Purchase")
        {
            if (!this.FileExists())
            {
                base.CreateXDocument("Purchases", "purchase list");
            }
        }

        /// <summary>
        /// Changes every purchase whose TypeID text is exactly "1" to "6" in memory only; the match
        /// is by string, so "01" or " 1" is left alone, and a purchase without a TypeID element
        /// throws.
        /// </summary>
        public void UpdatePurchaseTypeID()
        {
            var purchase = from s in DocumentXML.Root.Elements("Purchase")
                           where s.Element("TypeID").Value == "1"
                           select s;

            // The matches are copied to a list before their values are set, so the loop does not
            // run over the live query while it changes the elements it filters on.
            var tmp = purchase.ToList();

            if (tmp.Count() > 0)
            {
                foreach (XElement p in tmp)
                {
                    p.Element("TypeID").Value = "6";
                }
            }
        }

        public IEnumerable<PurchaseModel> Collection
        {
            get
            {
                // The query is deferred, so every enumeration reads the document as it is at that
                // moment, and parse errors appear only then. ID, TypeID, SupplierID, Amount,
                // PurchaseDate, PaymentDueDate and Paid must exist and parse. UserID and
                // PaymentMethodID must exist, but empty text becomes null through TryParse. When
                // TotalDue is missing it falls back to Amount, so Amount 120.50 with no TotalDue
                // gives TotalDue 120.50. Missing optional text elements give null, while a missing
                // Number gives an empty string.
                var purchases = from c in DocumentXML.Root.Elements("Purchase")

                                select new PurchaseModel
                                {
                                    // Obligatory
                                    Id = int.Parse(c.Element("ID").Value),
                                    TypeId = int.Parse(c.Element("TypeID").Value),
                                    UserId = int.TryParse(c.Element("UserID").Value, out int salesPersonId) ? (int?)salesPersonId : null,
                                    SupplierId = int.Parse(c.Element("SupplierID").Value),
                                    PaymentMethodId = int.TryParse(c.Element("PaymentMethodID").Value, out int paymentMethodId) ? (int?)paymentMethodId : null,
                                    Number = c.Descendants("Number").Any() ? c.Element("Number").Value : string.Empty,
                                    Total = Convert.ToDecimal(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                                    TotalDue = c.Descendants("TotalDue").Any() ? Convert.ToDecimal(c.Element("TotalDue").Value, CultureInfo.InvariantCulture) : Convert.ToDecimal(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                                    PurchaseDate = DateTime.Parse(c.Element("PurchaseDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                    DueDate = DateTime.Parse(c.Element("PaymentDueDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                    Paid = bool.Parse(c.Element("Paid").Value),
                                    ReferenceNumber = c.Descendants("ReferenceNumber").Any() ? c.Element("ReferenceNumber").Value : null,
                                    Message = c.Descendants("Message").Any() ? c.Element("Message").Value : null,
                                    CustomField1 = c.Descendants("CustomField1").Any() ? c.Element("CustomField1").Value : null,
                                    CustomField2 = c.Descendants("CustomField2").Any() ? c.Element("CustomField2").Value : null,
                                    CustomField3 = c.Descendants("CustomField3").Any() ? c.Element("CustomField3").Value : null,
                                    CustomDate = c.Descendants("CustomDate").Any() ? DateTime.Parse(c.Element("CustomDate").Value, CultureInfo.GetCultureInfo("en-GB")) : (DateTime?)null,
                                    AdditionalNotes = c.Descendants("AdditionalNotes").Any() ? c.Element("AdditionalNotes").Value : null
                                };

                return purchases;
            }
        }

        public void Add(PurchaseModel purchase)
        {
            var node = new XElement("Purchase");
            // The value of GetLastId is stored both in the new element and back into the caller's
            // model, so the caller sees the assigned Id after Add.
            node.Add(new XElement("ID", purchase.Id = GetLastId));
            node.Add(new XElement("TypeID", purchase.TypeId));
            // A null UserId gives an empty element, which Collection reads back as null;
            // PaymentMethodID works the same way.
            node.Add(new XElement("UserID", purchase.UserId));
            node.Add(new XElement("SupplierID", purchase.SupplierId));
            node.Add(new XElement("PaymentMethodID", purchase.PaymentMethodId));
            node.Add(new XElement("Number", purchase.Number));
            node.Add(new XElement("Amount", purchase.Total));
            node.Add(new XElement("TotalDue", purchase.TotalDue));
            // The "d" format under en-GB puts the day first, which matches the culture Collection
            // uses to parse it.
            node.Add(new XElement("PurchaseDate", purchase.PurchaseDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            node.Add(new XElement("PaymentDueDate", purchase.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            node.Add(new XElement("Paid", purchase.Paid));
            // Optional fields are written only when set, so a null value is stored as an absent
            // element and read back as null.
            if (purchase.Message != null) node.Add(new XElement("Message", purchase.Message));
            if (purchase.ReferenceNumber != null) node.Add(new XElement("ReferenceNumber", purchase.ReferenceNumber));
            if (purchase.CustomField1 != null) node.Add(new XElement("CustomField1", purchase.CustomField1));
            if (purchase.CustomField2 != null) node.Add(new XElement("CustomField2", purchase.CustomField2));
            if (purchase.CustomField3 != null) node.Add(new XElement("CustomField3", purchase.CustomField3));
            if (purchase.CustomDate.HasValue) node.Add(new XElement("CustomDate", purchase.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            if (purchase.AdditionalNotes != null) node.Add(new XElement("AdditionalNotes", purchase.AdditionalNotes));
            DocumentXML.Root.Add(node);
        }

        public void Update(PurchaseModel purchase)
        {
            // Single throws when no purchase, or more than one, has an ID text equal to the
            // model's Id.
            XElement invoice = DocumentXML.Root.Elements("Purchase").Single(c => c.Element("ID").Value == purchase.Id.ToString());
            invoice.SetElementValue("TypeID", purchase.TypeId);
            UpdateElement(invoice, "UserID", purchase.UserId);
            invoice.SetElementValue("SupplierID", purchase.SupplierId);
            UpdateElement(invoice, "PaymentMethodID", purchase.PaymentMethodId);
            invoice.SetElementValue("Number", purchase.Number);
            invoice.SetElementValue("Amount", purchase.Total);
            UpdateElement(invoice, "TotalDue", purchase.TotalDue);
            invoice.SetElementValue("PurchaseDate", purchase.PurchaseDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            invoice.SetElementValue("PaymentDueDate", purchase.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            invoice.SetElementValue("Paid", purchase.Paid);
            // A null optional value leaves any existing element as it is, so Update cannot clear
            // these fields back to null.
            if (purchase.Message != null) invoice.SetElementValue("Message", purchase.Message);
            if (purchase.ReferenceNumber != null) invoice.SetElementValue("ReferenceNumber", purchase.ReferenceNumber);
            if (purchase.CustomField1 != null) UpdateElement(invoice, "CustomField1", purchase.CustomField1);
            if (purchase.CustomField2 != null) UpdateElement(invoice, "CustomField2", purchase.CustomField2);
            if (purchase.CustomField3 != null) UpdateElement(invoice, "CustomField3", purchase.CustomField3);
            // CustomDate uses the same en-GB short-date format as Add, so Collection can parse it
            // back.
            if (purchase.CustomDate.HasValue)
            {
                var date = purchase.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"));
                invoice.SetElementValue("CustomDate", date);
            }
            if (purchase.AdditionalNotes != null) invoice.SetElementValue("AdditionalNotes", purchase.AdditionalNotes);
        }

        public void Delete(PurchaseModel purchase)
        {
            // Descendants searches the whole document rather than only the root's children, and
            // Single throws when the Id is missing or duplicated; the element is removed from
            // memory only.
            XElement invoice = DocumentXML.Descendants("Purchase").Single(c => c.Element("ID").Value == purchase.Id.ToString());
            invoice.Remove();
        }

        /// <summary>
        /// Writes every pending in-memory change through the base class; without this call, Add,
        /// Update, Delete and UpdatePurchaseTypeID are not persisted.
        /// </summary>
        public void SaveChanges()
        {
            base.SaveDocument();
        }
    }
}
