/*
 * Holds one bank account as plain data. BusinessId names its company, and the IBusinessRepository
 * bank-account methods take this type as their argument.
 */
namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A bank account of a company.
    /// </summary>
    public class BankAccountModel
    {
        public int Id { get; set; }
        public int BusinessId { get; set; }
        public string AccountName { get; set; }
        public string BankName { get; set; }
        public string SortCode { get; set; }
        public string AccountNumber { get; set; }
        public string IBAN { get; set; }
        public bool IsDefault { get; set; }
    }
}
