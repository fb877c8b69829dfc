/// <summary>
/// Product kinds numbered 1 to 4; zero has no named member.
/// </summary>
public enum ProductType
{
    Product = 1,
    Service = 2,
    Discount = 3,
    Shipping = 4
}
