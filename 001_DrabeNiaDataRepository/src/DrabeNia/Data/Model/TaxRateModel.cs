namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A tax rate.
    /// </summary>
    public class TaxRateModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Rate { get; set; }
        public bool IsActive { get; set; }
    }
}
