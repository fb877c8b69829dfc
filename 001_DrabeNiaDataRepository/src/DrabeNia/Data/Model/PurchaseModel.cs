using System;

namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A purchase invoice.
    /// </summary>
    public class PurchaseModel
    {
        public int Id { get; set; }
        public int TypeId { get; set; }
        public int? UserId { get; set; }
        public int SupplierId { get; set; }
        public int? PaymentMethodId { get; set; }
        public string Number { get; set; }
        public decimal Total { get; set; }
        public decimal TotalDue { get; set; }
        public DateTime PurchaseDate { get; set; }
        public DateTime DueDate { get; set; }
        public bool Paid { get; set; }
        public string ReferenceNumber { get; set; }
        public string Message { get; set; }
        public string CustomField1 { get; set; }
        public string CustomField2 { get; set; }
        public string CustomField3 { get; set; }
        public DateTime? CustomDate { get; set; }
        public string AdditionalNotes { get; set; }
    }
}
