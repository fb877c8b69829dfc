using System;
using DrabeNia.Abstract;

namespace DrabeNia.Common
{
    /// <summary>
    /// Prices are net; tax is added on top.
    /// </summary>
    public class ExclusiveTaxMethod : ITaxMethod
    {
        private readonly ISettings settings;

        public ExclusiveTaxMethod(ISettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// The line's net amount is price times quantity less the discount; each tax is its rate
        /// of the net amount, and the gross amount adds them, all rounded to the configured
        /// decimal places. For example 2 x 10.00 at 20 % gives 20.00, 4.00 and 24.00.
        /// </summary>
        public void CalculateTaxes(IItemChanged item)
        {
            item.SubTotal = Math.Round(item.UnitPrice * item.Quantity - item.Discount.GetValueOrDefault(), settings.DecimalPlaces);
            item.TaxAmount = Math.Round(item.SubTotal * (item.TaxRate?.Rate ?? 0) / 100, settings.DecimalPlaces);
            item.Tax2Amount = Math.Round(item.SubTotal * (item.TaxRate2?.Rate ?? 0) / 100, settings.DecimalPlaces);
            item.Tax3Amount = Math.Round(item.SubTotal * (item.TaxRate3?.Rate ?? 0) / 100, settings.DecimalPlaces);
            item.Total = item.SubTotal + item.TaxAmount + item.Tax2Amount + item.Tax3Amount;
            item.PropertiesChanged();
        }

        public decimal CalculateTax(decimal amount, decimal taxRate)
        {
            // The rate is a percentage: 23 becomes 0.23, so an amount of 100 gives 123.
            var taxValue = taxRate / 100;
            return amount * (1 + taxValue);
        }

        public decimal? GetPrice(decimal? price, decimal taxRate)
        {
            return price;
        }

        public decimal GetSubTotal(decimal amount, decimal taxRate, decimal quantity)
        {
            return amount * quantity;
        }

        public decimal GetTotal(decimal amount, decimal taxRate, decimal quantity)
        {
            return CalculateTax(amount, taxRate) * quantity;
        }
    }

    /// <summary>
    /// Prices already include tax. CalculateTax takes the tax out, for example 123 at 23 gives 100.
    /// </summary>
    public class InclusiveTaxMethod : ITaxMethod
    {
        private readonly ISettings settings;

        public InclusiveTaxMethod(ISettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// The line's gross amount is price times quantity less the discount; the net amount takes
        /// the taxes out of it and each tax is its rate of the net amount, all rounded to the
        /// configured decimal places. For example 2 x 10.00 at 20 % gives 16.67, 3.33 and 20.00.
        /// </summary>
        public void CalculateTaxes(IItemChanged item)
        {
            var rates = (item.TaxRate?.Rate ?? 0) + (item.TaxRate2?.Rate ?? 0) + (item.TaxRate3?.Rate ?? 0);
            item.Total = Math.Round(item.UnitPrice * item.Quantity - item.Discount.GetValueOrDefault(), settings.DecimalPlaces);
            item.SubTotal = Math.Round(CalculateTax(item.Total, rates), settings.DecimalPlaces);
            item.TaxAmount = Math.Round(item.SubTotal * (item.TaxRate?.Rate ?? 0) / 100, settings.DecimalPlaces);
            item.Tax2Amount = Math.Round(item.SubTotal * (item.TaxRate2?.Rate ?? 0) / 100, settings.DecimalPlaces);
            item.Tax3Amount = Math.Round(item.SubTotal * (item.TaxRate3?.Rate ?? 0) / 100, settings.DecimalPlaces);
            item.PropertiesChanged();
        }

        public decimal CalculateTax(decimal amount, decimal taxRate)
        {
            var taxValue = taxRate / 100;
            // Rounded to 5 decimals, so an exact result like 100 / 1.23 has a fixed precision
            // before it is multiplied by the quantity.
            return Math.Round(amount / (1 + taxValue), 5);
        }

        public decimal? GetPrice(decimal? value, decimal taxRate)
        {
            return (value != null) ? CalculateTax(value.Value, taxRate) : (decimal?)null;
        }

        public decimal GetSubTotal(decimal amount, decimal taxRate, decimal quantity)
        {
            return CalculateTax(amount, taxRate) * quantity;
        }

        public decimal GetTotal(decimal amount, decimal taxRate, decimal quantity)
        {
            // The gross amount is already the total, so no tax is applied here.
            return amount * quantity;
        }
    }
}
