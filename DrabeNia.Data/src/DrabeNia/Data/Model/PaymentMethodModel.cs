namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A payment method.
    /// </summary>
    public class PaymentMethodModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
    }
}
