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

        /// <summary>
        /// As printed in a document's tax summary: tax rate 1 by name only, every other rate with
        /// its percentage, e.g. "VAT 20%".
        /// </summary>
        public override string ToString() => Id == 1 ? Name : string.Format("{0} {1}%", Name, Rate);

        /// <summary>
        /// The repository makes new objects on every read, so a rate is the same rate as another of its Id.
        /// </summary>
        public override bool Equals(object obj) => obj is TaxRateModel t && Id == t.Id;

        public override int GetHashCode() => Id.GetHashCode();
    }
}
