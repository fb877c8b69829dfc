/*
 * Holds one line of a sale document, tied to it by SaleId. It keeps its own product name, units,
 * three tax rate ids and stored subtotal, tax amounts and total, and unlike a purchase line it
 * also carries an optional Cost.
 */
namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A line of a sale document.
    /// </summary>
    public class SaleDetailModel
    {
        public int Id { get; set; }
        public int SaleId { get; set; }
        public int ProductId { get; set; }
        public decimal UnitPrice { get; set; }
        public string ProductName { get; set; }
        public string Description { get; set; }
        public string Units { get; set; }
        public decimal Quantity { get; set; }
        public int TaxRateId { get; set; }
        public int TaxRate2Id { get; set; }
        public int TaxRate3Id { get; set; }
        public decimal? Discount { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Total { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal Tax2Amount { get; set; }
        public decimal Tax3Amount { get; set; }
        /// <summary>
        /// A null Cost means no cost was stored for the line.
        /// </summary>
        public decimal? Cost { get; set; }
        public int Index { get; set; }
    }
}
