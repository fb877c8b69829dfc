/*
 * One parsed line of the products file, filled by Load and read by Import.
 */
namespace DrabeNia.ImportExport.Model
{
    /// <summary>
    /// One row of the products CSV file.
    /// </summary>
    public class ImportProductModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string Units { get; set; }
        /// <summary>
        /// The file's Price column; every amount is null when its field is empty, unreadable or
        /// absent.
        /// </summary>
        public decimal? Price1 { get; set; }
        public decimal? Price2 { get; set; }
        public decimal? Price3 { get; set; }
        public decimal? Price4 { get; set; }
        public decimal? TaxRate { get; set; }
        public decimal? Stock { get; set; }
        public decimal? Cost { get; set; }
    }
}
