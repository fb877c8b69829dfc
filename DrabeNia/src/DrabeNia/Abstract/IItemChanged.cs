/*
 * Declares a line item's pricing inputs and results: quantity, unit price, optional discount and
 * placement, up to three tax rates with their amounts, and a subtotal and total. It also declares
 * PropertiesChanged, and ITaxMethod.CalculateTaxes takes this interface.
 */
using DrabeNia.Data;
using DrabeNia.Data.Model;

namespace DrabeNia.Abstract
{
    public interface IItemChanged
    {
        FeePlacementType Placement { get; set; }

        decimal? Discount { get; set; }

        decimal Quantity { get; set; }

        decimal SubTotal { get; set; }

        decimal Tax2Amount { get; set; }

        decimal Tax3Amount { get; set; }

        decimal TaxAmount { get; set; }

        TaxRateModel TaxRate { get; set; }

        TaxRateModel TaxRate2 { get; set; }

        TaxRateModel TaxRate3 { get; set; }

        decimal Total { get; set; }

        decimal UnitPrice { get; set; }

        void PropertiesChanged();
    }
}
