/*
 * Holds a purchase header as plain data: supplier, dates, totals, paid flag and free-text fields.
 * Equals compares by value, so strings compare by content, nullable fields count as equal when
 * both are null, and DateTime values compare by ticks.
 */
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

        /// <summary>
        /// Two purchases are equal when every stored field is, so an edited purchase can be told
        /// from its unchanged copy.
        /// </summary>
        public override bool Equals(object obj) => obj is PurchaseModel p &&
            Id == p.Id && TypeId == p.TypeId && UserId == p.UserId && SupplierId == p.SupplierId && PaymentMethodId == p.PaymentMethodId &&
            Number == p.Number && Total == p.Total && TotalDue == p.TotalDue && PurchaseDate == p.PurchaseDate && DueDate == p.DueDate &&
            Paid == p.Paid && ReferenceNumber == p.ReferenceNumber && Message == p.Message && CustomField1 == p.CustomField1 &&
            CustomField2 == p.CustomField2 && CustomField3 == p.CustomField3 && CustomDate == p.CustomDate && AdditionalNotes == p.AdditionalNotes;

        /// <summary>
        /// The hash uses Id alone, which keeps the contract, since equal purchases share an Id. For
        /// example, two copies with Id 5 but different Totals hash alike in a set, yet Equals still
        /// returns false for them.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode();
    }
}
