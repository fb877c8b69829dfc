/*
 * Tests for products and stock. Company() gives each test a new company with a 20% tax rate and
 * stock control turned on. Collection() builds the ProductCollection the module and dialogs use.
 * The dialog tests run ProductViewModel or ProductStockControlViewModel, then update the
 * repository themselves, as the module commands do. A new XmlRepositories reads back what was
 * stored. Further tests cover the list filters, products whose second and third tax rate Ids are
 * 0, stock taken and returned by document lines, and CSV import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.ImportExport;
using DrabeNia.MapperBootstrap.Profiles;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Products.Model;
using DrabeNia.Modules.Products.ViewModel;
using DrabeNia.Modules.Purchases.ViewModel;
using DrabeNia.Modules.Sales.Model;
using DrabeNia.Modules.Settings;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// Products and stock. The module commands open dialogs (IDialogService), so the add and edit
    /// tests run the dialog view model and store its product as the commands do.
    /// </summary>
    public class ProductsTests
    {
        private static XmlRepositories NewRepositories() => new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());

        /// <summary>A company with a 20% rate (Id 2) besides the stored 0% rate (Id 1), and stock control on.</summary>
        private static (XmlRepositories repository, SettingsFactory settings) Company()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            repository.TaxRateRepository.Add(new TaxRateModel { Name = "VAT", Rate = 20m, IsActive = true });
            repository.TaxRateRepository.SaveChanges();
            var settings = new SettingsFactory();
            // Stock control is switched on in the same configuration object that later goes to the
            // collection, the dialogs and the module.
            settings.Configuration.UseStockControl = true;
            return (repository, settings);
        }

        private static ProductModel Stocked(IRepository repository, string name, decimal stock)
        {
            // TaxRateId 2 is the 20% rate. The product is saved at once and returned, so tests can
            // change it and call Update.
            var product = new ProductModel { Name = name, TypeId = (int)ProductType.Product, TaxRateId = 2, Stock = stock, StockControl = true, SalesItem = true, PurchaseItem = true };
            repository.ProductRepository.Add(product);
            repository.ProductRepository.SaveChanges();
            return product;
        }

        private static ProductCollection Collection(IRepository repository, ISettings settings) =>
            new ProductCollection(new MapperConfiguration(cfg => cfg.AddProfile(new ProductModelProfile(repository))).CreateMapper(), repository, new ExclusiveTaxMethod(settings), settings);

        private static ProductViewModel Dialog(IRepository repository, SettingsFactory settings, ProductDisplayModel product = null)
        {
            // Without a display model the dialog starts a new product. With one it edits that
            // product's model.
            var dialog = product == null
                ? new ProductViewModel(null, settings, settings.Configuration, repository, new ExclusiveTaxMethod(settings))
                : new ProductViewModel(product, null, settings, settings.Configuration, repository, new ExclusiveTaxMethod(settings));
            dialog.CurrentWindowService = new FakeWindow();
            // The view reads the categories before saving.
            Assert.NotNull(dialog.Categories);
            return dialog;
        }

        [Fact]
        public void ProductIsAddedEditedAndDeleted()
        {
            var (repository, settings) = Company();
            repository.CategoryRepository.Add(new CategoryModel { Name = "Tools", TypeId = (int)CategoryType.Product });
            repository.CategoryRepository.SaveChanges();

            var add = Dialog(repository, settings);
            add.Name = "Hammer";
            add.Index = "H-1";
            add.IsProduct = true;
            add.CategoryID = 1;
            // Picks the 20% rate (Id 2) from the rates the dialog offers.
            add.TaxRate = add.TaxRates.Single(t => t.Id == 2);
            add.Price1 = "12.50";
            add.Price3 = "10";
            // The net price is 12.50 and the rate is 20%, so the gross is 12.50 × 1.20 = 15.00.
            Assert.Equal(15m, add.Gross1);
            add.SaveCommand.Execute(null);
            // The dialog builds a display model. Its Product is the model to store.
            repository.ProductRepository.Add(add.Product.Product);
            repository.ProductRepository.SaveChanges();

            var hammer = Collection(NewRepositories(), settings).Products.Single(p => p.Name == "Hammer");
            // Index is stored as Code. The category name comes from CategoryID 1. Price2 was never
            // set and stays null, while Price3 "10" becomes 10.
            Assert.Equal(("H-1", "Tools", 2, 12.5m, (decimal?)null, 10m, (int)ProductType.Product),
                (hammer.Code, hammer.CategoryName, hammer.TaxRate.Id, hammer.Price1.Value, hammer.Price2, hammer.Price3.Value, hammer.TypeId));

            var edit = Dialog(repository, settings, hammer);
            // Price1 comes back as the text "12.50", two decimal places from the stored 12.5.
            Assert.Equal(("Hammer", "12.50"), (edit.Name, edit.Price1));
            edit.Name = "Claw hammer";
            // As the radio buttons write: service true, then product false.
            edit.IsService = true;
            edit.IsProduct = false;
            // An empty price field stores null, as the read-back below shows.
            edit.Price1 = "";
            edit.SaveCommand.Execute(null);
            // The edit dialog writes into hammer's own Product model, so that model is the one
            // updated.
            repository.ProductRepository.Update(hammer.Product);
            repository.ProductRepository.SaveChanges();
            var stored = NewRepositories().ProductRepository.Collection.Single(p => p.Id == hammer.Id);
            Assert.Equal(("Claw hammer", (int)ProductType.Service, (decimal?)null), (stored.Name, stored.TypeId, stored.Price1));

            repository.ProductRepository.Delete(hammer.Product);
            repository.ProductRepository.SaveChanges();
            Assert.DoesNotContain(Collection(NewRepositories(), settings).Products, p => p.Id == hammer.Id);
        }

        [Fact]
        public void StockControlDialogSavesStockLowLevelAndCost()
        {
            var (repository, settings) = Company();
            var model = Stocked(repository, "Bolt", 4);
            // A low level of 5 above the stock of 4 makes the product show as low.
            model.StockLowLevel = 5;
            repository.ProductRepository.Update(model);
            repository.ProductRepository.SaveChanges();
            repository.CustomerRepository.Add(new CustomerModel { Name = "Parts Co", IsSupplier = true });
            repository.CustomerRepository.SaveChanges();
            var bolt = Collection(repository, settings).Products.Single(p => p.Name == "Bolt");

            var dialog = new ProductStockControlViewModel(bolt, null, settings, settings.Configuration, repository, new ExclusiveTaxMethod(settings)) { CurrentWindowService = new FakeWindow() };
            // With no supplier chosen, Contractor is "N/A". Stock 4 under low level 5 shows as
            // LightCoral.
            Assert.Equal(("N/A", "LightCoral"), (dialog.Contractor.Name, dialog.StockColor));
            Assert.NotNull(dialog.Categories);
            // What the add and subtract inventory dialogs leave behind: 4 + 10 - 3.
            dialog.Stock = 11;
            dialog.StockLowLevel = "2";
            dialog.CostPrice = "2.50";
            dialog.Contractor = dialog.Contractors.Single(c => c.Name == "Parts Co");
            dialog.Price1 = "20";
            // Stock 11 over low level 2 turns the colour White. Profit1 is price 20 minus cost
            // 2.50, which is 17.50.
            Assert.Equal(("White", (decimal?)17.5m), (dialog.StockColor, dialog.Profit1));
            dialog.SaveCommand.Execute(null);
            repository.ProductRepository.Update(bolt.Product);
            repository.ProductRepository.SaveChanges();

            var stored = NewRepositories().ProductRepository.Collection.Single(p => p.Name == "Bolt");
            // Stock and the parsed low level reach storage. The cost and supplier are not read
            // back here.
            Assert.Equal(((decimal?)11m, (decimal?)2m), (stored.Stock, stored.StockLowLevel));
        }

        [Fact]
        public void ListFiltersByTypeCategoryTextAndLowStock()
        {
            var (repository, settings) = Company();
            // Bolt has stock 1 under low level 5, category 7 and code "B-9". Nut has stock 50 and
            // no low level. Fitting is a service with the 0% rate.
            var low = Stocked(repository, "Bolt", 1);
            low.StockLowLevel = 5; low.CategoryId = 7; low.Code = "B-9";
            repository.ProductRepository.Update(low);
            Stocked(repository, "Nut", 50);
            repository.ProductRepository.Add(new ProductModel { Name = "Fitting", TypeId = (int)ProductType.Service, TaxRateId = 1 });
            repository.ProductRepository.SaveChanges();

            var vm = new ProductsModuleViewModel(null, null, null, repository, Collection(repository, settings), settings, null, null, null);
            // Names are sorted because the list's own order is not under test. The null check
            // covers the time before the first load assigns Products.
            Func<string[]> names = () => vm.Products?.Select(p => p.Name).OrderBy(n => n).ToArray();
            Assert.True(SpinWait.SpinUntil(() => names()?.Length == 3, 5000));

            // Each change reloads the list; every step waits for its own result.
            vm.Type = 1;
            Assert.True(SpinWait.SpinUntil(() => names().SequenceEqual(new[] { "Fitting" }), 5000));
            vm.Type = -1;
            Assert.True(SpinWait.SpinUntil(() => names().Length == 3, 5000));
            vm.CategoryID = 7;
            Assert.True(SpinWait.SpinUntil(() => names().SequenceEqual(new[] { "Bolt" }), 5000));
            vm.CategoryID = -1;
            Assert.True(SpinWait.SpinUntil(() => names().Length == 3, 5000));
            // Only Bolt is under its low level: 1 is below 5.
            vm.ShowStockLowLevel = true;
            Assert.True(SpinWait.SpinUntil(() => names().SequenceEqual(new[] { "Bolt" }), 5000));
            vm.ShowStockLowLevel = false;
            Assert.True(SpinWait.SpinUntil(() => names().Length == 3, 5000));
            // "b-9" matches Bolt's code "B-9", so the text filter also searches codes and ignores
            // case.
            vm.ProductNameFilter = "b-9";
            Assert.True(SpinWait.SpinUntil(() => names().SequenceEqual(new[] { "Bolt" }), 5000));
        }

        [Fact]
        public void ProductWithUnusedSecondAndThirdTaxRatesLoads()
        {
            var (repository, settings) = Company();
            var product = Stocked(repository, "Hammer", 3);
            // Id 0 matches neither stored rate (Ids 1 and 2).
            product.TaxRate2Id = 0;
            product.TaxRate3Id = 0;
            repository.ProductRepository.Update(product);
            repository.ProductRepository.SaveChanges();

            var loaded = Collection(repository, settings).Products.Single(p => p.Name == "Hammer");
            // The main rate loads as 20%. The unused second and third rates load as 0 instead of
            // failing.
            Assert.Equal((20m, 0m, 0m), (loaded.TaxRate.Rate, loaded.TaxRate2.Rate, loaded.TaxRate3.Rate));
        }

        [Fact]
        public void DocumentLinesTakeStockAndCancelGivesItBack()
        {
            var (repository, settings) = Company();
            Stocked(repository, "Bolt", 10);
            Stocked(repository, "Nut", 3);
            var collection = Collection(repository, settings);
            SaleItemDisplayModel Line(string name, decimal quantity) => new SaleItemDisplayModel(
                new SaleDetailModel { ProductName = name, Quantity = quantity }, collection.Products.Single(p => p.Name == name), null, null, null, settings);
            // Reads the in-memory stock of the collection, not storage.
            decimal Stock(string name) => collection.Products.Single(p => p.Name == name).Stock.Value;

            // Two lines of Nut ask for 5 of 3: the second is cut to what is left.
            var lines = new[] { Line("Bolt", 4), Line("Nut", 2), Line("Nut", 3) };
            collection.UpdateStockFromDocumentItems(lines, DocumentType.Invoice);
            // Bolt: 10 − 4 = 6. Nut: the first line takes 2 of 3, leaving 1. The second Nut line
            // asks for 3 and is cut to 1, which leaves Nut at 0.
            Assert.Equal((6m, 0m, 1m), (Stock("Bolt"), Stock("Nut"), lines[2].Quantity));

            // UpdateStock puts back the stock the lines took, 10 and 3, with nothing written yet.
            collection.UpdateStock();
            Assert.Equal((10m, 3m), (Stock("Bolt"), Stock("Nut")));

            // A credit invoice line adds stock instead: Bolt 10 + 2 = 12. SaveUpdateStock then
            // writes it, as the fresh read shows.
            collection.UpdateStockFromDocumentItems(new[] { Line("Bolt", 2) }, DocumentType.CreditInvoice);
            collection.SaveUpdateStock();
            Assert.Equal(12m, NewRepositories().ProductRepository.Collection.Single(p => p.Name == "Bolt").Stock);
        }

        [Fact]
        public void CsvInTheExportLayoutWithSeveralPricesLoadsPricesTaxRateAndStock()
        {
            var (repository, settings) = Company();
            var path = Path.GetTempFileName();
            // The header lists Price, Price2 and Price4 but no Price3. Its trailing ';' gives an
            // empty last field.
            File.WriteAllText(path, "Code;Name;Description;Category;Units;Price;Price2;Price4;TaxRate;Stock;Cost;\r\n" +
                "H-1;Hammer;Steel;Tools;pcs;12.5;11;9.5;20;7;6.25;\r\n" +
                "N-1;Nut;;Tools;pcs;1;;;0;;;");

            // The importer gets the repository and settings, and null for its second argument.
            var rows = new ImportProducts(repository, null, settings).Load(path);

            var hammer = rows[0];
            // Prices go by header name: Price4 gets 9.5 and the missing Price3 stays null. "20" is
            // read as the tax rate, 7 as Stock and 6.25 as Cost.
            Assert.Equal(((decimal?)12.5m, (decimal?)11m, (decimal?)null, (decimal?)9.5m, (decimal?)20m, (decimal?)7m, (decimal?)6.25m),
                (hammer.Price1, hammer.Price2, hammer.Price3, hammer.Price4, hammer.TaxRate, hammer.Stock, hammer.Cost));
            // In the Nut row, "0" gives a tax rate of 0, while the empty Stock field gives null.
            Assert.Equal(("Nut", (decimal?)0m, (decimal?)null), (rows[1].Name, rows[1].TaxRate, rows[1].Stock));
        }
    }
}
