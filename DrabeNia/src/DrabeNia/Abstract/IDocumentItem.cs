/*
 * Describes one line of a document: the product with its shown name, description and units, the
 * quantity, price, tax rate, discount and cost, and the subtotal, tax and total amounts.
 */
using DrabeNia.Domain.Entities;

namespace DrabeNia.Abstract
{
    public interface IDocumentItem
    {
        int ID { get; set; }

        int DocumentID { get; set; }

        Product Product { get; set; }

        decimal UnitPrice { get; set; }

        string ProductName { get; set; }

        string Description { get; set; }

        string Units { get; set; }

        decimal Quantity { get; set; }

        TaxRate TaxRate { get; set; }

        decimal? Discount { get; set; }

        decimal SubTotal { get; set; }

        decimal Total { get; set; }

        decimal TaxAmount { get; set; }

        decimal? Cost { get; set; }
    }
}
