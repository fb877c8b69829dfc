/*
 * Holds a product, service or fee item as plain data. It has three tax rate ids, four optional
 * prices and optional stock fields, and Type reads TypeId as a ProductType.
 */
using System;

namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A product, service or fee item (see ProductType).
    /// </summary>
    public class ProductModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? CategoryId { get; set; }
        public string Code { get; set; }
        public int TypeId { get; set; }
        public string Units { get; set; }
        public int TaxRateId { get; set; }
        public int TaxRate2Id { get; set; }
        public int TaxRate3Id { get; set; }
        public string Description { get; set; }
        public decimal? Price1 { get; set; }
        public decimal? Price2 { get; set; }
        public decimal? Price3 { get; set; }
        public decimal? Price4 { get; set; }
        public decimal? Stock { get; set; }
        public decimal? StockLowLevel { get; set; }
        /// <summary>
        /// StockControl and Inactive are nullable, so callers must treat null apart from true and
        /// false.
        /// </summary>
        public bool? StockControl { get; set; }
        public bool SalesItem { get; set; }
        public bool PurchaseItem { get; set; }
        public bool? Inactive { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string BatchNo { get; set; }

        /// <summary>
        /// This is a plain cast, not a check, so a TypeId outside 1 to 4 gives an unnamed
        /// ProductType value rather than an error.
        /// </summary>
        public ProductType Type => (ProductType)TypeId;
    }
}
