namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Links a customer acting as supplier to a product, with that supplier's cost.
    /// </summary>
    public class Supplier
    {
        /// <summary>
        /// Идентификатор поставщика
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// идентификатор клиента
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// Идентификатор товара
        /// </summary>
        public int ProductId { get; set; }

        /// <summary>
        /// себестоимость
        /// </summary>
        public decimal Cost { get; set; }



    }
}
