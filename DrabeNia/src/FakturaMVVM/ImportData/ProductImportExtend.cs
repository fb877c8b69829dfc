/*
 * Adds an integer CategoryID to the fields inherited from ProductImport.
 */
namespace FakturaMVVM.ImportData
{
    public class ProductImportExtend : ProductImport
    {
        public int CategoryID { get; set; }
    }
}
