/*
 * Adds a stock control flag to the product import-export contract.
 */
namespace DrabeNia.ImportExport
{
    public interface IExportImportProducts : IExportImport<Model.ImportProductModel>
    {
        bool SetStockControl { get; set; }
    }
}
