namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Contractor record; IsSupplier and IsCustomer are independent flags, so one record can be
    /// both or neither.
    /// </summary>
    public class Customer
    {
        // identyfikator
        //id object
        public int ID { get; set; }
        /// <summary>
        /// nazwa
        /// </summary>
        //наименование
        public string Name { get; set; }
        // NIP
        /// <summary>
        /// ЕГРПОУ
        /// </summary>
        public string TaxNumber { get; set; }
        // numer kontrahenta
        public string Number { get; set; }
        /// <summary>
        /// miasto
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// adrers
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// kod pocztowy
        /// </summary>
        public string PostCode { get; set; }
        /// <summary>
        /// Free text; no format or country list is checked here.
        /// </summary>
        public string Country { get; set; }
        // telefon
        /// <summary>
        /// телефон
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// mobilny
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// www
        /// </summary>
        public string WWW { get; set; }
        /// <summary>
        /// email
        /// </summary>
        public string Email { get; set; }
        //контактное лицо
        /// <summary>
        /// osoba
        /// </summary>
        public string Person { get; set; }
        //области
        public string State { get; set; }

        /// <summary>
        /// Delivery name and address are separate from the main Address and can be left empty.
        /// </summary>
        public string DeliveryName { get; set; }
        public string DeliveryAddress { get; set; }
        public bool IsSupplier { get; set; }
        public bool IsCustomer { get; set; }
        /// <summary>
        /// Nullable, so a customer may have no category.
        /// </summary>
        public int? CategoryID { get; set; }

        /// <summary>
        /// переопределяет класс
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Used as the display text in lists; a null Name shows as empty.
            return Name;
        }
    }

}
