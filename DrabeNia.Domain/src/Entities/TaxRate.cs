namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Stawka podatku
    /// </summary>
    public class TaxRate
    {
        //Идентификатор ставки
        /// <summary>
        /// identyfikator stawki
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// For ID 1 only this name is shown, without the percentage.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Percentage value; ToString shows 23 as "Name 23%".
        /// </summary>
        public decimal Rate { get; set; }
        /// <summary>
        /// false - nieodmyslna
        /// true - domyslna
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// переопределяет класс
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
                // Tax rate 1 is shown by name only; every other rate adds its percentage.
                if (ID == 1)
                    return Name;
                
                    return string.Format("{0} {1}%", Name, Rate);

        }
    }
}
