/*
 * Holds one printed row as plain settable properties with no logic, so every value, including the
 * three tax amounts and their rates, is whatever the filling code assigns.
 */
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Print
{
    /// <summary>
    /// One line item row as bound by the print templates, including its tax and fee details.
    /// </summary>
    public class PrintTemplateItem
    {
        public int RowNumber { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public string Units { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// Nothing here derives SubTotal, Discount or Total from quantity, price or taxes; each
        /// figure is set on its own.
        /// </summary>
        public decimal SubTotal { get; set; }
        public decimal Discount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal Tax2Amount { get; set; }
        public decimal Tax3Amount { get; set; }
        public TaxRateModel TaxRate1 { get; set; }
        public TaxRateModel TaxRate2 { get; set; }
        public TaxRateModel TaxRate3 { get; set; }
        public decimal Total { get; set; }
        public ProductType Type { get; set; }
        public int FeeID { get; set; }
        public FeeType FeeType { get; set; }
        public FeePlacementType Placement { get; set; }
        public ICustomizeDocument CustomizeDocument { get; set; }
    }
}
