/*
 * Payment kinds numbered from 1, so the default value 0 names none.
 */
namespace FakturaMVVM.Config
{
    public enum PaymentTypes
    {
        Cash = 1,
        Transfer = 2,
        Card = 3
    }
}
