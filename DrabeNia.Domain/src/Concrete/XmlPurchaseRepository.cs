/*
 * Keeps purchases in an XML document read from the purchase file, and creates that file with an
 * empty Purchases root when it is missing. Add, Update, Delete and UpdatePurchaseTypeID change
 * only the in-memory document, and nothing is written until SaveChanges. Collection turns each
 * Purchase element into a PurchaseModel each time it is enumerated. Delete also removes the
 * purchase's items, addresses and payments from the documents of the three injected repositories,
 * and the next SaveChanges saves those repositories before it saves this one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Data.Repository;
using DrabeNia.Shared;

namespace DrabeNia.Domain.Concrete
{
    /// <summary>
    /// FileExists, LoadDocument, SaveDocument and UpdateElement come from BaseXML, which receives
    /// the purchase file name from settings.
    /// </summary>
    public class XmlPurchaseRepository : BaseXML, IPurchaseRepository
    {
        /// <summary>
        /// Id counter of this instance, set from the file by the constructor.
        /// </summary>
        private int lastId;
        /// <summary>
        /// Delete edits this repository's PurchaseItemXML document, and SaveChanges saves it after
        /// a delete.
        /// </summary>
        private IPurchaseDetailRepository purchaseItemRepository;
        /// <summary>
        /// Delete removes this purchase's addresses from this repository's AddressXML document.
        /// </summary>
        private IAddressRepository addressRepository;
        /// <summary>
        /// Delete removes this purchase's payments from this repository's PurchasePaymentXML
        /// document.
        /// </summary>
        private IPurchasePaymentRepository purchasePaymentRepository;
        /// <summary>
        /// The document this instance reads and changes.
        /// </summary>
        private XDocument purchaseXML;
        /// <summary>
        /// Holds the query built on the first read of Collection, not its results; LINQ runs it
        /// again on each enumeration, so later Add, Update and Delete calls appear without
        /// rebuilding it.
        /// </summary>
        private IEnumerable<PurchaseModel> collection;
        /// <summary>
        /// Set by Delete and cleared by SaveChanges; while it is true, SaveChanges also saves the
        /// item, address and payment repositories.
        /// </summary>
        private bool saveDelete = false;

        /// <param name="paths">Path object.</param>
        /// <param name="purchaseItemRepository">Purchase item repository.</param>
        /// <param name="addressRepository">Address repository</param>
        public XmlPurchaseRepository(IPaths paths, IPurchaseDetailRepository purchaseItemRepository,
                                     IAddressRepository addressRepository, IPurchasePaymentRepository purchasePaymentRepository)
            : base(paths, Properties.Settings.Default.PurchaseFileName)
        {
            this.purchaseItemRepository = purchaseItemRepository;
            this.addressRepository = addressRepository;
            this.purchasePaymentRepository = purchasePaymentRepository;

            // When the file is missing, a document with a declaration, a comment and an empty
            // Purchases root is written first, so LoadDocument below has a file to read;
            // saveDelete is still false, so only this document is saved.
            if (!FileExists())
            {
                purchaseXML = new XDocument(
                      new XDeclaration("1.0", "utf-8", "yes"),
                      new XComment("purchase list"),
                      new XElement("Purchases")
                      );

                SaveChanges();
            }

            // Replaces the document built above with the one read from the file.
            purchaseXML = LoadDocument();

            // Takes the ID of the last Purchase element in document order, not the largest ID; Add
            // appends at the end, so with IDs 3, 5, 8 the counter starts at 8 and the next Add
            // gets 9. An empty root leaves lastId at 0, so the first purchase gets 1, and a
            // non-numeric last ID makes int.Parse throw.
            var lastPurchaseId = (from s in purchaseXML.Root.Elements("Purchase")
                                  select s.Element("ID").Value).LastOrDefault();

            if (lastPurchaseId != null)
                lastId = int.Parse(lastPurchaseId);
        }

        /// <summary>
        /// Updates type Id from '1' (Quote) to '6' (Purchase).  This is 
        /// required as there is no seperate purchase save method, 
        /// therefore Quote Type ID '1' is used instead.
        /// </summary>
        public void UpdatePurchaseTypeID()
        {
            // Only TypeID text exactly equal to "1" matches, and ToList fixes the set before the
            // loop edits it.
            List<XElement> purchases = (from p in purchaseXML.Root.Elements("Purchase")
                        where p.Element("TypeID").Value == "1"
                        select p).ToList();

            if (purchases.Count() > 0)
            {
                foreach (XElement purchase in purchases)
                {
                    // The change stays in memory until SaveChanges; Collection shows it on its
                    // next enumeration.
                    purchase.Element("TypeID").Value = "6";
                }
            }
        }
       
        #region Properties
        /// <summary>
        /// Gets  purchase XML.
        /// </summary>
        public XDocument PurchaseXML
        {
            get { return purchaseXML; }
        }

        /// <summary>
        /// Gets the collection.
        /// </summary>
        public IEnumerable<PurchaseModel> Collection
        {
            get
            {  
                if (collection == null)
                {
                    int salesPersonId;
                    int paymentMethodId;

                    // Nothing is parsed here; a missing required element or an unparsable value
                    // throws only when the collection is enumerated.
                    collection = from c in PurchaseXML.Root.Elements("Purchase")
                                 select new PurchaseModel
                                 {
                                     // UserID and PaymentMethodID use TryParse because Add writes
                                     // an empty element for a null id, and empty text maps back to
                                     // null. TotalDue falls back to Amount when absent. Dates are
                                     // parsed with en-GB rules to match the "d" format Add and
                                     // Update write, so the day comes before the month. A missing
                                     // optional text element becomes null, except Number, which
                                     // becomes an empty string.
                                     Id = int.Parse(c.Element("ID").Value),
                                     TypeId = int.Parse(c.Element("TypeID").Value),
                                     UserId = int.TryParse(c.Element("UserID").Value, out salesPersonId) ? salesPersonId : (int?)null,
                                     SupplierId = int.Parse(c.Element("SupplierID").Value),
                                     PaymentMethodId = int.TryParse(c.Element("PaymentMethodID").Value, out paymentMethodId) ? paymentMethodId : (int?)null,
                                     Number = c.Descendants("Number").Any() ? c.Element("Number").Value : String.Empty,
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
                }

                // Each caller that enumerates the returned query parses the document again.
                return collection;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds a new purchase.
        /// </summary>
        /// <param name="purchase">
        /// <see cref="PurchaseModel"/> object to be added.
        /// </param>
        public void Add(PurchaseModel purchase)
        {
            XElement newPurchase = new XElement("Purchase");
            // The counter is advanced first and the new ID is written back into purchase.Id, so
            // the caller learns the stored ID; with lastId 8, both the element and the model get
            // 9.
            newPurchase.Add(new XElement("ID",
                purchase.Id = ++lastId));
            newPurchase.Add(new XElement("TypeID", purchase.TypeId));
            newPurchase.Add(new XElement("UserID", purchase.UserId));
            newPurchase.Add(new XElement("SupplierID", purchase.SupplierId));
            newPurchase.Add(new XElement("PaymentMethodID", purchase.PaymentMethodId));
            newPurchase.Add(new XElement("Number", purchase.Number));
            // XElement writes decimals in XML's culture-independent number format, which
            // Collection reads with the invariant culture.
            newPurchase.Add(new XElement("Amount", purchase.Total));
            newPurchase.Add(new XElement("TotalDue", purchase.TotalDue));
            // Dates are written as en-GB short dates, the culture Collection parses them with.
            newPurchase.Add(new XElement("PurchaseDate", purchase.PurchaseDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            newPurchase.Add(new XElement("PaymentDueDate", purchase.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));
            newPurchase.Add(new XElement("Paid", purchase.Paid));

            // Optional elements are written only when they have a value, and Collection tells them
            // apart by checking whether the element exists.
            if (purchase.Message != null)
                newPurchase.Add(new XElement("Message", purchase.Message));

            if (purchase.ReferenceNumber != null)
                newPurchase.Add(new XElement("ReferenceNumber", purchase.ReferenceNumber));

            if (purchase.CustomField1 != null)
                newPurchase.Add(new XElement("CustomField1", purchase.CustomField1));

            if (purchase.CustomField2 != null)
                newPurchase.Add(new XElement("CustomField2", purchase.CustomField2));

            if (purchase.CustomField3 != null)
                newPurchase.Add(new XElement("CustomField3", purchase.CustomField3));

            if (purchase.CustomDate.HasValue)
                newPurchase.Add(new XElement("CustomDate", purchase.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"))));

            if (purchase.AdditionalNotes != null)
                newPurchase.Add(new XElement("AdditionalNotes", purchase.AdditionalNotes));

            // Appending at the end makes this the element whose ID the constructor reads on the
            // next load; nothing is saved until SaveChanges.
            PurchaseXML.Root.Add(newPurchase);
        }

        /// <summary>
        /// Updates the specified purchase.
        /// </summary>
        /// <param name="purchase">
        /// <see cref="PurchaseModel"/> object to update.
        /// </param>
        public void Update(PurchaseModel purchase)
        {
            // Single throws when no Purchase has this ID or when more than one does.
            XElement update = PurchaseXML.Root.Elements("Purchase")
                .Single(c => c.Element("ID").Value == purchase.Id.ToString());

            // Required fields are overwritten with the model's values; UserID, PaymentMethodID and
            // TotalDue go through the base class UpdateElement instead.
            update.SetElementValue("TypeID", purchase.TypeId);
            UpdateElement(update, "UserID", purchase.UserId);
            update.SetElementValue("SupplierID", purchase.SupplierId);
            UpdateElement(update, "PaymentMethodID", purchase.PaymentMethodId);
            update.SetElementValue("Number", purchase.Number);
            update.SetElementValue("Amount", purchase.Total);
            UpdateElement(update, "TotalDue", purchase.TotalDue);
            update.SetElementValue("PurchaseDate", purchase.PurchaseDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            update.SetElementValue("PaymentDueDate", purchase.DueDate.ToString("d", CultureInfo.GetCultureInfo("en-GB")));
            update.SetElementValue("Paid", purchase.Paid);

            // Optional fields change only when the model holds a value; a null leaves the stored
            // element and its old value in place, so this method cannot clear them.
            if (purchase.Message != null)
                update.SetElementValue("Message", purchase.Message);

            if (purchase.ReferenceNumber != null)
                update.SetElementValue("ReferenceNumber", purchase.ReferenceNumber);

            if (purchase.CustomField1 != null)
                UpdateElement(update, "CustomField1", purchase.CustomField1);

            if (purchase.CustomField2 != null)
                UpdateElement(update, "CustomField2", purchase.CustomField2);

            if (purchase.CustomField3 != null)
                UpdateElement(update, "CustomField3", purchase.CustomField3);

            if (purchase.CustomDate.HasValue)
            {
                var customDate = purchase.CustomDate.Value.ToString("d", CultureInfo.GetCultureInfo("en-GB"));
                update.SetElementValue("CustomDate", customDate);
            }

            if (purchase.AdditionalNotes != null)
                update.SetElementValue("AdditionalNotes", purchase.AdditionalNotes);
        }


        /// <summary>
        /// Deletes the specified purchase.
        /// </summary>
        /// <param name="purchase">
        /// <see cref="PurchaseModel"/> to delete.
        /// </param>
        public void Delete(PurchaseModel purchase)
        {   
            //delete linked purchase items
            var items = from c in purchaseItemRepository.PurchaseItemXML.Root.Elements("PurchaseItem")
                        where c.Element("PurchaseID").Value == purchase.Id.ToString()
                        select c;

            // Remove on the query detaches every matching item from the item repository's
            // document; that file changes only when SaveChanges saves it.
            if (items.Any())
                items.Remove();

            //delete linked addresses
            var address = from a in addressRepository.AddressXML.Root.Elements("Address")
                        where a.Element("DocumentID").Value == purchase.Id.ToString() &&
                        (a.Element("TypeID").Value == 3.ToString() || a.Element("TypeID").Value == 4.ToString())
                        select a;

            // Only addresses whose DocumentID is this purchase and whose TypeID is 3 or 4 are
            // removed, so an address with the same DocumentID and another TypeID stays.
            if (address.Any())
                address.Remove();

            //delete linked payments
            var payments = from p in purchasePaymentRepository.PurchasePaymentXML.Root.Elements("PurchasePayment")
                           where p.Element("PurchaseID").Value == purchase.Id.ToString()
                           select p;

            // Payments match on PurchaseID alone.
            if (payments.Any())
                payments.Remove();

            //delete purchase
            XElement oldPurchase =
                (from c in PurchaseXML.Descendants("Purchase")
                 where c.Element("ID").Value == purchase.Id.ToString()
                 select c).Single();

            // The linked records are removed before this lookup, so if Single throws because no
            // purchase or several purchases match, they are already gone from the other in-memory
            // documents, though none of this reaches disk until SaveChanges.
            oldPurchase.Remove();

            // Tells the next SaveChanges to save the three linked repositories as well.
            saveDelete = true;
        }

        /// <summary>
        /// Saves all changes to the repository.
        /// </summary>
        public void SaveChanges()
        {
            // Each cast throws InvalidCastException unless the injected repository also implements
            // IRepository of its model type; the linked files are written before the purchase
            // file.
            if (saveDelete)
            {
                ((IRepository<PurchaseDetailModel>)purchaseItemRepository).SaveChanges();
                ((IRepository<AddressModel>)addressRepository).SaveChanges();
                ((IRepository<PurchasePaymentModel>)purchasePaymentRepository).SaveChanges();
                // Resetting the flag means later saves write only the purchase file until the next
                // Delete.
                saveDelete = false;
            }

            // Writes this document whether or not anything changed.
            SaveDocument(purchaseXML);
        }

        #endregion
    }
}
