namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Элементы документов
    /// </summary>
    public class DocumentItem
    {
        #region Properties

        /// <summary>
        /// Identyfikator elemntu
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Identyfikator dokumentu z ktorego jest ten element
        /// </summary>
        public int DocumentID { get; set; }
        /// <summary>
        /// Identyfikator produktu
        /// </summary>
        public int ProductID { get; set; }
        /// <summary>
        /// Cross product price
        /// </summary>
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// Product Name - It is here because there is old parameter in Xml file with document to save compatibility to old version aplication
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// Product description
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Product unit
        /// </summary>
        public string Units { get; set; }
        /// <summary>
        /// Product amunt
        /// </summary>
        public decimal Quantity { get; set; }
        /// <summary>
        /// Product tax
        /// </summary>
        public int TaxRateID { get; set; }
        /// <summary>
        /// Product disscount
        /// </summary>
        public decimal? Discount { get; set; }
        /// <summary>
        /// Net value, stored as NetAmount in the XML and read back as stored, not recalculated.
        /// </summary>
        public decimal SubTotal { get; set; }

        /// <summary>
        /// Gross value, stored as GrossAmount.
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// Tax value, stored as TaxAmount; nothing here checks that SubTotal + TaxAmount equals
        /// Total.
        /// </summary>
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// Koszt Product cost
        /// </summary>
        public decimal? Cost { get; set; }


        #endregion
    }
}
