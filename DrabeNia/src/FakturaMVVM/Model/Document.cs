/*
 * Describes one sales document. Most of its properties are stored values, and the rest look up
 * related records through the FakturaModel stores each time they are read. Contractor details,
 * items, payments, the payment method name and the salesperson name are not cached, so repeated
 * reads query the stores again.
 */
using FakturaMVVM.Properties;
using FakturaMVVM.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using FakturaMVVM.Interfaces;

namespace FakturaMVVM.Model
{
    public class Document
    {
        public int ID { get; set; }
        public int TypeID { get; set; }
        public int? UserID { get; set; }
        public int ContractorID { get; set; }
        public int? PaymentMethodID { get; set; }
        public string Number { get; set; }
        public decimal Total { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime DueDate { get; set; }
        public bool Paid { get; set; }
        public string Message { get; set; }
        public string PurchaseOrder { get; set; }

        public DocumentType Type
        {
            get
            {
                // Only TypeID values 1, 3 and 4 map to a named type. Every other value, including
                // 2, gives Undefined.
                if (TypeID == 1)
                    return DocumentType.Invoice;

                if (TypeID == 3)
                    return DocumentType.Proforma;

                if (TypeID == 4)
                    return DocumentType.Quote;

                return DocumentType.Undefined;
            }
        }

        public string CustomerName
        {
            // Single throws if the contractor is missing or appears more than once. The same holds
            // for CustomerNumber and PostCode.
            get { return FakturaModel.Contractors.Collection.Single(s => s.ID == ContractorID).Name; }
        }

        public string CustomerNumber
        {
            get { return FakturaModel.Contractors.Collection.Single(s => s.ID == ContractorID).Number; }
        }

        public List<ItemViewModel> Items
        {
            // Builds a new list on every read.
            get { return FakturaModel.Query.GetDocumentItems(this).ToList(); }
        }

        public bool IsOverdue
        {
            get
            {
                // A document due today is not overdue. An unpaid one due yesterday is.
                return !Paid && DueDate < DateTime.Today;
            }
        }

        public string Name
        {
            get
            {
                if (Type == DocumentType.Invoice)
                    return Resources.Invoice;

                if (Type == DocumentType.Proforma)
                    return Resources.Proforma;

                if (Type == DocumentType.Quote)
                    return Resources.Quote;

                // Undefined documents show the enum name rather than a resource string.
                return DocumentType.Undefined.ToString();
            }
        }

        public decimal Balance
        {
            // For example, Total 100 with payments of 30 gives 70. Overpayment gives a negative
            // balance.
            get { return Total - Payments; }
        }

        public decimal Payments
        {
            // Adds up every payment recorded against this document's ID. With no payments, the sum
            // is 0.
            get { return (from s in FakturaModel.Payments.Collection where s.DocumentID == this.ID select s.Amount).Sum(); }
        }

        public string PostCode
        {
            get
            {
                return FakturaModel.Contractors.Collection.Single(s => s.ID == ContractorID).PostCode;
            }
        }

        public string PaymentMethod
        {
            get
            {
                if (PaymentMethodID.HasValue)
                {
                    // An unknown method ID falls through to an empty string instead of throwing.
                    var method = FakturaModel.PaymentMethods.Collection.Where(s => s.ID == PaymentMethodID).FirstOrDefault();

                    if (method != null)
                        return method.Name;
                }

                return string.Empty;
            }
        }

        public string Salesperson
        {
            get
            {
                if (UserID.HasValue)
                {
                    var person = FakturaModel.Salesperson.Collection.Where(s => s.ID == UserID).FirstOrDefault();

                    if (person != null)
                        return person.Name;
                }

                return string.Empty;
            }
        }

        public string NumberFormatted
        {
            get
            {
                return Number.ConvertToNumber();
            }
        }
    }
}
