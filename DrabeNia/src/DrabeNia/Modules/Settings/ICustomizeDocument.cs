/*
 * Describes which parts of a printed document are visible. It covers header blocks such as company
 * details, addresses, due date, payment method and salesman, the item table columns including the
 * second and third tax columns, summary lines, and top and bottom messages. The purchase and sale
 * variants extend it.
 */
namespace DrabeNia.Modules.Settings
{
    /// <summary>
    /// Every member is a read-write bool, so a caller toggles flags and then calls the Save
    /// inherited from ISettingsSave.
    /// </summary>
    public interface ICustomizeDocument : ISettingsSave
    {
        bool ShowShipingAddress { get; set; }
        bool ShowCompanyDetails { get; set; }
        bool ShowBillingAddressOnTheRight { get; set; }
        bool ShowDueDate { get; set; }
        bool ShowPaymentMethod { get; set; }
        bool ShowSalesman { get; set; }
        bool ShowRowNumberColumn { get; set; }
        bool ShowQuantityColumn { get; set; }
        bool ShowCodeColumn { get; set; }
        bool ShowDiscountColumn { get; set; }
        bool ShowUnitPriceColumn { get; set; }
        bool ShowUnitsColumn { get; set; }
        bool ShowSubtotalColumn { get; set; }
        bool ShowTaxAmountColumn { get; set; }
        bool ShowTaxRateColumn { get; set; }
        bool ShowTotalColumn { get; set; }
        bool ShowTaxRate2Column { get; set; }
        bool ShowTax2AmountColumn { get; set; }
        bool ShowTaxRate3Column { get; set; }
        bool ShowTax3AmountColumn { get; set; }
        bool ShowCurrencySymbolInSummary { get; set; }
        bool ShowProductDesription { get; set; }
        bool ShowTotal { get; set; }
        bool ShowTaxTotal { get; set; }
        bool ShowSubtotal { get; set; }
        bool ShowPaid { get; set; }
        bool ShowBalanceDue { get; set; }
        bool ShowTotalDue { get; set; }
        bool ShowTopMessage { get; set; }
        bool ShowBottomMessage { get; set; }
    }
}
