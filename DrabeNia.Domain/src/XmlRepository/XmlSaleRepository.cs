/*
 * Stores sales as child elements of the root of an XML document and maps each element to and from
 * SaleModel. The constructor first makes sure a document exists, either by renaming a Document.xml
 * file in the company path or by creating an empty Sales root, and then renames any Document
 * elements to Sale. Collection reads the elements, while Add, Update and Delete edit the in-memory
 * DocumentXML; nothing is handed on until SaveChanges calls SaveDocument. Dates are written and
 * read with the en-GB short date pattern (day first), and amounts with invariant formatting, so
 * both directions agree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.Properties;
using DrabeNia.Shared;
using System.Xml.Linq;

namespace DrabeNia.Domain.XmlRepository
{
    public class XmlSaleRepository : BaseXMLCompanyPath, IRepository<SaleModel>
    {
        /// <summary>
        /// An existing Document.xml is renamed rather than replaced, so its records are kept under
        /// the configured file name instead of starting from an empty document.
        /// </summary>
        public XmlSaleRepository(IPaths paths) : base(paths, Settings.Default.DocumentsFileName, "Sale")
        {
            if (!FileExists())
            {
                if (paths.FileExistInCompanyPath("Document.xml"))
                {
                    paths.RenameFile("Document.xml", Settings.Default.DocumentsFileName);
                }
                else
                {
                    CreateXDocument("Sales", "sale list");
                }
            }

            ChangeDocumentName();
        }

        public IEnumerable<SaleModel> Collection
        {
            get
            {
                // The query is deferred, so each enumeration re-reads DocumentXML and sees later
                // edits. The elements ID, TypeID, UserID, ContractorID, Number, Amount, IssueDate,
                // DueDate and Paid must be present, or reading throws, while the other fields
                // become null when their element is absent.
                var sales = from c in DocumentXML.Root.Elements("Sale")
                            select new SaleModel
                            {
                                Id = int.Parse(c.Element("ID").Value),
                                TypeId = int.Parse(c.Element("TypeID").Value),
                                ParentId = c.Descendants("ParentId").Any() ? (int?)int.Parse(c.Element("ParentId").Value) : null,
                                SalesmanId = int.TryParse(c.Element("UserID").Value, out var salesPersonId) ? (int?)salesPersonId : null,
                                CustomerId = int.Parse(c.Element("ContractorID").Value),
                                PaymentMethodId = c.Descendants("PaymentMethodID").Any() && int.TryParse(c.Element("PaymentMethodID").Value, out var paymentMethodId) ? (int?)paymentMethodId : null,
                                Number = c.Element("Number").Value,
                                Total = Convert.ToDecimal(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                                TotalDue = c.Descendants("TotalDue").Any() ? Convert.ToDecimal(c.Element("TotalDue").Value, CultureInfo.InvariantCulture) : Convert.ToDecimal(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                                SaleDate = DateTime.Parse(c.Element("IssueDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                DueDate = DateTime.Parse(c.Element("DueDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                Paid = bool.Parse(c.Element("Paid").Value),
                                Message = c.Descendants("Message").Any() ? c.Element("Message").Value : null,
                                PurchaseOrder = c.Descendants("PurchaseOrder").Any() ? c.Element("PurchaseOrder").Value : null,
                                CustomField1 = c.Descendants("CustomField1").Any() ? c.Element("CustomField1").Value : null,
                                CustomField2 = c.Descendants("CustomField2").Any() ? c.Element("CustomField2").Value : null,
                                CustomField3 = c.Descendants("CustomField3").Any() ? c.Element("CustomField3").Value : null,
                                CustomDate = !c.Descendants("CustomDate").Any() || string.IsNullOrEmpty(c.Element("CustomDate").Value) ? (DateTime?)null : DateTime.Parse(c.Element("CustomDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                AdditionalNotes = c.Descendants("AdditionalNotes").Any() ? c.Element("AdditionalNotes").Value : null,
                            };
                return sales;
            }
        }

        public void Add(SaleModel sale)
        {
            var xSale = new XElement(elementName);
            // The value of GetLastId is assigned to sale.Id inside the ID element, so the caller's
            // model carries the id that was written.
            xSale.Add(new XElement("ID", sale.Id = GetLastId));
            xSale.Add(new XElement("TypeID", sale.TypeId));
            if (sale.ParentId.HasValue) xSale.Add(new XElement("ParentId", sale.ParentId));
            xSale.Add(new XElement("UserID", sale.SalesmanId));
            xSale.Add(new XElement("ContractorID", sale.CustomerId));
            // UserID and PaymentMethodID are always written, as empty elements when their values
            // are null, whereas the other optional fields below are written only when set.
            xSale.Add(new XElement("PaymentMethodID", sale.PaymentMethodId));
            xSale.Add(new XElement("Number", sale.Number));
            // XElement writes decimals in invariant form, which matches the invariant parse in
            // Collection.
            xSale.Add(new XElement("Amount", sale.Total));
            xSale.Add(new XElement("TotalDue", sale.TotalDue));
            xSale.Add(new XElement("IssueDate", sale.SaleDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            xSale.Add(new XElement("DueDate", sale.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            xSale.Add(new XElement("Paid", sale.Paid));
            if (sale.Message !=null) xSale.Add(new XElement("Message", sale.Message));
            if (sale.PurchaseOrder != null) xSale.Add(new XElement("PurchaseOrder", sale.PurchaseOrder));
            if (sale.CustomField1 != null) xSale.Add(new XElement("CustomField1", sale.CustomField1));
            if (sale.CustomField2 != null) xSale.Add(new XElement("CustomField2", sale.CustomField2));
            if (sale.CustomField3 != null) xSale.Add(new XElement("CustomField3", sale.CustomField3));
            if (sale.CustomDate.HasValue) xSale.Add(new XElement("CustomDate",sale.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            if (sale.AdditionalNotes != null) xSale.Add(new XElement("AdditionalNotes", sale.AdditionalNotes));
            DocumentXML.Root.Add(xSale);
        }


        public void Update(SaleModel sale)
        {

            // Single throws when no sale, or more than one sale, has this ID, so a missing record
            // is an error here. Optional fields that are null on the model are skipped, which
            // leaves whatever the element already holds.
            var docSale = DocumentXML.Root.Elements(elementName).Single(c => c.Element("ID").Value == sale.Id.ToString());
            docSale.SetElementValue("TypeID", sale.TypeId);
            if (sale.ParentId.HasValue) UpdateElement(docSale, "ParentId", sale.ParentId);
            // A null SalesmanId keeps the stored UserID, whereas Add would write an empty one.
            if (sale.SalesmanId.HasValue) UpdateElement(docSale, "UserID", sale.SalesmanId);
            docSale.SetElementValue("ContractorID", sale.CustomerId);
            if (sale.PaymentMethodId.HasValue) UpdateElement(docSale, "PaymentMethodID", sale.PaymentMethodId);
            docSale.SetElementValue("Number", sale.Number);
            docSale.SetElementValue("Amount", sale.Total);
            UpdateElement(docSale, "TotalDue", sale.TotalDue);
            docSale.SetElementValue("IssueDate", sale.SaleDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            docSale.SetElementValue("DueDate", sale.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            docSale.SetElementValue("Paid", sale.Paid);
            if (sale.Message != null) UpdateElement(docSale, "Message", sale.Message);
            if (sale.PurchaseOrder != null) UpdateElement(docSale, "PurchaseOrder", sale.PurchaseOrder);
            if (sale.CustomField1 != null) UpdateElement(docSale, "CustomField1", sale.CustomField1);
            if (sale.CustomField2 != null) UpdateElement(docSale, "CustomField2", sale.CustomField2);
            if (sale.CustomField3 != null) UpdateElement(docSale, "CustomField3", sale.CustomField3);
            if (sale.CustomDate.HasValue)
            {
                var customdate = sale.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"));
                UpdateElement(docSale, "CustomDate", customdate);
            }

            if (sale.AdditionalNotes != null) UpdateElement(docSale, "AdditionalNotes", sale.AdditionalNotes);
        }
        public void Delete(SaleModel sale)
        {
            // This searches all descendants rather than only the root's children, and Single
            // throws unless exactly one element has the ID.
            DocumentXML.Descendants(elementName).Single(c => c.Element("ID").Value == sale.Id.ToString()).Remove();
        }

        /// <summary>
        /// The guard looks only at direct children of the root, but once it passes, every Document
        /// element at any depth is renamed to Sale.
        /// </summary>
        private void ChangeDocumentName()
        {
            if (DocumentXML.Root.Elements("Document").Any())
            {
                var sales = DocumentXML.Descendants("Document").ToList();
                foreach (var sale in sales)
                    sale.Name = "Sale";
            }
        }

        /// <summary>
        /// Edits from Add, Update, Delete and the constructor's renaming are passed to SaveDocument
        /// only here.
        /// </summary>
        public void SaveChanges()
        {
            SaveDocument();
        }
    }
}
