using System;
using FakturaMVVM.Interfaces;

namespace FakturaMVVM.Infrastructure
{
    /// <summary>
    /// Prices are net; tax is added on top.
    /// </summary>
    public class ExclusiveTaxMethod : ITaxMethod
    {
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
