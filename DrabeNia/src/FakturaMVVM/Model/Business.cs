/*
 * Data holder for a business with its name, address, contact, tax number, default flag and bank
 * accounts; ToString returns the name so it is shown by name when converted to text.
 */
using FakturaMVVM.Model.DataXML;
using System.Collections.Generic;

namespace FakturaMVVM.Model
{
    public class Business
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Contact { get; set; }
        public string TaxNumber { get; set; }
        public bool IsDefault { get; set; }
        public IEnumerable<BankAccount> BankAccounts { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
