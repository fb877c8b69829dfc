/*
 * Moves products between the repository and semicolon-separated text files. Export asks about
 * inactive items, builds the whole file in a StringBuilder and writes it in one call; SaveTemplate
 * writes only the heading row. Load parses a file into ImportProductModel rows without touching
 * the repository, and Import turns such a list into categories, products and supplier costs and
 * saves them. Export and Load share one column layout: Price2 to Price4 sit between Price and
 * TaxRate only when present, and amounts pass through the settings culture both ways. Export,
 * Import and Load report failures through the message service instead of throwing.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.ImportExport.Model;
using DrabeNia.Properties;
using DrabeNia.Services;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DrabeNia.ImportExport
{
    /// <summary>
    /// Reads and writes semicolon-separated product files through the repository and reports each
    /// outcome through the message service.
    /// </summary>
    public class ImportProducts : IExportImportProducts
    {
        /// <summary>
        /// Gives the product, category, supplier and tax rate repositories that Export reads and
        /// Import writes.
        /// </summary>
        private readonly IRepository _repository;
        private readonly IMessageService messageService;
        /// <summary>
        /// Its CultureInfo formats amounts in Export and parses them in Load, so a file moves
        /// between the two only under the same culture setting.
        /// </summary>
        private readonly ISettings settings;

        public ImportProducts(IRepository repository, IMessageService messageService, ISettings settings)
        {
            _repository = repository;
            this.messageService = messageService;
            this.settings = settings;
        }

        /// <summary>
        /// When true, imported products have stock control on.
        /// </summary>
        public bool SetStockControl { get; set; }

        /// <summary>
        /// The Price2 to Price4 columns appear only when at least one product has that price, and
        /// only products and services are written.
        /// </summary>
        public void Export()
        {
            // Inactive products are exported only if the user says so.
            var exportInactive = _repository.ProductRepository.Collection.Any(x => x.Inactive == true);
            // The question is asked only when some product is inactive; with none, exportInactive
            // stays false and the filter below skips nothing.
            if (exportInactive)
            {
                exportInactive = messageService.ShowQuestionMessage(MessageResources.Export_inactive_items);
            }

            var dialog = new SaveFileDialog
            {
                DefaultExt = "csv",
                AddExtension = true,
                FileName = Resources.Products,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                OverwritePrompt = true,
                Title = Resources.Save_products,
                ValidateNames = true
            };

            // ShowDialog returns a nullable bool, so a closed or cancelled dialog (false or null)
            // writes nothing.
            if (dialog.ShowDialog() == true)
            {
                UiServices.WaitCursor();
                try
                {
                    // Each flag decides both the heading and the field of every row, so the
                    // columns stay aligned across the whole file.
                    var price2 = _repository.ProductRepository.Collection.Any(x => x.Price2.HasValue);
                    var price3 = _repository.ProductRepository.Collection.Any(x => x.Price3.HasValue);
                    var price4 = _repository.ProductRepository.Collection.Any(x => x.Price4.HasValue);

                    var sb = new StringBuilder();
                    // Every heading and field is followed by ';', so each line ends with an empty
                    // field; Load finds columns by index and ignores it.
                    sb.Append("Code").Append(';').Append("Name").Append(';').Append("Description").Append(';')
                        .Append("Category").Append(';').Append("Units").Append(';').Append("Price").Append(';');
                    if (price2) sb.Append("Price2").Append(';');
                    if (price3) sb.Append("Price3").Append(';');
                    if (price4) sb.Append("Price4").Append(';');
                    sb.Append("TaxRate").Append(';').Append("Stock").Append(';').Append("Cost").Append(';');

                    // Products of any other type are left out of the file.
                    foreach (var product in _repository.ProductRepository.Collection.Where(s => s.Type == ProductType.Product || s.Type == ProductType.Service))
                    {
                        if (product.Inactive == true && !exportInactive)
                        {
                            continue;
                        }

                        // The first supplier row of the product gives the Cost column.
                        // SingleOrDefault throws if two tax rates share the Id, which ends in the
                        // error message below.
                        var supplier = _repository.SupplierRepository.Collection.FirstOrDefault(s => s.ProductId == product.Id);
                        var taxRate = _repository.TaxRateRepository.Collection.SingleOrDefault(s => s.Id == product.TaxRateId);
                        var category = _repository.CategoryRepository.Collection.FirstOrDefault(s => s.Id == product.CategoryId);

                        // The line break comes before each row, so the heading is the first line
                        // and the file has no trailing empty line.
                        sb.AppendLine();
                        sb.Append(product.Code).Append(';').Append(product.Name).Append(';').Append(product.Description).Append(';')
                            .Append(category?.Name).Append(';').Append(product.Units).Append(';').Append(Price(product.Price1)).Append(';');
                        if (price2) sb.Append(Price(product.Price2)).Append(';');
                        if (price3) sb.Append(Price(product.Price3)).Append(';');
                        if (price4) sb.Append(Price(product.Price4)).Append(';');
                        // A missing tax rate, stock, supplier or price gives an empty field, which
                        // Load reads back as null.
                        sb.Append(Price(taxRate?.Rate)).Append(';').Append(Price(product.Stock)).Append(';').Append(Price(supplier?.Cost)).Append(';');
                    }

                    // Encoding.UTF8 writes a byte order mark, which Load's StreamReader detects.
                    File.WriteAllText(dialog.FileName, sb.ToString(), Encoding.UTF8);
                    messageService.ShowInformationMessage(MessageResources.Operation_has_been_successful);
                }
                catch
                {
                    // Any failure, from the queries or the file write, ends here; the exception
                    // text is not shown.
                    messageService.ShowErrorMessage(MessageResources.Something_went_wrong_Operation_failed);
                }
            }
        }

        /// <summary>
        /// Missing categories are added first (as product categories); every product is imported as
        /// a product sold and bought. All rows are saved together, so a failure saves none.
        /// </summary>
        public bool Import(List<ImportProductModel> list)
        {
            UiServices.WaitCursor();
            try
            {
                // A copied list, so categories added during this import are found by later rows
                // without querying the repository again.
                var categories = _repository.CategoryRepository.Collection.ToList();

                foreach (var item in list)
                {
                    // Categories match by exact name; a new name is added once and reused.
                    var category = categories.FirstOrDefault(s => s.Name == item.Category);
                    // For example, three rows with the new category "Tools" add it once, on the
                    // first row; the next two find it in the local list.
                    if (category == null)
                    {
                        category = new CategoryModel { Name = item.Category, TypeId = (int)CategoryType.Product };
                        _repository.CategoryRepository.Add(category);
                        categories.Add(category);
                    }

                    // Each row becomes a new product; an existing product with the same code is
                    // not looked up or changed.
                    var product = new ProductModel
                    {
                        Code = item.Code,
                        Name = item.Name,
                        TypeId = (int)ProductType.Product,
                        TaxRateId = GetTaxRateId(item.TaxRate),
                        TaxRate2Id = 1,
                        TaxRate3Id = 1,
                        CategoryId = category.Id,
                        Units = item.Units,
                        Description = item.Description,
                        Price1 = item.Price1,
                        Price2 = item.Price2,
                        Price3 = item.Price3,
                        Price4 = item.Price4,
                        Stock = item.Stock,
                        StockControl = SetStockControl,
                        SalesItem = true,
                        PurchaseItem = true
                    };
                    _repository.ProductRepository.Add(product);

                    // A supplier row is added only when the file gives a cost; it is linked
                    // through product.Id.
                    if (item.Cost.HasValue)
                    {
                        _repository.SupplierRepository.Add(new SupplierModel { ProductId = product.Id, Cost = item.Cost.Value });
                    }
                }

                // Products, categories and suppliers are saved in this order, after all rows have
                // been added.
                _repository.ProductRepository.SaveChanges();
                _repository.CategoryRepository.SaveChanges();
                _repository.SupplierRepository.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                // GetTaxRateId's First() throws when no tax rate exists; that, like any other
                // failure, is reported here and the import returns false.
                messageService.ShowErrorMessage($"{MessageResources.Operation_failed}{Environment.NewLine}{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Returns null when the file cannot be read, or when no data rows were found. A row needs
        /// a name and the columns up to the tax rate; the columns after Price are found by their
        /// headings, because an export adds Price2 to Price4 only when some product has them.
        /// </summary>
        public List<ImportProductModel> Load(string path)
        {
            // Counts blank lines, lines too short to reach the tax rate column and lines without a
            // name.
            int skippedItems = 0;
            try
            {
                using (var reader = new StreamReader(File.OpenRead(path), Encoding.UTF8, true))
                {
                    var collection = new List<ImportProductModel>();
                    // The defaults fit a file without a heading row, laid out like the template:
                    // no Price2 to Price4, TaxRate in column 6.
                    int price2 = -1, price3 = -1, price4 = -1, taxRate = 6;
                    var isHeader = true;

                    while (!reader.EndOfStream)
                    {
                        // Fields are split at every ';' with no quoting, so column positions
                        // depend only on the count of separators.
                        var values = reader.ReadLine().Split(';');

                        // The check uses the current taxRate index; after a heading with all three
                        // extra prices, TaxRate is at 9 and a row needs at least 10 fields.
                        if (values.Length > taxRate && !string.IsNullOrEmpty(values[1]))
                        {
                            // Only the first heading row is recognised, since isHeader is cleared
                            // here.
                            if (isHeader && values[0] == "Code" && values[1] == "Name")
                            {
                                isHeader = false;
                                price2 = Array.IndexOf(values, "Price2");
                                price3 = Array.IndexOf(values, "Price3");
                                price4 = Array.IndexOf(values, "Price4");
                                // With headings
                                // Code;Name;Description;Category;Units;Price;Price2;TaxRate,
                                // Price2 is 6 and TaxRate 7; a heading without TaxRate gives -1,
                                // so the default 6 is kept.
                                taxRate = Math.Max(6, Array.IndexOf(values, "TaxRate"));
                                continue;
                            }

                            // Columns 0 to 5 are fixed; an absent extra price has index -1, which
                            // ConvertPrice turns into null.
                            collection.Add(new ImportProductModel
                            {
                                Code = values[0],
                                Name = values[1],
                                Description = values[2],
                                Category = values[3],
                                Units = values[4],
                                Price1 = ConvertPrice(values, 5),
                                Price2 = ConvertPrice(values, price2),
                                Price3 = ConvertPrice(values, price3),
                                Price4 = ConvertPrice(values, price4),
                                TaxRate = ConvertPrice(values, taxRate),
                                Stock = ConvertPrice(values, taxRate + 1),
                                Cost = ConvertPrice(values, taxRate + 2)
                            });
                        }
                        else
                        {
                            skippedItems++;
                        }
                    }

                    if (skippedItems > 0)
                    {
                        // Shown once, after the whole file, with the count of skipped lines.
                        messageService.ShowInformationMessage($"{skippedItems} rows has been omitted because of errors.");
                    }

                    // A file with only a heading, or with no usable row, gives null as a missing
                    // file would.
                    return collection.Count > 0 ? collection : null;
                }
            }
            catch (IOException)
            {
                // Every IOException, including FileNotFoundException, which derives from it, gets
                // this message.
                messageService.ShowInformationMessage("File is in use by other program. Import failed.");
            }
            catch (Exception ex)
            {
                messageService.ShowErrorMessage($"{MessageResources.Operation_failed}{Environment.NewLine}{ex.Message}");
            }
            return null;
        }

        public void SaveTemplate()
        {
            var builder = new StringBuilder();
            // Same headings and order as the defaults in Load, so a filled-in template is read
            // without extra price columns.
            builder.Append("Code").Append(';').Append("Name").Append(';').Append("Description").Append(';').Append("Category").Append(';')
                .Append("Units").Append(';').Append("Price").Append(';').Append("TaxRate").Append(';').Append("Stock").Append(';').Append("Cost").Append(';');

            var dialog = new SaveFileDialog
            {
                DefaultExt = "csv",
                AddExtension = true,
                FileName = Resources.Products,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                OverwritePrompt = true,
                Title = Resources.Import_Products,
                ValidateNames = true
            };

            if (dialog.ShowDialog() == true)
            {
                // Written without an explicit encoding, so WriteAllText uses UTF-8 without a byte
                // order mark; Load reads that as well.
                File.WriteAllText(dialog.FileName, builder.ToString());
            }
        }

        /// <summary>
        /// Falls back to the first tax rate when the value is missing or matches no rate.
        /// </summary>
        private int GetTaxRateId(decimal? rate)
        {
            var tax = _repository.TaxRateRepository.Collection.FirstOrDefault(s => s.Rate == rate);
            // First() throws when there are no tax rates at all.
            return tax != null ? tax.Id : _repository.TaxRateRepository.Collection.First().Id;
        }

        /// <summary>
        /// Amounts are written in the settings culture, which Load reads them with.
        /// </summary>
        private string Price(decimal? value) => value.HasValue ? value.Value.ToString(settings.CultureInfo) : string.Empty;

        /// <summary>
        /// An empty, missing or unreadable field gives null, so the row is kept with that field
        /// empty.
        /// </summary>
        private decimal? ConvertPrice(string[] values, int index)
        {
            // NumberStyles.Any allows currency symbols, group separators and surrounding spaces;
            // in a culture with a comma decimal separator, "1.234,50" reads as 1234.50.
            if (index >= 0 && index < values.Length && decimal.TryParse(values[index], NumberStyles.Any, settings.CultureInfo, out var result))
            {
                return result;
            }
            return null;
        }
    }
}
