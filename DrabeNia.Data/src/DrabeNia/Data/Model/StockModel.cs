namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A stock entry of a product.
    /// </summary>
    public class StockModel
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public decimal Amount { get; set; }
        public string BatchNo { get; set; }
    }
}
