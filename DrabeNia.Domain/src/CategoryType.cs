/// <summary>
/// Category kinds, Product or Customer, numbered from 1 with no zero member.
/// </summary>
public enum CategoryType
{
    Product = 1,
    Customer = 2
}
