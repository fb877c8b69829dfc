namespace DrabeNia.Data
{
    /// <summary>
    /// The Type stored with each product; the fee items are Discount (3) and Shipping (4).
    /// </summary>
    public enum ProductType
    {
        Product = 1,
        Service = 2,
        Discount = 3,
        Shipping = 4
    }
}
