namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A fee or discount added to documents through its fee product (see FeeType).
    /// </summary>
    public class CustomFeeModel
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public string Name { get; set; }
        public int TypeId { get; set; }
        public int PlacementId { get; set; }
        public decimal Value { get; set; }
        public bool ApplyAuto { get; set; }
        public bool ApplyInSales { get; set; }
        public bool ApplyInPurchases { get; set; }
        public bool IsActive { get; set; }
    }
}
