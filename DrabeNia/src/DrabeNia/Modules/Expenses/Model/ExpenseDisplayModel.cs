using DrabeNia.Core;
using System;

namespace DrabeNia.Modules.Expenses.Model
{
    /// <summary>
    /// An expense to display, with the names of its category and payment method. The edit
    /// command maps saved values back onto the same object, so the shown values raise change
    /// notices.
    /// </summary>
    public class ExpenseDisplayModel : BaseViewModel
    {
        private DateTime date;
        private string description;
        private string paidBy;
        private decimal subTotal;
        private decimal taxAmount;
        private decimal total;
        private string categoryName;
        private string paymentMethod;

        public int Id { get; set; }
        public int? CategoryId { get; set; }
        public int? PaymentMethodId { get; set; }
        public int TaxRateId { get; set; }

        public DateTime Date { get => date; set { date = value; OnPropertyChanged("Date"); } }
        public string Description { get => description; set { description = value; OnPropertyChanged("Description"); } }
        public string PaidBy { get => paidBy; set { paidBy = value; OnPropertyChanged("PaidBy"); } }
        public decimal SubTotal { get => subTotal; set { subTotal = value; OnPropertyChanged("SubTotal"); } }
        public decimal TaxAmount { get => taxAmount; set { taxAmount = value; OnPropertyChanged("TaxAmount"); } }
        public decimal Total { get => total; set { total = value; OnPropertyChanged("Total"); } }
        public string CategoryName { get => categoryName; set { categoryName = value; OnPropertyChanged("CategoryName"); } }
        public string PaymentMethod { get => paymentMethod; set { paymentMethod = value; OnPropertyChanged("PaymentMethod"); } }
    }
}
