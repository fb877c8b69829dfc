/*
 * Holds an expense as plain data. SubTotal, TaxAmount and Total are stored side by side, not
 * computed here, and TaxRateId is required while the category and payment method ids are nullable.
 */
using System;

namespace DrabeNia.Data.Model
{
    /// <summary>
    /// An expense.
    /// </summary>
    public class ExpenseModel
    {
        public int Id { get; set; }
        public int? CategoryId { get; set; }
        public int? PaymentMethodId { get; set; }
        public DateTime Date { get; set; }
        public string PaidBy { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Total { get; set; }
        public int TaxRateId { get; set; }
        public decimal TaxAmount { get; set; }
        public string Description { get; set; }
    }
}
