namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Bank account of a seller company, stored inside its Company element in the company XML file.
    /// </summary>
    public class BankAccount
    {
        /// <summary>
        /// Identyfikator rachunku
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Filled from the enclosing Company element's ID when read, not stored inside the
        /// BankAccount element.
        /// </summary>
        public int CompanyID { get; set; }
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nazwa Banku
        /// </summary>
        public string BankName { get; set; }
        /// <summary>
        /// Nummer NNB
        /// </summary>
        public string SortCode { get; set; }
        /// <summary>
        /// Numer rachunku
        /// </summary>
        public string AccountNumber { get; set; }
        /// <summary>
        /// Miedzynarodowy Numer Rachunku Bankowego
        /// </summary>
        public string IBAN { get; set; }
    }
}
