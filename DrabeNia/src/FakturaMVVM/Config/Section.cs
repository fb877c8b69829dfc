/*
 * Sections numbered from 0; Statement and BankAccount take the implicit values 5 and 6.
 */
namespace FakturaMVVM.Config
{
    public enum Section
    {
        Documents = 0,
        Invoice = 1,
        Quote = 2,
        Proforma = 3,
        PackingSlip = 4,
        Statement,
        BankAccount
    }
}
