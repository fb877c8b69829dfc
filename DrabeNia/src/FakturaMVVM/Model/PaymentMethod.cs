/*
 * Named payment method with a default flag; ToString returns the name for display.
 */
namespace FakturaMVVM.Model
{
    public class PaymentMethod
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
