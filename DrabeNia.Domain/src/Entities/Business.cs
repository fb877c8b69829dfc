/*
 * Holds a company's name, default flag and bank accounts; XmlCompanyRepository fills BankAccounts
 * from the nested BankAccount elements and assigns ID in its Add.
 */
using System.Collections.Generic;

namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Dane firmy
    /// </summary>
    public class Business
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }

        #region Bank Accounts

        public List<BankAccount> BankAccounts { get; set; }

        #endregion

        #region ToString

        public override string ToString()
        {
            // Returns null when Name has not been set.
            return this.Name;
        }

        #endregion
    }
}
