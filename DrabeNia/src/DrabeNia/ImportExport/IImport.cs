/*
 * Contract for exchanging customers and products: CSV files load into import models, which the
 * Import methods take in. Export methods and CSV template saving sit alongside, and
 * ImportCustomers takes a flag for suppliers.
 */
using DrabeNia.ImportExport.Model;
using System.Collections.Generic;

namespace DrabeNia.ImportExport
{
 
    public interface IImport
    {
        void ExportCustomers();
        void ExportProducts();
        bool ImportCustomers(List<CustomerImport> customers, bool importSuppliers = false);
        bool ImportProducts(List<ProductImport> products);
        List<CustomerImport> LoadCustemrsCSV(string path);
        List<ProductImport> LoadProductsCSV(string path);
        void SaveCustomersCSVTemplate();
        void SaveProductsCSVTemplate();
    }
}
