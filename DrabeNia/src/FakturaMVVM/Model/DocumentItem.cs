using FakturaMVVM.Interfaces;

namespace FakturaMVVM.Model
{
    /// <summary>
    /// Plain data for one line of a document. It links to its document through DocumentID and to a
    /// product and tax rate through ProductID and TaxRateID. It holds no logic, so SubTotal,
    /// TaxAmount and Total are kept exactly as set.
    /// </summary>
    public class DocumentItem : IDocumentItem
    {
        public int ID { get; set; }
        public int DocumentID { get; set; }
        public int ProductID { get; set; }
        public decimal UnitPrice { get; set; }
        public string ProductName { get; set; }
        public string Description { get; set; }
        public string Units { get; set; }
        public decimal Quantity { get; set; }
        public int TaxRateID { get; set; }
        public decimal? Discount { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Total { get; set; }
        public decimal TaxAmount { get; set; }
    }
}
