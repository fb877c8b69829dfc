/*
 * Stores invoice headers in an XML file under the company folder, loaded once into a shared static
 * XDocument, and maps Document elements to Document objects through a lazily built query. New
 * documents get IDs counted up from the last element in the file. Remove cascades: it deletes the
 * document's line items, addresses and payments from the trees held by FakturaModel before it
 * deletes the document element itself. Add, Update and Remove change memory only unless
 * saveChanges is true.
 */
using FakturaMVVM.Interfaces;
using FakturaMVVM.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class DocumentsXML : BaseXML
    {
        /// <summary>
        /// Seeded from the ID of the last Document element in file order. Add pre-increments it, so
        /// if the last ID is 12 the next document gets 13.
        /// </summary>
        private static int lastId;
        private static string path;
        private IEnumerable<Document> collection;
        private static XDocument documentXML;

        public IEnumerable<Document> Collection
        {
            get
            {
                if (collection == null)
                {
                    int salesPersonId;
                    int paymentMethodId;

                    // The query is deferred, so it re-reads the shared tree on each enumeration.
                    // UserID and PaymentMethodID become null when their text does not parse, which
                    // covers the empty element Add writes for a null value, and PaymentMethodID is
                    // also null when its element is missing. Amount is read into Total. Dates are
                    // parsed as en-GB short dates, with the day before the month, to match what
                    // Add and Update write, so changing one format without the other breaks
                    // loading.
                    collection = DocumentXML.Root.Elements("Document")
                    .Select(c => new Document
                    {
                        ID = int.Parse(c.Element("ID").Value),
                        TypeID = int.Parse(c.Element("TypeID").Value),
                        UserID = int.TryParse(c.Element("UserID").Value, out salesPersonId) == false ? (int?)null : salesPersonId,
                        ContractorID = int.Parse(c.Element("ContractorID").Value),
                        PaymentMethodID = c.Descendants("PaymentMethodID").Any() == false || int.TryParse(c.Element("PaymentMethodID").Value, out paymentMethodId) == false ?
                    (int?)null : paymentMethodId,
                        Number = c.Element("Number").Value,
                        Total = Convert.ToDecimal(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                        IssueDate = DateTime.Parse(c.Element("IssueDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                        DueDate = DateTime.Parse(c.Element("DueDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                        Paid = bool.Parse(c.Element("Paid").Value),
                        Message = c.Descendants("Message").Any() ? c.Element("Message").Value : string.Empty,
                        PurchaseOrder = c.Descendants("PurchaseOrder").Any() ? c.Element("PurchaseOrder").Value : string.Empty
                    });
                }

                return collection;
            }
        }

        public XDocument DocumentXML
        {
            get { return documentXML; }
        }

        /// <summary>
        /// Creates the file with an empty Documents root when it is absent, then always loads the
        /// tree from disk.
        /// </summary>
        static DocumentsXML()
        {
            path = Path.Combine(Configuration.CompanyPath, Settings.Default.DocumentsFileName);

            if (File.Exists(path) == false)
            {
                documentXML = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                   new XComment("documents list"),
                   new XElement("Documents"));

                documentXML.Save(path);
            }

            documentXML = XDocument.Load(path);

            string lastIdTmp = documentXML.Root.Elements("Document")
                .Select(s => s.Element("ID").Value)
                .LastOrDefault();

            if (lastIdTmp != null)
            {
                lastId = int.Parse(lastIdTmp);
            }
        }

        /// <summary>
        /// Writes the new ID back onto document first. Dates are stored as en-GB short-date text
        /// with no time part, so any time of day is lost when the file is read again. The related
        /// files are untouched here.
        /// </summary>
        public void Add(Document document, bool saveChanges = false)
        {
            DocumentXML.Root.Add(
                new XElement("Document",
                    new XElement("ID", document.ID = ++lastId),
                    new XElement("TypeID", document.TypeID),
                    new XElement("UserID", document.UserID),
                    new XElement("ContractorID", document.ContractorID),
                    new XElement("PaymentMethodID", document.PaymentMethodID),
                    new XElement("Number", document.Number),
                    new XElement("Amount", document.Total),
                    new XElement("IssueDate", document.IssueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                    new XElement("DueDate", document.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                    new XElement("Paid", document.Paid),
                    new XElement("Message", document.Message),
                    new XElement("PurchaseOrder", document.PurchaseOrder)));

            if (saveChanges)
                this.SaveChanges();
        }

        /// <summary>
        /// Single requires exactly one element with the document's ID. SetElementValue removes a
        /// child when given null, so a null PaymentMethodID or Message deletes its element, and
        /// Collection then yields null or an empty string.
        /// </summary>
        public void Update(Document document, bool saveChanges = false)
        {
            XElement node = DocumentXML.Root.Elements("Document")
                .Single(c => c.Element("ID").Value == document.ID.ToString());

            node.SetElementValue("TypeID", document.TypeID);
            UpdateElement(node, "UserID", document.UserID);
            node.SetElementValue("ContractorID", document.ContractorID);
            node.SetElementValue("PaymentMethodID", document.PaymentMethodID);
            node.SetElementValue("Number", document.Number);
            node.SetElementValue("Amount", document.Total);
            node.SetElementValue("IssueDate", document.IssueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            node.SetElementValue("DueDate", document.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            node.SetElementValue("Paid", document.Paid);
            node.SetElementValue("Message", document.Message);
            UpdateElement(node, "PurchaseOrder", document.PurchaseOrder);

            if (saveChanges)
                this.SaveChanges();
        }

        public void Remove(Document document, bool saveChanges = false)
        {
            // Related rows are matched by comparing their DocumentID text with the document's ID
            // as a string. Each sequence's Remove extension detaches every match from its parent.
            IEnumerable<XElement> items = FakturaModel.DocumentItems.DocumentItemXML.Root.Elements("DocumentItem")
                .Where(c => c.Element("DocumentID").Value == document.ID.ToString());

            if (items.Any())
                items.Remove();

            IEnumerable<XElement> addresses = FakturaModel.Addresses.AddressXML.Root.Elements("Address")
                .Where(a => a.Element("DocumentID").Value == document.ID.ToString());

            if (addresses.Any())
                addresses.Remove();

            IEnumerable<XElement> payments = FakturaModel.Payments.PaymentXML.Root.Elements("Payment")
                .Where(p => p.Element("DocumentID").Value == document.ID.ToString());

            if (payments.Any())
                payments.Remove();

            // Single throws unless exactly one Document element has this ID.
            DocumentXML.Descendants("Document")
                .Single(c => c.Element("ID").Value == document.ID.ToString()).Remove();

            if (saveChanges) // Only relevant if it is to be removed while keeping changes
            {
                // When saveChanges is false, all four trees stay changed only in memory, and the
                // caller must save each one.
                FakturaModel.DocumentItems.SaveChanges();
                FakturaModel.Addresses.SaveChanges(); // the related files are saved before the documents file
                FakturaModel.Payments.SaveChanges();
                SaveChanges();
            }
        }

        /// <summary>
        /// Saves the shared tree over the documents file.
        /// </summary>
        public void SaveChanges()
        {
            documentXML.Save(path);
        }
    }
}
