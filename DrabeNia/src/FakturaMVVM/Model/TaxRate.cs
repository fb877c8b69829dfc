/*
 * Tax rate with a name, a percentage and a default flag. ToString shows only the name when ID is 1
 * and otherwise appends the rate, so Name "VAT" with Rate 20 gives "VAT 20%".
 */
namespace FakturaMVVM.Model
{
    public class TaxRate
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public decimal Rate { get; set; }
        public bool IsDefault { get; set; }
        public override string ToString()
        {
            if (ID == 1)
                return Name;
            else return string.Format("{0} {1}%", Name, Rate);
        }
    }
}
