/*
 * Pairs a product with a quantity and stock state, and changes the product's own stock directly
 * through Add and Subtract.
 */
using DrabeNia.Modules.Products.Model;

namespace DrabeNia.Model
{
    public class ItemStockChange
    {
        public ProductDisplayModel Product { get; set; }
        public decimal Quantity { get; set; }
        public StockState State { get; set; }

        /// <summary>
        /// Product must be set first. The amount comes from the argument, not from Quantity.
        /// </summary>
        public void Add(decimal value)
        {
            this.Product.Stock += value;
        }

        public void Subtract(decimal value)
        {
            this.Product.Stock -= value;
        }

    }
}
