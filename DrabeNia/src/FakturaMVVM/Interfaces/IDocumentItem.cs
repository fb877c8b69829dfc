namespace FakturaMVVM.Interfaces
{
    /// <summary>
    /// Interface defining a document item object.
    /// </summary>
    public interface IDocumentItem
    {
        /// <summary>
        /// The ID of the document item.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// The document ID the item is assigned to.
        /// </summary>
        int DocumentID { get; set; }

        /// <summary>
        /// Item ID (product or service ID).
        /// </summary>
        int ProductID { get; set; }

        /// <summary>
        /// The unit price of the item.
        /// </summary>
        decimal UnitPrice { get; set; }

        /// <summary>
        /// Item name.
        /// </summary>
        string ProductName { get; set; }

        /// <summary>
        /// Item description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Item units.
        /// </summary>
        string Units { get; set; }

        /// <summary>
        /// Item quantity.
        /// </summary>
        decimal Quantity { get; set; }

        /// <summary>
        /// Tax rate ID asssigned to item.
        /// </summary>
        int TaxRateID { get; set; }

        /// <summary>
        /// The discount amount of the item.
        /// </summary>
        decimal? Discount { get; set; }

        /// <summary>
        /// Item sub-total.
        /// </summary>
        decimal SubTotal { get; set; }

        /// <summary>
        /// The final total for the item.
        /// </summary>
        decimal Total { get; set; }

        /// <summary>
        /// The total amount of the tax for this item.
        /// </summary>
        decimal TaxAmount { get; set; }
    }
}
