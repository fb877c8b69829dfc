namespace DrabeNia.ImportExport.Model
{
    /// <summary>
    /// One row of the customers CSV file, in the template's column order.
    /// </summary>
    public class ImportCustomerModel
    {
        public string Name { get; set; }
        public string TaxNumber { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string Note { get; set; }
    }
}
