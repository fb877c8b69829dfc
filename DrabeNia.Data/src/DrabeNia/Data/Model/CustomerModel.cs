/*
 * Holds a customer or supplier as plain data. IsCustomer and IsSupplier mark the roles it plays,
 * and a nullable CategoryId may point to a category. GetAddress joins PostCode and City with a
 * space, then puts Address, that pair, State and Country on separate lines, skipping every empty
 * part. For example, with only PostCode and Country set, the result is those two values on two
 * lines; with nothing set it is an empty string.
 */
using System;
using System.Linq;
namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A customer or supplier.
    /// </summary>
    public class CustomerModel
    {
        public int Id { get; set; }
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
        public bool IsCustomer { get; set; }
        public bool IsSupplier { get; set; }
        /// <summary>
        /// A null value means the record has no category.
        /// </summary>
        public int? CategoryId { get; set; }

        /// <summary>
        /// The postal address on one line per part, as printed on a statement.
        /// </summary>
        public string GetAddress() => string.Join(Environment.NewLine,
            new[] { Address, string.Join(" ", new[] { PostCode, City }.Where(s => !string.IsNullOrEmpty(s))), State, Country }
            .Where(s => !string.IsNullOrEmpty(s)));
    }
}
