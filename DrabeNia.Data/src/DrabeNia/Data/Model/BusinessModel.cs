using System.Collections.Generic;

namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A company, with its bank accounts.
    /// </summary>
    public class BusinessModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public List<BankAccountModel> BankAccounts { get; set; }
    }
}
