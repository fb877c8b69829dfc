
/*
 * Names the columns a report can be sorted by, with explicit values 0 to 25.
 */
namespace DrabeNia.Reports
{
    public enum OrderByType
    {
        Balance = 0,
        Cost = 1,
        CustomerName = 2,
        DueDate = 3,
        IssueDate = 4,
        Invoices = 5,
        InvoiceNumber = 6,
        Quantity = 7,
        Month = 8,
        OverdueDays = 9,
        Payments = 10,
        PaymentDate = 11,
        PaymentNote = 12,
        Price = 13,
        ProductName = 14,
        Profit = 15,
        RowName = 16,
        Salesman = 17,
        Stock = 18,
        SubTotal = 19,
        SupplierName = 20,
        Total = 21,
        TotalCost = 22,
        TotalPrice = 23,
        TotalProfit = 24,
        /// <summary>
        /// Placed after TotalProfit rather than in alphabetical order, so adding it left every
        /// earlier number unchanged.
        /// </summary>
        TaxAmount = 25,
    }
}
