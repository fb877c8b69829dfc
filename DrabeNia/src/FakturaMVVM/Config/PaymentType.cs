/*
 * Pairs a numeric ID with a Name, and displays the Name as its text.
 */
namespace FakturaMVVM.Config
{
    public class PaymentType
    {
        public int ID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
