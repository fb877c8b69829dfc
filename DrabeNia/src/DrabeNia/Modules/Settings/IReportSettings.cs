namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// Each bool switches one report column on or off, with a few options for calculations and
    /// grouping.
    /// </summary>
    public interface IReportSettings
    {
        // Columns
        bool Amount { get; set; }
        bool Balance { get; set; }
        bool Code { get; set; }
        bool Cost { get; set; }
        bool CustomerName { get; set; }
        bool Date { get; set; }
        bool DueDate { get; set; }
        bool InvoiceDate { get; set; }
        bool Invoices { get; set; }
        bool Month { get; set; }
        bool Note { get; set; }
        bool Number { get; set; }
        bool OverdueDays { get; set; }
        bool PaymentDate { get; set; }
        bool PaymentMethod { get; set; }
        bool Payments { get; set; }
        bool Percentage { get; set; }
        bool Price { get; set; }
        bool ProductName { get; set; }
        bool Profit { get; set; }
        bool Quantity { get; set; }
        bool SalesmanName { get; set; }
        bool Shipment { get; set; }
        bool Stock { get; set; }
        bool SubTotal { get; set; }
        bool TaxRate { get; set; }
        bool TaxRate2 { get; set; }
        bool TaxRate3 { get; set; }
        bool Total { get; set; }
        bool TotalCost { get; set; }
        bool TotalExpense { get; set; }
        bool TotalIncome { get; set; }
        bool TotalPrice { get; set; }
        /// <summary>
        /// Option for the accounting method used in the report.
        /// </summary>
        bool CashAccountingMethod { get; set; }
        bool CategoryName { get; set; }
        bool IncludeTaxesToExpenses { get; set; }
        /// <summary>
        /// Grouping kept as a plain number.
        /// </summary>
        int GroupByReport { get; set; }

        /// <summary>
        /// Saves all settings.
        /// </summary>
        void Save();

        /// <summary>
        /// Get property value using reflection.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Property object if found otherwise null.</returns>
        object GetProperty(string propertyName);

        /// <summary>
        /// Sets the value of the property using reflection.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">Property value.</param>
        void SetProperty(
            string propertyName,
            object value);
    }
}
