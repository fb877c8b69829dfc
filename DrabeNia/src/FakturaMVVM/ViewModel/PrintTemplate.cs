/*
 * Numbers the print layouts 1 to 4 and the reports from 5 to 10.
 */
namespace FakturaMVVM.ViewModel
{
    public enum PrintTemplate
    {
        PrintTemplate1 = 1,
        PrintTemplate2,
        PrintTemplate3,
        PrintTemplate4,

        MonthlyReport = 5,
        DailyReport,
        SalesReport,
        CustomersReport,
        PaymentReport,
        OverdueReport,

        /// <summary>
        /// Statement and PackingSlip continue the sequence as 11 and 12.
        /// </summary>
        Statement,
        PackingSlip
    }
}
