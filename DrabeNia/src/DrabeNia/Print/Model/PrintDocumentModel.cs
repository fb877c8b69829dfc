/*
 * Flat data carriers that implement the document interfaces, so print templates can bind to sale
 * and purchase documents through one shape. The sale and purchase subclasses each add only the
 * field that differs: a purchase order or a reference number.
 */
namespace DrabeNia.Print.Model
{
    using DrabeNia.Abstract;
    using DrabeNia.Data;
    using Data.Model;
    using Modules.Sales;
    using System;

    public class PrintDocumentModel : IDocument
    {
        public int Id { get; set; }
        public decimal Balance { get; set; }
        public DateTime? CustomDate { get; set; }
        public CustomerModel Customer { get; set; }
        public int CustomerId { get; set; }
        public string CustomField1 { get; set; }
        public string CustomField2 { get; set; }
        public string CustomField3 { get; set; }
        public DateTime DueDate { get; set; }
        /// <summary>
        /// IsOverdue, Name and NumberFormatted are get-only auto-properties, and no constructor is
        /// declared, so on these models they always keep their defaults of false and null.
        /// </summary>
        public bool IsOverdue { get; }
        public DateTime IssueDate { get; set; }
        public string Message { get; set; }
        public string Name { get; }
        public string Number { get; set; }
        public string NumberFormatted { get; }
        public bool Paid { get; set; }
        public decimal Payments { get; set; }
        public string PaymentMethod { get; set; }
        public string SalesmanName { get; set; }
        public decimal Total { get; set; }
        public decimal TotalDue { get; set; }
        public int TypeId { get; set; }
        public DocumentType DocumentType { get; set; }
    }

    public class PrintSaleDocumentModel : PrintDocumentModel, ISaleDocument
    {
        public string PurchaseOrder { get; set; }
    }

    public class PrintPurchaseDocumentModel : PrintDocumentModel, IPurchaseDocument
    {
        public string ReferenceNumber { get; set; }
    }
}
