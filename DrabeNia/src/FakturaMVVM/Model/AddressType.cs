/*
 * Address kinds numbered from 1, so the default value 0 names none.
 */
namespace FakturaMVVM.Model
{
    public enum AddressType
    {
        BillAddress = 1,
        ShippingAddress = 2
    }
}
