/*
 * Adds supplier import to the customer import-export contract, using the same model.
 */
using System.Collections.Generic;

namespace DrabeNia.ImportExport
{
    public interface IExportImportCustomers : IExportImport<Model.ImportCustomerModel>
    {
        bool ImportSuppliers(List<Model.ImportCustomerModel> list);
    }
}
