/*
 * Persists sales as Sale elements in an XML document, using TypeID to tell sales and quotes apart.
 * It also coordinates deletes across the line-item, address and payment repositories it is given.
 * The constructor either hands a legacy Document.xml to RenameFile or creates and saves an empty
 * Sales document. It then loads the file, renames old Document elements to Sale and seeds the ID
 * counter. Collection maps each element to a SaleModel and tolerates missing optional elements.
 * Delete removes related records from the other repositories' in-memory documents and sets a flag,
 * so the next SaveChanges saves those repositories before this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using DrabeNia.Shared;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using System.Xml.Linq;

namespace DrabeNia.Domain.Concrete
{
    public class XmlSaleRepository : BaseXML, ISaleRepository
    {
        // id used for adding new sales to XML
        private int lastId;

        private ISaleDetailRepository _saleDetailRepository;
        private IAddressRepository addressRepository;
        private ISalePaymentRepository paymentRepository;

        /// <summary>
        /// The document this instance reads and changes.
        /// </summary>
        private XDocument documentXML;
        private IEnumerable<SaleModel> collection;
        /// <summary>
        /// Set by Delete and cleared by SaveChanges. While it is true, SaveChanges also saves the
        /// three related repositories, whose documents Delete has changed.
        /// </summary>
        private bool _saveDelete = false;

        public XmlSaleRepository(IPaths paths, ISaleDetailRepository saleDetailRepository, IAddressRepository addressRepository, ISalePaymentRepository paymentRepository)
            : base(paths, Properties.Settings.Default.DocumentsFileName)
        {
            _saleDetailRepository = saleDetailRepository;
            this.addressRepository = addressRepository;
            this.paymentRepository = paymentRepository;

            // When the file is missing and a Document.xml exists, that file is passed to
            // RenameFile under this repository's documentName. The load below then runs without a
            // new document being created.
            if (!FileExists())
            {
                //check if document.xml exists
                if (paths.FileExistInCompanyPath("Document.xml"))
                {
                    paths.RenameFile("Document.xml", documentName);
                }
                //create doucments.xml
                else
                {
                    // Saved before LoadDocument runs so that the load finds a file. SaveChanges
                    // here touches only this document because the delete flag is still false.
                    documentXML = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"),
                        new XComment("sale list"),
                        new XElement("Sales"));

                    // save it
                    SaveChanges();
                }

            }

            // load and set lastId
            documentXML = LoadDocument();
            // Must run before the ID lookup, which looks only for Sale elements. A file still
            // using Document elements would otherwise leave lastId at 0, and new sales would reuse
            // existing IDs.
            ChangeDocumentName();
            string docID = documentXML.Root.Elements("Sale").Select(s => s.Element("ID").Value).LastOrDefault();
            // The last Sale element is the newest because Add appends. For a file ending with ID
            // 41, the next Add assigns 42.
            if (docID != null) lastId = int.Parse(docID);
        }

        public XDocument DocumentXML
        {
            get { return documentXML; }
        }

        public IEnumerable<SaleModel> Collection
        {
            get
            {
                if (collection == null)
                {
                    // These are out targets for TryParse inside the lambda. Each projection writes
                    // and reads them within the same expression, before the next element is
                    // mapped.
                    int salesPersonId;
                    int paymentMethodId;
                    // The mapping is deferred and runs on each enumeration against the current
                    // XML. Add writes an empty UserID or PaymentMethodID element for a null id,
                    // which TryParse rejects, so null round-trips. ParentId is omitted when null
                    // and read back as null by its absence. A missing TotalDue falls back to
                    // Amount, and a missing or empty CustomDate becomes null.
                    collection = DocumentXML.Root.Elements("Sale").Select(c => new SaleModel
                    {
                        Id = int.Parse(c.Element("ID").Value),
                        // used to populate the type of document (quote|sale)
                        TypeId = int.Parse(c.Element("TypeID").Value),
                        // Not null only if TypeID equals Invoice and qoute was converted into invoice
                        ParentId = !c.Descendants("ParentId").Any() ? (int?)null : int.Parse(c.Element("ParentId").Value),
                        SalesmanId = int.TryParse(c.Element("UserID").Value, out salesPersonId) ? salesPersonId : (int?)null,
                        CustomerId = int.Parse(c.Element("ContractorID").Value),
                        PaymentMethodId = c.Descendants("PaymentMethodID").Any() == false || int.TryParse(c.Element("PaymentMethodID").Value, out paymentMethodId) ==  false ? (int?)null : paymentMethodId,
                        Number = c.Element("Number").Value,
                        Total = Convert.ToDecimal(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                        TotalDue = c.Descendants("TotalDue").Any() ?
                            Convert.ToDecimal(c.Element("TotalDue").Value, CultureInfo.InvariantCulture) : Convert.ToDecimal(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                        SaleDate = DateTime.Parse(c.Element("IssueDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                        DueDate = DateTime.Parse(c.Element("DueDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                        Paid = bool.Parse(c.Element("Paid").Value),
                        Message = c.Descendants("Message").Any() ? c.Element("Message").Value : null,
                        PurchaseOrder = c.Descendants("PurchaseOrder").Any() ? c.Element("PurchaseOrder").Value : null,
                        CustomField1 = c.Descendants("CustomField1").Any() ? c.Element("CustomField1").Value : null,
                        CustomField2 = c.Descendants("CustomField2").Any() ? c.Element("CustomField2").Value : null,
                        CustomField3 = c.Descendants("CustomField3").Any() ? c.Element("CustomField3").Value : null,
                        CustomDate = !c.Descendants("CustomDate").Any() || string.IsNullOrEmpty(c.Element("CustomDate").Value) ? (DateTime?)null : DateTime.Parse(c.Element("CustomDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                        AdditionalNotes = c.Descendants("AdditionalNotes").Any() ? c.Element("AdditionalNotes").Value : null
                    });
                }
                return collection;
            }
        }

        public void Add(SaleModel sale)
        {
            // The new ID is assigned to the caller's model while the element is built, so the
            // caller sees it after Add returns.
            XElement newElement = new XElement("Sale");
            newElement.Add(new XElement("ID", sale.Id = ++lastId));
            newElement.Add(new XElement("TypeID", sale.TypeId));
            // Optional values are written only when present, and Collection reads their absence as
            // null. UserID and PaymentMethodID are always written, empty when null.
            if (sale.ParentId.HasValue)
                newElement.Add(new XElement("ParentId", sale.ParentId));
            newElement.Add(new XElement("UserID", sale.SalesmanId));
            newElement.Add(new XElement("ContractorID", sale.CustomerId));
            newElement.Add(new XElement("PaymentMethodID", sale.PaymentMethodId));
            newElement.Add(new XElement("Number", sale.Number));
            newElement.Add(new XElement("Amount", sale.Total));
            newElement.Add(new XElement("TotalDue", sale.TotalDue));
            // Dates use the en-GB short date pattern (day/month/year), the same culture Collection
            // parses with.
            newElement.Add(new XElement("IssueDate", sale.SaleDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            newElement.Add(new XElement("DueDate", sale.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            newElement.Add(new XElement("Paid", sale.Paid));
            if (sale.Message != null) newElement.Add(new XElement("Message", sale.Message));
            if (sale.PurchaseOrder != null) newElement.Add(new XElement("PurchaseOrder", sale.PurchaseOrder));
            if (sale.CustomField1 != null) newElement.Add(new XElement("CustomField1", sale.CustomField1));
            if (sale.CustomField2 != null) newElement.Add(new XElement("CustomField2", sale.CustomField2));
            if (sale.CustomField3 != null) newElement.Add(new XElement("CustomField3", sale.CustomField3));
            if (sale.CustomDate != null ) newElement.Add(new XElement("CustomDate", sale.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            if (sale.AdditionalNotes != null) newElement.Add(new XElement("AdditionalNotes", sale.AdditionalNotes));
            DocumentXML.Root.Add(newElement);
        }

        public void Update(SaleModel sale)
        {
            // Single throws when no Sale element, or more than one, has this ID.
            XElement saleXML =
                DocumentXML.Root.Elements("Sale")
                    .Single(c => c.Element("ID").Value == sale.Id.ToString());

            saleXML.SetElementValue("TypeID", sale.TypeId);
            // Nullable fields go to UpdateElement only when they carry a value. A null in the
            // model therefore leaves the stored element as it was rather than clearing it.
            if (sale.ParentId.HasValue)
                UpdateElement(saleXML, "ParentId", sale.ParentId);
            if (sale.SalesmanId.HasValue)
                UpdateElement(saleXML, "UserID", sale.SalesmanId);
            saleXML.SetElementValue("ContractorID", sale.CustomerId);
            if (sale.PaymentMethodId.HasValue)
                UpdateElement(saleXML, "PaymentMethodID", sale.PaymentMethodId);
            saleXML.SetElementValue("Number", sale.Number);
            saleXML.SetElementValue("Amount", sale.Total);
            UpdateElement(saleXML, "TotalDue", sale.TotalDue);
            saleXML.SetElementValue("IssueDate", sale.SaleDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            saleXML.SetElementValue("DueDate", sale.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            saleXML.SetElementValue("Paid", sale.Paid);
            if (sale.Message != null) UpdateElement(saleXML, "Message", sale.Message);
            if (sale.PurchaseOrder != null) UpdateElement(saleXML, "PurchaseOrder", sale.PurchaseOrder);
            if (sale.CustomField1 != null) UpdateElement(saleXML, "CustomField1", sale.CustomField1);
            if (sale.CustomField2 != null) UpdateElement(saleXML, "CustomField2", sale.CustomField2);
            if (sale.CustomField3 != null) UpdateElement(saleXML, "CustomField3", sale.CustomField3);
            if (sale.CustomDate != null)
            {
                string customDate = sale.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"));
                UpdateElement(saleXML, "CustomDate", customDate);
            }
            if (sale.AdditionalNotes != null) UpdateElement(saleXML, "AdditionalNotes", sale.AdditionalNotes);

        }

        public void Delete(SaleModel sale)
        {
            // delete all Sale`s sale line items
            IEnumerable<XElement> saleLineItems = _saleDetailRepository.DocumentItemXML.Root.Elements("SaleItem").Where(
                c => c.Element("DocumentID").Value == sale.Id.ToString());

            if (saleLineItems.Any()) saleLineItems.Remove();

            // delete Sale`s and Sale`s Shipping addresses
            IEnumerable<XElement> addressXML = addressRepository.AddressXML.Root.Elements("Address")
             .Where(a => a.Element("DocumentID").Value == sale.Id.ToString() && (a.Element("TypeID").Value == 1.ToString() || a.Element("TypeID").Value == 2.ToString()));
            if (addressXML.Any()) addressXML.Remove();

            // delete payments
            IEnumerable<XElement> paymentXML = paymentRepository.PaymentXML.Root.Elements("Payment").Where(
                p => p.Element("DocumentID").Value == sale.Id.ToString());

            if (paymentXML.Any()) paymentXML.Remove();

            // delete Sale
            DocumentXML.Descendants("Sale").Single(
                c => c.Element("ID").Value == sale.Id.ToString()).Remove();
            _saveDelete = true;
        }

        // change naming version 2.0 and below
        private void ChangeDocumentName()
        {

            if (DocumentXML.Root.Elements("Document").Any())
            {
                // Matches are copied to a list first, so renaming does not alter the sequence
                // being iterated. The rename stays in memory until SaveChanges.
                List<XElement> doc = DocumentXML.Descendants("Document").ToList();

                foreach (XElement item in doc)
                {
                    item.Name = "Sale";
                }
            }
        }

        public void SaveChanges()
        {
            // Related repositories are saved first, and the flag is reset so later saves write
            // only this document.
            if (_saveDelete)
            {
                _saleDetailRepository.SaveChanges();
                addressRepository.SaveChanges();
                paymentRepository.SaveChanges();

                _saveDelete = false;
            }

            SaveDocument(documentXML);
        }
    }
}
