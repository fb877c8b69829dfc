/*
 * Plain data for one bank account of the company given by CompanyID. It has no logic.
 */
namespace FakturaMVVM.Model
{
    public class BankAccount
    {
        #region Properties

        public int ID { get; set; }

        public int CompanyID { get; set; }

        /// <summary>
        /// Marks the account as the company's default account.
        /// </summary>
        public bool IsDefault { get; set; }

        public string Name { get; set; }

        public string BankName { get; set; }

        public string SortCode { get; set; }

        public string AccountNumber { get; set; }

        public string IBAN { get; set; }

        #endregion
    }
}
