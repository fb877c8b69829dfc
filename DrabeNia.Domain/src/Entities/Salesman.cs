namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Продавец
    /// </summary>
    public class Salesman
    {
        /// <summary>
        /// identyfikator sprzedawcy
        /// </summary>
        public int ID { get;set; }
        /// <summary>
        /// Display name of the salesman.
        /// </summary>
        public string Name { get;set; }
        /// <summary>
        /// false - nie domyslny
        /// true - domysly
        /// </summary>
        public bool IsDefault { get;set; }
    }
}
