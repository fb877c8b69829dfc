/*
 * Simple tax entry with an id, a name and an amount, and no behavior.
 */
namespace DrabeNia.Model
{
    public class TaxItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }

    }
}
