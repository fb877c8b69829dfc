/*
 * Print layouts numbered 1 to 12: four numbered templates, then reports, statement and packing
 * slip; the default value 0 names none.
 */
namespace FakturaMVVM.Print 
{
    public enum PrintTemplate
    {
        PrintTemplate1 = 1,
        PrintTemplate2 = 2,
        PrintTemplate3 = 3,
        PrintTemplate4 = 4,
        MonthlyReport = 5,
        DailyReport = 6,
        SalesReport = 7,
        CustomersReport = 8,
        PaymentReport = 9,
        OverdueReport = 10,
        Statement = 11,
        PackingSlip = 12
    }
}
