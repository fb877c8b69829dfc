namespace FakturaMVVM.Model
{
    /// <summary>
    /// Starts at 1, so a default 0 matches no member; Discount and Shipping let such lines sit
    /// alongside ordinary items.
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// Represents a concrete product (physical product).
        /// </summary>
        Product = 1,

        /// <summary>
        /// Represents a service.
        /// </summary>
        Service = 2,

        /// <summary>
        /// Represents a discount.
        /// </summary>
        Discount = 3,

        /// <summary>
        /// Represents a shipping cost.
        /// </summary>
        Shipping = 4
    }
}
