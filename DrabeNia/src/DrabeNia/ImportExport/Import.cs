/*
 * Moves customers and products between the repository and semicolon-separated text files. Export
 * methods ask for a target path with a save dialog, build the whole file in memory and write it as
 * UTF-8. The template methods write only a heading row that the loaders recognise. Import takes
 * two steps: LoadCustemrsCSV or LoadProductsCSV parse a file into import records, returning null
 * when nothing usable was read, and then ImportCustomers or ImportProducts add those records to
 * the repository and save. Failures inside the try blocks of the export, load and import methods
 * are caught and reported through the message service; the template writers have no such handling.
 */
using Microsoft.Win32;
using DrabeNia.Data.Repository;
using DrabeNia.ImportExport.Model;
using DrabeNia.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DrabeNia.ImportExport
{
    /// <summary>
    /// Import model.
    /// </summary>
    public class Import : IImport
    {
        /// <summary>
        /// Source of every exported row and target of every import; categories, tax rates and
        /// supplier costs are also looked up here.
        /// </summary>
        private DrabeNia.Data.Repository.IRepository repository;
        /// <summary>
        /// Carries all user feedback, including the yes/no question about exporting inactive
        /// products.
        /// </summary>
        private DrabeNia.Services.IMessageService messageService;
        /// <summary>
        /// Only its CultureInfo is read, and only by ConvertPrice to parse numbers.
        /// </summary>
        private Abstract.ISettings settings;

        /// <summary>
        /// Import constructor.
        /// </summary>
        /// <param name="repository">Repository.</param>
        /// <param name="messageService">Message service.</param>
        /// <param name="settings">Settings.</param>
        public Import(DrabeNia.Data.Repository.IRepository repository, DrabeNia.Services.IMessageService messageService, Abstract.ISettings settings)
        {
            this.repository = repository;
            this.messageService = messageService;
            this.settings = settings;
         
        }

        /// <summary>
        /// Export customers.
        /// </summary>
        public void ExportCustomers()
        {
            // The dialog settings are the same in all four save methods apart from FileName and
            // Title, and each dialog starts in the desktop folder.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.AddExtension = true;
            saveFileDialog.FileName = Resources.Customers;
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.Title = Resources.Save_customers;
            saveFileDialog.ValidateNames = true;

            // ShowDialog returns a nullable bool; a cancelled or closed dialog gives false, and
            // the method then does nothing further.
            if (saveFileDialog.ShowDialog().Value)
            {
                UiServices.WaitCursor();
                // Any exception while building or writing the file is swallowed and replaced by a
                // generic error message, so the caller gets no result to check.
                try
                {
                    StringBuilder customerCSV = new StringBuilder();

                    // The heading ends with a trailing separator, giving twelve fields against
                    // eleven in each data row. LoadCustemrsCSV accepts both, because it needs at
                    // least eleven fields and skips a line whose first two fields are Name and Tax
                    // Number. The City heading comes from localized resources, while the other
                    // headings are fixed text.
                    customerCSV.Append("Name").Append(";")
                        .Append("Tax Number").Append(";")
                        .Append("Address").Append(";")
                        .Append(Resources.City).Append(";")
                        .Append("State").Append(";")
                        .Append("Post Code").Append(";")
                        .Append("Country").Append(";")
                        .Append("Phone").Append(";")
                        .Append("Mobile").Append(";")
                        .Append("Email").Append(";")
                        .Append("Note").Append(";");

                    foreach (DrabeNia.Data.Model.CustomerModel customer in repository.CustomerRepository.Collection)
                    {
                        // The line break is written before each row, so the file has no trailing
                        // newline, and an empty collection yields the heading alone.
                        customerCSV.AppendLine();
                        // The Note column is filled from Person, and ImportCustomers maps Note
                        // back to Person, so the column round-trips.
                        customerCSV.Append(customer.Name).Append(";")
                            .Append(customer.TaxNumber).Append(";")
                            .Append(customer.Address).Append(";")
                            .Append(customer.City).Append(";")
                            .Append(customer.State).Append(";")
                            .Append(customer.PostCode).Append(";")
                            .Append(customer.Country).Append(";")
                            .Append(customer.Phone).Append(";")
                            .Append(customer.Mobile).Append(";")
                            .Append(customer.Email).Append(";")
                            .Append(customer.Person);
                    }

                    // Encoding.UTF8 makes WriteAllText emit a byte order mark, which the loaders'
                    // StreamReader detects.
                    File.WriteAllText(saveFileDialog.FileName, customerCSV.ToString(), Encoding.UTF8);

                    messageService.ShowInformationMessage(MessageResources.Operation_has_been_successful);
                }
                catch
                {
                    messageService.ShowErrorMessage(MessageResources.Something_went_wrong_Operation_failed);
                }
            }
        }

        /// <summary>
        /// Export products.
        /// </summary>
        public void ExportProducts()
        {
            //Export inactive products if any.
            bool exportInactive = repository.ProductRepository.Collection.Any(x => x.Inactive.HasValue && x.Inactive.Value);
            // The question is asked only when at least one product is marked inactive. Otherwise
            // the flag stays false, which has no effect because no row would be skipped anyway.
            if (exportInactive)
            {
                exportInactive = messageService.ShowQuestionMessage(MessageResources.Export_inactive_items);
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.AddExtension = true;
            saveFileDialog.FileName = Resources.Products;
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.Title = Resources.Save_products;
            saveFileDialog.ValidateNames = true;

            if (saveFileDialog.ShowDialog().Value)
            {
                UiServices.WaitCursor();
                try
                {
                    // Each optional price column is emitted only if at least one product in the
                    // whole collection has that price, so the heading and every row have the same
                    // width. The check covers all products, including those filtered out below.
                    bool price2 = repository.ProductRepository.Collection.Any(x => x.Price2.HasValue);
                    bool price3 = repository.ProductRepository.Collection.Any(x => x.Price3.HasValue);
                    bool price4 = repository.ProductRepository.Collection.Any(x => x.Price4.HasValue);

                    StringBuilder itemsCSV = new StringBuilder();

                    //Headings
                    itemsCSV.Append("Code").Append(";")
                        .Append("Name").Append(";")
                        .Append("Description").Append(";")
                        .Append("Category").Append(";")
                        .Append("Units").Append(";")
                        .Append("Price").Append(";");
                    // Example: if some product has Price2 and none has Price3 or Price4, the
                    // heading is
                    // Code;Name;Description;Category;Units;Price;Price2;TaxRate;Stock;Cost; with
                    // TaxRate at index 7, which LoadProductsCSV turns into an offset of 1.
                    if (price2)
                    {
                        itemsCSV.Append("Price2").Append(";");
                    }
                    if (price3)
                    {
                        itemsCSV.Append("Price3").Append(";");
                    }
                    if (price4)
                    {
                        itemsCSV.Append("Price4").Append(";");
                    }
                    itemsCSV.Append("TaxRate").Append(";");
                    itemsCSV.Append("Stock").Append(";");
                    itemsCSV.Append("Cost").Append(";");

                    // Only the Goods and Services types are exported, in collection order.
                    foreach (DrabeNia.Data.Model.ProductModel product in repository.ProductRepository.Collection.Where(s => s.Type == Data.ProductType.Goods || s.Type == Data.ProductType.Services))
                    {
                        // A null Inactive counts as active, so the product is always exported.
                        if (product.Inactive.HasValue)
                        {
                            if (product.Inactive.Value && !exportInactive)
                            {
                                continue;
                            }
                        }
                        // Cost comes from the first supplier entry for the product, if there is
                        // one; any further supplier entries are ignored.
                        Data.Model.SupplierModel supplier = repository.SupplierRepository.Collection.Where(s => s.ProductId == product.Id).FirstOrDefault();
                        // SingleOrDefault throws if more than one tax rate has the product's
                        // TaxRateId, and that exception lands in the catch below.
                        Data.Model.TaxRateModel taxRate = repository.TaxRateRepository.Collection.Where(s => s.Id == product.TaxRateId).SingleOrDefault();
                        // Category stays null for a product without a CategoryId, or with one that
                        // matches no category, and the column is then left empty.
                        Data.Model.CategoryModel category = null;
                        if (product.CategoryId.HasValue)
                        {
                            category = repository.CategoryRepository.Collection.Where(s => s.Id == product.CategoryId.Value).FirstOrDefault();
                        }

                        itemsCSV.AppendLine();
                        // Numbers are formatted with ToString(), so the decimal separator follows
                        // the current thread culture, whereas LoadProductsCSV parses them with
                        // settings.CultureInfo.
                        itemsCSV.Append(product.Code).Append(";")
                            .Append(product.Name).Append(";")
                            .Append(product.Description).Append(";")
                            .Append(category != null ? category.Name : string.Empty).Append(";")
                            .Append(product.Units).Append(";")
                            .Append(product.Price1.HasValue ? product.Price1.Value.ToString() : string.Empty).Append(";");
                        if (price2)
                        {
                            itemsCSV.Append(product.Price2.HasValue ? product.Price2.Value.ToString() : string.Empty).Append(";");
                        }
                        if (price3)
                        {
                            itemsCSV.Append(product.Price3.HasValue ? product.Price3.Value.ToString() : string.Empty).Append(";");
                        }
                        if (price4)
                        {
                            itemsCSV.Append(product.Price4.HasValue ? product.Price4.Value.ToString() : string.Empty).Append(";");
                        }
                        // Tax rate, stock and cost follow the optional price columns, and the row
                        // ends with a trailing separator like the heading.
                        itemsCSV.Append(taxRate.Rate.ToString()).Append(";");
                        itemsCSV.Append(product.Stock.HasValue ? product.Stock.Value.ToString() : string.Empty).Append(";");
                        itemsCSV.Append(supplier != null ? supplier.Cost.ToString() : string.Empty).Append(";");
                    }

                    File.WriteAllText(saveFileDialog.FileName, itemsCSV.ToString(), Encoding.UTF8);

                    messageService.ShowInformationMessage(MessageResources.Operation_has_been_successful);
                }
                catch
                {
                    messageService.ShowErrorMessage(MessageResources.Something_went_wrong_Operation_failed);
                }
            }
        }

        /// <summary>
        /// Import customers.
        /// </summary>
        /// <param name="customers">List of customers.</param>
        /// <param name="importSuppliers">Import customers as suppliers also.</param>
        /// <returns>True if successful.</returns>
        public bool ImportCustomers(List<CustomerImport> customers, bool importSuppliers = false)
        {
            UiServices.WaitCursor();

            // All records are added first and saved once at the end; an exception in Add or
            // SaveChanges is reported with its message, and the method returns false.
            try
            {
                foreach (CustomerImport customer in customers)
                {
                    // The last ID is read again for each record, and the new Number is built from
                    // it plus one before ConvertToNumber; for example, a last ID of 41 gives the
                    // text 42 as input.
                    int testId = repository.CustomerRepository.GetLastID;
                    // When importSuppliers is set, every record in the batch becomes a supplier
                    // only; otherwise each becomes a customer only, never both.
                    repository.CustomerRepository.Add(new DrabeNia.Data.Model.CustomerModel()
                     {
                         Name = customer.Name,
                         TaxNumber = customer.TaxNumber,
                         City = customer.City,
                         Address = customer.Address,
                         PostCode = customer.PostCode,
                         Country = customer.Country,
                         State = customer.State,
                         Mobile = customer.Mobile,
                         Phone = customer.Phone,
                         Email = customer.Email,
                         Person = customer.Note,
                         Number = (testId + 1).ToString().ConvertToNumber(),
                         IsSupplier = importSuppliers,
                         IsCustomer = !importSuppliers
                     }
                    );
                }
                repository.CustomerRepository.SaveChanges();

                messageService.ShowInformationMessage(MessageResources.Operation_has_been_successful);
                return true;
            }
            catch (Exception exc)
            {
                messageService.ShowErrorMessage(MessageResources.Operation_failed + Environment.NewLine + exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Import products.
        /// </summary>
        /// <param name="products">List of products.</param>
        /// <returns>True if successful.</returns>
        public bool ImportProducts(List<ProductImport> products)
        {
            UiServices.WaitCursor();

            try
            {
                // Categories are resolved first: new category names are added to the repository
                // there, and each returned record carries a CategoryID.
                List<ProductImportExtend> productList = this.ImportCategory(products);

                foreach (ProductImportExtend product in productList)
                {
                    // Imported products are always typed as Goods, with TaxRate2Id and TaxRate3Id
                    // set to 1; Price2 to Price4 are not imported.
                    DrabeNia.Data.Model.ProductModel newProduct = new Data.Model.ProductModel()
                    {
                        Code = product.Code,
                        Name = product.Name,
                        TypeId = (int)Data.ProductType.Goods,
                        TaxRateId = this.GetTaxRateId(product.TaxRate),
                        TaxRate2Id = 1,
                        TaxRate3Id = 1,
                        CategoryId = product.CategoryID,
                        Units = product.Units,
                        Description = product.Description,
                        Price1 = product.Price1,
                        Stock = product.Stock
                    };
                    repository.ProductRepository.Add(newProduct);
                    // A supplier entry is created only for rows that have a cost, and it is linked
                    // through the new product's Id.
                    if (product.Cost.HasValue)
                    {
                        repository.SupplierRepository.Add(new Data.Model.SupplierModel()
                        {
                            ProductId = newProduct.Id,
                            Cost = product.Cost.Value
                        });
                    }
                }

                // Products are saved before categories and supplier entries. All three saves run
                // only after every row has been added, and a failure in any of them is reported
                // with its message and returns false.
                repository.ProductRepository.SaveChanges();
                repository.CategoryRepository.SaveChanges();
                repository.SupplierRepository.SaveChanges();

                messageService.ShowInformationMessage(MessageResources.Operation_has_been_successful);
                return true;
            }
            catch (Exception exc)
            {
                messageService.ShowErrorMessage(MessageResources.Operation_failed + Environment.NewLine + exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Get tax rate id.
        /// </summary>
        /// <param name="taxAmount">Tax amount.</param>
        /// <returns>Tax rate id.</returns>
        private int GetTaxRateId(decimal? taxAmount)
        {
            // A rate given in the row is matched exactly against the stored rates; for example, 20
            // picks the tax rate whose Rate is 20. A missing rate, or one with no match, falls
            // back to the first tax rate in the collection. First throws if there are none, and
            // ImportProducts turns that into a failure message.
            if (taxAmount.HasValue)
            {
                DrabeNia.Data.Model.TaxRateModel tax = repository.TaxRateRepository.Collection.Where(s => s.Rate == taxAmount).FirstOrDefault();

                if (tax != null)
                {
                    return tax.Id;
                }
            }
            return repository.TaxRateRepository.Collection.First().Id;
        }

        /// <summary>
        /// Import category.
        /// </summary>
        /// <param name="products">Product import.</param>
        /// <returns>List of products import extend.</returns>
        private List<ProductImportExtend> ImportCategory(List<ProductImport> products)
        {
            List<ProductImportExtend> importExtendList = new List<ProductImportExtend>();
            // The categories are copied to a local list once, and each newly created one is
            // appended to it, so later rows naming the same category reuse it instead of adding a
            // duplicate.
            List<DrabeNia.Data.Model.CategoryModel> categoryList = repository.CategoryRepository.Collection.ToList();

            foreach (ProductImport product in products)
            {
                int categoryId = 0;
                // Names are compared with case-sensitive ordinal equality, and an empty Category
                // column is matched or created like any other name.
                DrabeNia.Data.Model.CategoryModel category = categoryList.Where(s => s.Name == product.Category).FirstOrDefault();

                if (category != null)
                {
                    categoryId = category.Id;
                }
                else
                {
                    DrabeNia.Data.Model.CategoryModel newCategory = new Data.Model.CategoryModel() { Name = product.Category };
                    repository.CategoryRepository.Add(newCategory);
                    categoryList.Add(newCategory);

                    categoryId = newCategory.Id;
                }
                importExtendList.Add(new ProductImportExtend()
                {
                    CategoryID = categoryId,
                    Code = product.Code,
                    Name = product.Name,
                    Description = product.Description,
                    Price1 = product.Price1,
                    Units = product.Units,
                    TaxRate = product.TaxRate,
                    Stock = product.Stock,
                    Cost = product.Cost
                });
            }
            return importExtendList;
        }

        /// <summary>
        /// Load customers csv.
        /// </summary>
        /// <param name="path">Path to csv.</param>
        /// <returns>Listr of customers.</returns>
        public List<CustomerImport> LoadCustemrsCSV(string path)
        {
            // Counts rows dropped for having too few fields or an empty Name, and blank lines
            // count here too.
            int exceptionOccoured = 0;
            try
            {
                // The true flag lets a byte order mark, when present, override UTF-8.
                using (StreamReader reader = new StreamReader(File.OpenRead(path), Encoding.UTF8, true))
                {

                List<CustomerImport> customers = new List<CustomerImport>();

                while (!reader.EndOfStream)
                {
                    // The line is split on every semicolon; no quoting is recognised.
                    string[] customer = reader.ReadLine().Split(';');
                    bool isHeader = true;

                    // At least eleven fields are needed. Extra ones, such as the empty field after
                    // the exported heading's trailing separator, are ignored.
                    if (customer.Count() >= 11 && !string.IsNullOrEmpty(customer[0]))
                    {
                        // A line whose first two fields are Name and Tax Number is treated as a
                        // heading and skipped wherever it appears in the file.
                        if (isHeader && customer[0] == "Name" && customer[1] == "Tax Number")
                        {
                            isHeader = false;
                            continue;
                        }

                        customers.Add(new CustomerImport()
                        {
                            Name = customer[0],
                            TaxNumber = customer[1],
                            Address = customer[2],
                            City = customer[3],
                            State = customer[4],
                            PostCode = customer[5],
                            Country = customer[6],
                            Phone = customer[7],
                            Mobile = customer[8],
                            Email = customer[9],
                            Note = customer[10]
                        });

                    }
                    else
                    {
                        exceptionOccoured++;
                    }
                }
                // This is only a notice; the usable rows are still returned.
                if (exceptionOccoured > 0)
                {
                    messageService.ShowInformationMessage(string.Format("{0} rows has been omitted because of errors.", exceptionOccoured));
                }
                // An empty result is returned as null, the same value the error paths give, so
                // null means either no usable rows or a failure.
                return customers.Count > 0 ? customers : null;
                }
            }
            catch (IOException)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // they also get this message.
                messageService.ShowInformationMessage("File is in use by other program. Import failed.");
            }
            catch (Exception exc)
            {
                messageService.ShowErrorMessage(MessageResources.Operation_failed + Environment.NewLine + exc.Message);
            }
            return null;
        }

        /// <summary>
        /// Load products csv.
        /// </summary>
        /// <param name="path">Path to csv.</param>
        /// <returns>List of products.</returns>
        public List<ProductImport> LoadProductsCSV(string path)
        {
            // Counts rows dropped for having too few fields or an empty Name, and blank lines
            // count here too.
            int exceptionOccoured = 0;

            try
            {
                using (StreamReader reader = new StreamReader(File.OpenRead(path), Encoding.UTF8, true))
                {

                List<ProductImport> products = new List<ProductImport>();
                // Unlike the customer loader, this one recognises the heading only once; a later
                // line starting with Code and Name is read as a product.
                bool isHeader = true;
                // Holds the number of extra price columns between Price and TaxRate. It stays 0
                // until a heading is seen, so rows before the heading, or files without one, are
                // read by the template layout.
                int offset = 0;

                while (!reader.EndOfStream)
                {
                    string[] line = reader.ReadLine().Split(';');

                    // Seven fields, Code through TaxRate, are required and Name must be non-empty,
                    // while Code may be blank. Column 5 is the price, then tax rate, stock and
                    // cost follow, shifted past any price columns the heading lists before
                    // TaxRate. Stock and Cost are read only when the row is long enough.
                    if (line.Count() >= 7 + offset && !string.IsNullOrEmpty(line[1]))
                    {
                        // The heading itself must pass the length check with offset 0, which any
                        // heading with seven or more columns does.
                        if (isHeader && line[0] == "Code" && line[1] == "Name")
                        {
                            isHeader = false;
                            // Example: TaxRate at index 7 gives offset 1. The template, and an
                            // export without extra prices, put TaxRate at index 6, giving 0. A
                            // heading without TaxRate makes IndexOf return -1, which also gives 0.
                            offset = Math.Max(0, Array.IndexOf(line, "TaxRate") - 6);
                            continue;
                        }
                        // Columns between Price and TaxRate are skipped, so Price2 to Price4 are
                        // not read. Stock is also parsed with ConvertPrice, and a value it cannot
                        // parse becomes null instead of dropping the row.
                        products.Add(new ProductImport()
                        {
                            Code = line[0],
                            Name = line[1],
                            Description = line[2],
                            Category = line[3],
                            Units = line[4],
                            Price1 = !string.IsNullOrEmpty(line[5]) ? this.ConvertPrice(line[5]) : null,
                            TaxRate = !string.IsNullOrEmpty(line[6 + offset]) ? this.ConvertPrice(line[6 + offset]) : null,
                            Stock = line.Length > 7 + offset && !string.IsNullOrEmpty(line[7 + offset]) ? this.ConvertPrice(line[7 + offset]) : null,
                            Cost = line.Length > 8 + offset && !string.IsNullOrEmpty(line[8 + offset]) ? this.ConvertPrice(line[8 + offset]) : null,
                        });
                    }
                    else
                    {
                        exceptionOccoured++;
                    }
                }
                if (exceptionOccoured > 0)
                {
                    messageService.ShowInformationMessage(string.Format("{0} rows has been omitted because of errors.", exceptionOccoured));
                }

                return products.Count > 0 ? products : null;
                }
            }
            catch (IOException)
            {
                messageService.ShowInformationMessage("File is in use by other program. Import failed.");
            }
            catch (Exception exc)
            {
                messageService.ShowErrorMessage(MessageResources.Operation_failed + Environment.NewLine + exc.Message);
            }
            return null;
        }

        /// <summary>
        /// Convert price.
        /// </summary>
        /// <param name="value">String value.</param>
        /// <returns>Decimal result.</returns>
        private decimal? ConvertPrice(string value)
        {
            decimal result;

            // NumberStyles.Any accepts signs, thousands separators, currency symbols, parentheses
            // and exponents, read with settings.CultureInfo. For example, with a culture whose
            // decimal separator is a comma, 12,50 gives 12.50; with a dot culture, the comma is
            // taken as a thousands separator and the result is 1250.
            if (decimal.TryParse(value, NumberStyles.Any, settings.CultureInfo, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Save customers csv template.
        /// </summary>
        public void SaveCustomersCSVTemplate()
        {
            // The heading has no trailing separator, giving exactly the eleven fields
            // LoadCustemrsCSV requires, and it starts with Name and Tax Number so the loader skips
            // it.
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("Name").Append(";")
                .Append("Tax Number").Append(";")
                .Append("Address").Append(";")
                .Append("City").Append(";")
                .Append("State").Append(";")
                .Append("Post Code").Append(";")
                .Append("Country").Append(";")
                .Append("Phone").Append(";")
                .Append("Mobile").Append(";")
                .Append("Email").Append(";")
                .Append("Note");

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.AddExtension = true;
            saveFileDialog.FileName = Resources.Customers;
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.Title = Resources.Import_Customers;
            saveFileDialog.ValidateNames = true;

            // Nothing is written if the dialog is cancelled. There is no error handling here, so a
            // failed write throws to the caller.
            if (saveFileDialog.ShowDialog().Value)
            {
                // File.WriteAllText without an encoding writes UTF-8 without a byte order mark,
                // which the loaders' UTF-8 reader reads as well.
                File.WriteAllText(saveFileDialog.FileName, strBuilder.ToString());
            }
        }

        /// <summary>
        /// Save products csv template.
        /// </summary>
        public void SaveProductsCSVTemplate()
        {
            StringBuilder strBuilder = new StringBuilder();
            // TaxRate sits at index 6, so LoadProductsCSV derives an offset of 0; the trailing
            // separator gives ten fields, more than the seven required.
            strBuilder.Append("Code").Append(";")
                .Append("Name").Append(";")
                .Append("Description").Append(";")
                .Append("Category").Append(";")
                .Append("Units").Append(";")
                .Append("Price").Append(";")
                .Append("TaxRate").Append(";")
                .Append("Stock").Append(";")
                .Append("Cost").Append(";");

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.AddExtension = true;
            saveFileDialog.FileName = Resources.Products;
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.Title = Resources.Import_Products;
            saveFileDialog.ValidateNames = true;

            // As with the customer template, a cancelled dialog writes nothing, and a failed write
            // throws to the caller.
            if (saveFileDialog.ShowDialog().Value)
            {
                File.WriteAllText(saveFileDialog.FileName, strBuilder.ToString());
            }
        }
    }
}
