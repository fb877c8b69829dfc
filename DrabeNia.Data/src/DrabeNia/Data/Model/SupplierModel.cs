namespace DrabeNia.Data.Model
{
    /// <summary>
    /// The price a supplier asks for a product.
    /// </summary>
    public class SupplierModel
    {
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public int ProductId { get; set; }
        public decimal Cost { get; set; }
    }
}
