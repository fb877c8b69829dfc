using System;

namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A payment of a purchase.
    /// </summary>
    public class PurchasePaymentModel
    {
        public int Id { get; set; }
        public int PurchaseId { get; set; }
        public string Note { get; set; }
        public DateTime PaymentDate { get; set; }
        public decimal Amount { get; set; }
    }
}
