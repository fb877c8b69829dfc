/*
 * Data record for a trading partner with identity, contact, location and delivery details, plus
 * flags marking it as a supplier, a customer or both. SearchText joins name and number, so Name
 * "Alpha" and Number "12" give "Alpha (12)". ToString yields the name alone.
 */
using FakturaMVVM.Model.DataXML;

namespace FakturaMVVM.Model
{
    public class Contractor
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string TaxNumber { get; set; }
        public string Number { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string WWW { get; set; }
        public string Email { get; set; }
        public string Person { get; set; }
        public string State { get; set; }
        public string DeliveryName { get; set; }
        public string DeliveryAddress { get; set; }
        public bool IsSupplier { get; set; }
        public bool IsCustomer { get; set; }
        public string SearchText => $"{Name} ({Number})";
        public override string ToString()
        {
            return Name;
        }
    }
}
