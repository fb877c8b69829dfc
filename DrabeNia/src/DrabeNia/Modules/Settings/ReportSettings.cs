/*
 * Stores which report columns and options are on, mostly as booleans defaulting to true, and lets
 * callers read or write any property by name through reflection. Save serializes the instance to
 * Paths.Instance.ReportSettingsPath.
 */
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.Modules.Settings
{
    public class ReportSettings : IReportSettings
    {
        /// <summary>
        /// The options down to Price4 start false or 0; from Month onward every column flag starts
        /// true.
        /// </summary>
        public bool IncludeTaxesToExpenses { get; set; }
        public bool CashAccountingMethod { get; set; }
        public int GroupByReport { get; set; }
        public bool TaxRate2 { get; set; }
        public bool TaxRate3 { get; set; }
        public bool Price2 { get; set; }
        public bool Price3 { get; set; }
        public bool Price4 { get; set; }
        public bool Month { get; set; } = true;
        public bool Date { get; set; } = true;
        public bool InvoiceDate { get; set; } = true;
        public bool DueDate { get; set; } = true;
        public bool PaymentDate { get; set; } = true;
        public bool Code { get; set; } = true;
        public bool Note { get; set; } = true;
        public bool ProductName { get; set; } = true;
        public bool SalesmanName { get; set; } = true;
        public bool Number { get; set; } = true;
        public bool PaymentMethod { get; set; } = true;
        public bool CustomerName { get; set; } = true;
        public bool Invoices { get; set; } = true;
        public bool Amount { get; set; } = true;
        public bool SubTotal { get; set; } = true;
        public bool Shipment { get; set; } = true;
        public bool TaxRate { get; set; } = true;
        public bool Total { get; set; } = true;
        public bool Cost { get; set; } = true;
        public bool TotalCost { get; set; } = true;
        public bool Profit { get; set; } = true;
        public bool Stock { get; set; } = true;
        public bool Payments { get; set; } = true;
        public bool Price { get; set; } = true;
        public bool TotalPrice { get; set; } = true;
        public bool Balance { get; set; } = true;
        public bool Quantity { get; set; } = true;
        public bool OverdueDays { get; set; } = true;
        public bool TotalIncome { get; set; } = true;
        public bool TotalExpense { get; set; } = true;
        public bool Percentage { get; set; } = true;
        public bool CategoryName { get; set; } = true;

        /// <summary>
        /// Looks the name up on the runtime type with Type.GetProperty, which is case-sensitive and
        /// finds public properties only; an unknown name gives null and the chained GetValue throws
        /// NullReferenceException. Booleans come back boxed, so GetProperty("Profit") on a fresh
        /// instance returns a boxed true.
        /// </summary>
        public object GetProperty(string propertyName)
        {
            return GetType().GetProperty(propertyName).GetValue(this, null);
        }

        /// <summary>
        /// The value must already have the property's type: SetProperty("GroupByReport", 2) works,
        /// but passing a long or a string throws ArgumentException from SetValue, and an unknown
        /// name throws NullReferenceException.
        /// </summary>
        public void SetProperty(string propertyName, object value)
        {
            GetType().GetProperty(propertyName).SetValue(this, value, null);
        }

        public void Save()
        {
            Serialization.Serialize(Paths.Instance.ReportSettingsPath, this);
        }
    }
}
