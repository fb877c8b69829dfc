using System;

namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Payment class
    /// </summary>
    public class Payment
    {

        /// <summary>
        /// Identificator payment
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Identificator Document 
        /// </summary>
        public int DocumentID { get; set; }

        /// <summary>
        /// Payment notes
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Local DateTime with no time-zone handling.
        /// </summary>
        public DateTime PaymentDate { get; set; }

        /// <summary>
        /// Kwota płatności
        /// </summary>
        public decimal Amount { get; set; }
    }
}
