/*
 * Presents a stored Document to the view and adds display values the entity lacks: customer name,
 * post code, payment method and salesperson names, paid amount and balance. The first constructor
 * only wraps the document and repository. The second also resolves those names through repository
 * collections and derives Balance as Total minus payments. Most document fields pass straight
 * through to the entity, some with change notification. Computed properties such as Type, Name,
 * IsOverdue, NoteFirstLine, Customer and DocumentItems are evaluated again from the document or
 * repository on every read.
 */
using System;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Properties;
using System.Linq;
using System.IO;

namespace DrabeNia.ViewModel
{
    public class DocumentViewModel:BaseViewModel
    {
        /// <summary>
        /// Source of the lookup collections queried by the second constructor, DocumentItems and
        /// Customer.
        /// </summary>
        private IRepository repository;

        public DocumentViewModel(Document document, IRepository repository)
        {
            this.repository = repository;
            this.document = document;
        }

        /// <summary>
        /// customer is dereferenced without a check, so it must not be null. Balance is computed
        /// once from the document's Total here; for example, Total 250 and payments 100 give 150.
        /// </summary>
        public DocumentViewModel(Document document, Customer customer, IRepository repository, decimal payments) : this(document, repository)
        {
            this.customerName = customer.Name;
            this.postCode = customer.PostCode;
            this.payments = payments;
            this.balance = this.Total - payments;
            // A payment method is looked up only when the document has an ID; if none matches,
            // PaymentMethod stays null.
            if (document.PaymentMethodID.HasValue == true)
            {
                var paymentMethod = repository.PaymentMethods.Collection.Where(s => s.ID == document.PaymentMethodID).FirstOrDefault();
                if (paymentMethod != null)
                {
                    this.paymentMethod = paymentMethod.Name;
                }
            }

            // With no matching salesman, Salesperson is an empty string rather than null.
            var salesMen = repository.Salesmen.Collection.Where(s => s.ID == document.UserID).FirstOrDefault();
            if (salesMen != null)
            {
                this.salesPerson = salesMen.Name;
            }
            else
            {
                this.salesPerson = string.Empty;
            }
        }

        #region param

        /// <summary>
        /// Backing entity; every pass-through property reads and writes it directly.
        /// </summary>
        private Document document;
        private string customerName;
        private decimal balance;
        /// <summary>
        /// Backs PurchaseOrde only; PurchaseOrder reads the document instead.
        /// </summary>
        private string purchaseOrder;
        private decimal payments;
        private string postCode;
        private string paymentMethod;
        private string salesPerson;
        #endregion


        #region prop

        public Document Document
        {
            get { return document; }
        }

        /// <summary>
        /// Builds a new list on every read by inner-joining this document's items with products and
        /// tax rates, so an item whose product or tax rate is not found is left out. Each element
        /// is an anonymous object, exposed as Object, carrying the document's Type, an Unchanged
        /// state and the whole tax rate entity. ProductName falls back to the product's name when
        /// the item's own is null or empty.
        /// </summary>
        public Object DocumentItems
        {
            get
            {
                return (from d in repository.DocumentItems.Collection
                        join p in repository.Products.Collection
                        on d.ProductID equals p.ID
                        join t in repository.TaxRates.Collection
                        on d.TaxRateID equals t.ID
                        where d.DocumentID == this.ID
                        select new
                        {
                            UnitPrice = d.UnitPrice,
                            Quantity = d.Quantity,
                            Discount = d.Discount,
                            DocumentID = d.DocumentID,
                            Description = d.Description,
                            Units = d.Units,
                            TypeID = p.TypeID,
                            SubTotal = d.SubTotal,
                            Total = d.Total,
                            TaxAmount = d.TaxAmount,
                            ProductName = string.IsNullOrEmpty(d.ProductName)?p.Name:d.ProductName,
                            State = ItemState.Unchanged,
                            Type = this.Type,
                            TaxRate1 = t
                        }).ToList();
            }
        }

        /// <summary>
        /// Maps the stored integer TypeID onto the enum by comparing it with each member's integer
        /// value; any other value yields DocumentType.None.
        /// </summary>
        public DocumentType Type
        {
            get
            {
                if (document.TypeID == Convert.ToInt32(DocumentType.Invoice))
                {
                    return DocumentType.Invoice;
                }
                else if (document.TypeID == Convert.ToInt32(DocumentType.Credit))
                {
                    return DocumentType.Credit;
                }
                else if (document.TypeID == Convert.ToInt32(DocumentType.Proformat))
                {
                    return DocumentType.Proformat;
                }
                else if (document.TypeID == Convert.ToInt32(DocumentType.Quote))
                {
                    return DocumentType.Quote;
                }
                else
                {
                    return DocumentType.None;
                }
            }
        }

        public int ID
        {
            get { return document.ID; }
            set { document.ID = value; }
        }
        public int TypeID
        {
            get { return document.TypeID; }
            set { document.TypeID = value; }
        }

        public int? UserID
        {
            get { return document.UserID; }
            set { document.UserID = value; }
        }

        public int CustomerID
        {
            get { return document.CustomerID; }
            set { document.CustomerID = value; }
        }

        public int? PaymentMethodID
        {
            get { return document.PaymentMethodID; }
            set { document.PaymentMethodID = value; }
        }

        public string Number
        {
            get { return document.Number; }
            // Only NumberFormatted is notified here.
            set { document.Number = value;
            OnPropertyChanged("NumberFormatted");
            }
        }

        public decimal Total
        {
            get { return document.Total; }
            set { document.Total = value;
            OnPropertyChanged("Total");
            }
        }
        
        public DateTime IssueDate
        {
            get { return document.IssueDate; }
            set { document.IssueDate = value;
            OnPropertyChanged("IssueDate");
            }
        }

        public DateTime DueDate
        {
            get { return document.DueDate; }
            set { document.DueDate = value;
            OnPropertyChanged("DueDate");
            }
        }

        public bool Paid
        {
            get { return document.Paid; }
            // IsOverdue depends on Paid, so it is notified as well.
            set { document.Paid = value;
            OnPropertyChanged("Paid");
            OnPropertyChanged("IsOverdue");
            }
        }

        public string Message
        {
            get { return document.Message; }
            set { document.Message = value; }
        }

        public string PurchaseOrder
        {
            get { return document.PurchaseOrder; }
            set { document.PurchaseOrder = value;
            OnPropertyChanged("PurchaseOrder");
            }
        }

        public string CustomField1
        {
            get { return document.CustomField1; }
            set { document.CustomField1 = value;
            OnPropertyChanged("CustomField1");
            }
        }

        public string CustomField2
        {
            get { return document.CustomField2; }
            set { document.CustomField2 = value;
            OnPropertyChanged("CustomField2");
            }
        }

        public string CustomField3
        {
            get { return document.CustomField3; }
            set { document.CustomField3 = value;
            OnPropertyChanged("CustomField3");
            }
        }

        public DateTime? CustomDate
        {
            get { return document.CustomDate; }
            set { document.CustomDate = value;
            OnPropertyChanged("CustomDate");
            }
        }

        public string AdditionalNotes
        {
            get { return document.AdditionalNotes; }
            set { document.AdditionalNotes = value;
            // NoteFirstLine is derived from these notes, so that property is notified.
            OnPropertyChanged("NoteFirstLine");
            }
        }

        /// <summary>
        /// Returns the text before the first line break of AdditionalNotes, or null when the notes
        /// are null or empty; "Ship Friday\nCall first" gives "Ship Friday".
        /// </summary>
        public string NoteFirstLine
        {
            get
            {
                if (!string.IsNullOrEmpty(document.AdditionalNotes))
                {
                    var stringReader = new StringReader(document.AdditionalNotes);
                    return stringReader.ReadLine();
                }

                return null;
            }
        }

        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value;
            OnPropertyChanged("CustomerName");
            }
        }      

        /// <summary>
        /// Queried on each read; First throws InvalidOperationException when no customer has the
        /// document's CustomerID.
        /// </summary>
        public Customer Customer
        {
            get { return repository.Customers.Collection.Where(s => s.ID == this.CustomerID).First(); }
        }

        /// <summary>
        /// Localized title taken from the resources for each known Type; DocumentType.None falls
        /// back to the enum name "None".
        /// </summary>
        public string Name
        {
            get
            {
                if (this.Type == DocumentType.Invoice)
                {
                    return Resources.Invoice;
                }
                else if (this.Type == DocumentType.Credit)
                {
                    return Resources.CreditInvoice;
                }
                else if (this.Type == DocumentType.Proformat)
                {
                    return Resources.Proforma;
                }
                else if (this.Type == DocumentType.Quote)
                {
                    return Resources.Quote;
                }
                else
                {
                    return DocumentType.None.ToString();
                }
            }
        }      

        /// <summary>
        /// Set by the second constructor and by Payments; assigning Total does not update it.
        /// </summary>
        public decimal Balance
        {
            get { return balance; }
            set { balance = value; 
            OnPropertyChanged("Balance");
            }
        }        

        /// <summary>
        /// True only for an unpaid document whose due date is earlier than today's midnight, so a
        /// document due today is not yet overdue.
        /// </summary>
        public bool IsOverdue
        {
            get {
                if (this.Paid == false && document.DueDate < DateTime.Today)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public string PurchaseOrde
        {
            get { return purchaseOrder; }
            set { purchaseOrder = value;
            OnPropertyChanged("PurchaseOrde");
            }
        }

        /// <summary>
        /// Setting payments recomputes Balance from the current Total; Total 80 and payments 30
        /// give a Balance of 50.
        /// </summary>
        public decimal Payments
        {
            get { return payments; }
            set { payments = value;
            this.Balance = this.Total - payments;
            OnPropertyChanged("Payments");
            }
        }

        public string PostCode
        {
            get { return postCode; }
            set { postCode = value;
            OnPropertyChanged("PostCode");
            }
        }

        public string PaymentMethod
        {
            get { return paymentMethod; }
            set { paymentMethod = value;
            OnPropertyChanged("PaymentMethod");
            }
        }

        public string Salesperson
        {
            get { return salesPerson; }
            set { salesPerson = value;
            OnPropertyChanged("Salesperson");
            }
        }

        /// <summary>
        /// Formats the stored Number through the ConvertToNumber extension each time it is read.
        /// </summary>
        public string NumberFormatted
        {
            get
            {
                return document.Number.ConvertToNumber();
            }
        }
        #endregion

    }
}
