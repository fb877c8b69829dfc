/*
 * Keeps documents as Document elements in one XML file, loading the tree once in the constructor
 * and changing it in memory until SaveChanges writes it back. The constructor creates the file
 * with an empty Documents root when it is absent and seeds the ID counter from the stored
 * elements. Collection maps elements to Document objects through a deferred query, while Add and
 * Update write fields with the same number and date formats the query reads. Remove also strips
 * matching items, addresses and payments from the trees of three injected repositories before
 * deleting the document element itself.
 */
using DrabeNia.Configuration.Abstract;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace DrabeNia.Domain.Concrete
{
    public class XmlDocumentRepository : BaseXML, IDocumentRepository
    {
        /// <summary>
        /// Id counter of this instance; it is seeded from the file in the constructor.
        /// </summary>
        private int lastId;

        private IDocumentSettings documentSettings;
        private IConfigurationSettings settings;
        private IDocumentItemRepository documentItemRepository;
        private IAddressRepository addressRepository;
        private IPaymentRepository paymentRepository;

        /// <summary>
        /// The XML tree this instance reads and changes.
        /// </summary>
        private XDocument documentXML;
        private IEnumerable<Document> collection;

        public XmlDocumentRepository(IPaths paths, IDocumentSettings documentSettings,
            IConfigurationSettings settings, IDocumentItemRepository documentItemRepository,IAddressRepository addressRepository
            ,IPaymentRepository paymentRepository)
            : base(paths, Properties.Settings.Default.DocumentsFileName)
        {
            this.documentSettings = documentSettings;
            this.settings = settings;
            this.documentItemRepository = documentItemRepository;
            this.addressRepository = addressRepository;
            this.paymentRepository = paymentRepository;

            // On first run this writes an empty tree, so LoadDocument below always has a file to
            // read; SaveChanges works here because documentXML was assigned just before.
            if (!FileExists())
                {
                    documentXML = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                        new XComment("documents list"),
                        new XElement("Documents"));

                    SaveChanges();
                }

                documentXML = LoadDocument();

                // Takes the ID of the last Document element in file order; Add always appends at
                // the end, so that element carries the newest ID. With no elements lastId stays 0
                // and the first Add assigns 1.
                string lastIdString = documentXML.Root.Elements("Document")
                                    .Select(s => s.Element("ID").Value)
                                    .LastOrDefault();
                if (lastIdString != null) lastId = int.Parse(lastIdString);
        }

        public XDocument DocumentXML
        {
            get { return documentXML; }
        }

        public IEnumerable<Domain.Entities.Document> Collection
        {
            get
            {
                // The query is built once per instance, but LINQ queries are deferred, so each
                // enumeration reruns it over the current tree: later Add, Update and Remove calls
                // show up, and each pass yields new Document objects.
                if (collection == null)
                {
                    // ID, TypeID, ContractorID (mapped to CustomerID), Number, Amount, IssueDate,
                    // DueDate and Paid must exist, or enumeration throws. UserID must exist but
                    // may be empty: Add writes an empty element for a null UserID, TryParse fails
                    // and the property becomes null. PaymentMethodID may also be missing, because
                    // Update removes it when set to null.
                    collection = (from c in DocumentXML.Root.Elements("Document")
                                  select new Document()
                                  {
                                      // Amount is read with the invariant culture, matching how
                                      // XElement writes a decimal, so 12.5 round-trips as "12.5"
                                      // on any machine. Dates use en-GB for both reading and
                                      // writing, so day and month never swap. Optional text fields
                                      // fall back to an empty string and CustomDate to null when
                                      // absent, as after an Add with that custom setting off.
                                      ID = int.Parse(c.Element("ID").Value),
                                      TypeID = int.Parse(c.Element("TypeID").Value),
                                      UserID = int.TryParse(c.Element("UserID").Value, out int salesPersonId) ? (int?)salesPersonId : null,
                                      CustomerID = int.Parse(c.Element("ContractorID").Value),
                                      PaymentMethodID = (c.Descendants("PaymentMethodID").Any() && int.TryParse(c.Element("PaymentMethodID").Value, out int paymentMethodId))? (int?)paymentMethodId : null,
                                      Number = c.Element("Number").Value,
                                      Total = Convert.ToDecimal(c.Element("Amount").Value, CultureInfo.InvariantCulture),
                                      IssueDate = DateTime.Parse(c.Element("IssueDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                      DueDate = DateTime.Parse(c.Element("DueDate").Value, CultureInfo.GetCultureInfo("en-GB")),
                                      Paid = bool.Parse(c.Element("Paid").Value),
                                      Message = (c.Descendants("Message").Any()) ? c.Element("Message").Value : string.Empty,
                                      PurchaseOrder = (c.Descendants("PurchaseOrder").Any()) ? c.Element("PurchaseOrder").Value : string.Empty,
                                      CustomField1 = (c.Descendants("CustomField1").Any()) ? c.Element("CustomField1").Value : string.Empty,
                                      CustomField2 = (c.Descendants("CustomField2").Any()) ? c.Element("CustomField2").Value : string.Empty,
                                      CustomField3 = (c.Descendants("CustomField3").Any()) ? c.Element("CustomField3").Value : string.Empty,
                                      CustomDate = (c.Descendants("CustomDate").Any()) ? (DateTime?)DateTime.Parse(c.Element("CustomDate").Value, CultureInfo.GetCultureInfo("en-GB")) : null,
                                      AdditionalNotes = (c.Descendants("AdditionalNotes").Any()) ? c.Element("AdditionalNotes").Value : string.Empty
                                  });
                }

                return collection;
            }
        }

        /// <summary>
        /// The next ID is written both into the element and onto the passed document, e.g. lastId 7
        /// gives 8 for both; the counter advances in memory whether or not anything is saved.
        /// </summary>
        public void Add(Document document, bool saveChanges = false)
        {
            // Each custom field element is built only when its setting is on; otherwise null is
            // passed, the XElement constructor ignores null content, and the element is left out.
            // CustomDate also needs a value.
            DocumentXML.Root.Add(
                new XElement("Document",
                            new XElement("ID",
                                document.ID = ++lastId),
                            new XElement("TypeID", document.TypeID),
                            new XElement("UserID", document.UserID),
                            new XElement("ContractorID", document.CustomerID),
                            new XElement("PaymentMethodID", document.PaymentMethodID),
                            new XElement("Number", document.Number),
                            new XElement("Amount", document.Total),
                            new XElement("IssueDate", document.IssueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                            new XElement("DueDate", document.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))),
                            new XElement("Paid", document.Paid),
                            new XElement("Message", document.Message),
                            new XElement("PurchaseOrder", document.PurchaseOrder),
                            settings.UseCustomTextField1 ? new XElement("CustomField1", document.CustomField1) : null,
                            settings.UseCustomTextField2 ? new XElement("CustomField2", document.CustomField2) : null,
                            settings.UseCustomTextField3 ? new XElement("CustomField3", document.CustomField3) : null,
                            settings.UseCustomDateField && document.CustomDate.HasValue ? new XElement("CustomDate", document.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"))) : null,
                            new XElement("AdditionalNotes", document.AdditionalNotes)
                ));

            // Without the flag the new element lives only in memory until SaveChanges is called.
            if (saveChanges)
                SaveChanges();
        }

        /// <summary>
        /// Single throws if no element, or more than one, has the document's ID.
        /// </summary>
        public void Update(Document document, bool saveChanges = false)
        {
            XElement documentElement = DocumentXML.Root.Elements("Document")
                                                    .Single(c => c.Element("ID").Value == document.ID.ToString());

            documentElement.SetElementValue("TypeID", document.TypeID);
            UpdateElement(documentElement, "UserID", document.UserID);
            documentElement.SetElementValue("ContractorID", document.CustomerID);
            // SetElementValue with null deletes the child, so a null PaymentMethodID removes that
            // element and Collection then reads it back as null.
            documentElement.SetElementValue("PaymentMethodID", document.PaymentMethodID);
            documentElement.SetElementValue("Number", document.Number);
            documentElement.SetElementValue("Amount", document.Total);
            documentElement.SetElementValue("IssueDate", document.IssueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            documentElement.SetElementValue("DueDate", document.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            documentElement.SetElementValue("Paid", document.Paid);
            documentElement.SetElementValue("Message", document.Message);
            UpdateElement(documentElement, "PurchaseOrder", document.PurchaseOrder);

            // Each custom text field is written only while its setting is on; with the setting
            // off, any stored element is left unchanged.
            if (settings.UseCustomTextField1)
                UpdateElement(documentElement, "CustomField1", document.CustomField1);

            if (settings.UseCustomTextField2)
                UpdateElement(documentElement, "CustomField2", document.CustomField2);

            if (settings.UseCustomTextField3)
                UpdateElement(documentElement, "CustomField3", document.CustomField3);

            // When this setting is on, document.CustomDate must have a value, since Value throws
            // InvalidOperationException otherwise; the element is added when missing, as for
            // documents stored while the setting was off.
            if (settings.UseCustomDateField)
            {
                if (documentElement.Descendants("CustomDate").Any())
                    documentElement.SetElementValue("CustomDate", document.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
                else
                    documentElement.Add(new XElement("CustomDate", document.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            }


            UpdateElement(documentElement, "AdditionalNotes", document.AdditionalNotes);

            if (saveChanges)
                SaveChanges();
        }

        /// <summary>
        /// Related DocumentItem, Address and Payment elements are found by comparing their
        /// DocumentID text with this document's ID, and are removed before the document element
        /// itself.
        /// </summary>
        public void Remove(Document document, bool saveChanges = false)
        {
            IEnumerable<XElement> documentItems = documentItemRepository.DocumentItemXML.Root.Elements("DocumentItem")
                                                                        .Where(c => c.Element("DocumentID").Value == document.ID.ToString());
            // The Remove extension detaches each matched element from its parent, copying the
            // sequence first, so removal does not disturb the Where query being enumerated.
            if (documentItems.Any()) documentItems.Remove();

            IEnumerable<XElement> addresses = addressRepository.AddressXML.Root.Elements("Address")
                                                                        .Where(a => a.Element("DocumentID").Value == document.ID.ToString());
            if (addresses.Any()) addresses.Remove();

            IEnumerable<XElement> payments = paymentRepository.PaymentXML.Root.Elements("Payment")
                                                                        .Where(p => p.Element("DocumentID").Value == document.ID.ToString());
            if (payments.Any()) payments.Remove();

            // If no element has this ID, Single throws after the related elements are already gone
            // from the other trees in memory; nothing has been saved at that point.
            DocumentXML.Descendants("Document").Single(c => c.Element("ID").Value == document.ID.ToString()).Remove();

            // The three related trees are saved before this one, so one call persists the whole
            // removal; without the flag, all four trees keep their changes only in memory.
            if (saveChanges)
            {
                documentItemRepository.SaveChanges();
                addressRepository.SaveChanges();
                paymentRepository.SaveChanges();
                SaveChanges();
            }
        }

        public void SaveChanges()
        {
            // Writes this instance's tree.
            SaveDocument(documentXML);
        }

    }

}
