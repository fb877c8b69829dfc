/*
 * Plain record of a payment method with a name and a default flag; ToString returns Name, so it
 * yields null when Name is unset.
 */
namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Metoda płatności
    /// </summary>
    public class PaymentMethod
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }

        #region ToString

        /// <summary>
        /// переопределяет класс
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }
        #endregion
    }
}
