/*
 * Links a customer id and a product id with the price for that pairing.
 */
namespace FakturaMVVM.Model
{
    public class Supplier
    {
        public int ID { get; set; }
        public int CustomerId { get; set; }
        public int ProductId { get; set; }
        public decimal Price { get; set; }
    }
}
