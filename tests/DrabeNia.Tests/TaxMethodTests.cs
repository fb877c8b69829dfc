/*
 * Checks the exclusive and inclusive tax methods on one line of quantity 2 at 10.00 with a single
 * 20% rate. Each test first selects an empty company folder, so SettingsFactory reads a company
 * with no saved settings.
 */
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings;
using Xunit;

namespace DrabeNia.Tests
{
    public class TaxMethodTests
    {
        /// <summary>
        /// A minimal IItemChanged: the tax method reads quantity, price and rates from it and
        /// writes back the amounts. PropertiesChanged does nothing.
        /// </summary>
        private class Line : IItemChanged
        {
            public FeePlacementType Placement { get; set; }
            public decimal? Discount { get; set; }
            public decimal Quantity { get; set; }
            public decimal SubTotal { get; set; }
            public decimal Tax2Amount { get; set; }
            public decimal Tax3Amount { get; set; }
            public decimal TaxAmount { get; set; }
            public TaxRateModel TaxRate { get; set; }
            public TaxRateModel TaxRate2 { get; set; }
            public TaxRateModel TaxRate3 { get; set; }
            public decimal Total { get; set; }
            public decimal UnitPrice { get; set; }
            public void PropertiesChanged() { }
        }

        private static Line TwoAtTenWithTwentyPercent() => new Line { Quantity = 2, UnitPrice = 10.00m, TaxRate = new TaxRateModel { Rate = 20 } };

        [Fact]
        public void ExclusiveTaxAddsTheTaxToTheNetAmount()
        {
            TestAppData.NewCompany();
            var line = TwoAtTenWithTwentyPercent();
            new ExclusiveTaxMethod(new SettingsFactory()).CalculateTaxes(line);
            // Exclusive tax: net 2 × 10.00 = 20.00, tax 20% of 20.00 = 4.00, total 20.00 + 4.00 =
            // 24.00.
            Assert.Equal((20.00m, 4.00m, 24.00m), (line.SubTotal, line.TaxAmount, line.Total));
        }

        [Fact]
        public void InclusiveTaxTakesTheTaxOutOfTheGrossAmountRoundedToTheConfiguredPlaces()
        {
            TestAppData.NewCompany();
            var line = TwoAtTenWithTwentyPercent();
            new InclusiveTaxMethod(new SettingsFactory()).CalculateTaxes(line);
            // Inclusive tax: 20.00 is the gross amount. The net is 20.00 / 1.20 = 16.666…, rounded
            // to 16.67, and the tax is 3.33, so net plus tax is still 20.00.
            Assert.Equal((16.67m, 3.33m, 20.00m), (line.SubTotal, line.TaxAmount, line.Total));
        }
    }
}
