/// <summary>
/// Address kinds, numbered from 1 with no member for zero.
/// </summary>
public enum AddressType
{
    BillAddress = 1,
    ShippingAddress = 2
}
