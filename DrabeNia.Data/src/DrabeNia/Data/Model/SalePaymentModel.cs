using System;

namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A payment of a sale document.
    /// </summary>
    public class SalePaymentModel
    {
        public int Id { get; set; }
        public int SaleId { get; set; }
        public string Note { get; set; }
        public DateTime PaymentDate { get; set; }
        public decimal Amount { get; set; }
    }
}
