/*
 * Holds a sale document header with a nullable ParentId, salesman and payment method. Type and
 * IsOverdue are derived from the stored fields each time they are read.
 */
using System;

namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A sale document: invoice, credit invoice, proforma, quotation, return invoice or receipt.
    /// </summary>
    public class SaleModel
    {
        public int Id { get; set; }
        public int TypeId { get; set; }
        public int? ParentId { get; set; }
        public int? SalesmanId { get; set; }
        public int CustomerId { get; set; }
        public int? PaymentMethodId { get; set; }
        public string Number { get; set; }
        public decimal Total { get; set; }
        public decimal TotalDue { get; set; }
        public DateTime SaleDate { get; set; }
        public DateTime DueDate { get; set; }
        public bool Paid { get; set; }
        public string Message { get; set; }
        public string PurchaseOrder { get; set; }
        public string CustomField1 { get; set; }
        public string CustomField2 { get; set; }
        public string CustomField3 { get; set; }
        public DateTime? CustomDate { get; set; }
        public string AdditionalNotes { get; set; }

        /// <summary>
        /// This is a plain cast, so a TypeId with no named DocumentType value still converts
        /// without error.
        /// </summary>
        public DocumentType Type => (DocumentType)TypeId;

        /// <summary>
        /// DateTime.Today is local midnight, so a due date anywhere in today is not yet overdue,
        /// while yesterday at 23:00 is.
        /// </summary>
        public bool IsOverdue => !Paid && DueDate < DateTime.Today;
    }
}
