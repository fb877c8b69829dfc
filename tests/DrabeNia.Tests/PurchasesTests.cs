/*
 * Tests purchase entry by driving PurchaseViewModel as the screen does, then checking what
 * SavePurchase wrote by reading the files back through a fresh XmlRepositories. Company seeds a
 * 20% VAT rate, one supplier and two stock-controlled products, then builds the AutoMapper
 * profiles and the ProductCollection that the editor and SavePurchase share. NewPurchase enters a
 * standard purchase worth 108, which the other tests edit, copy or delete, checking totals,
 * payments, addresses, stock and supplier costs. The message and dialog services are passed as
 * null, so each path taken must show no message.
 */
using System;
using System.Linq;
using System.Threading;
using AutoMapper;
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.MapperBootstrap.Profiles;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Purchases;
using DrabeNia.Modules.Purchases.ViewModel;
using DrabeNia.Modules.Settings;
using DrabeNia.Services;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// Purchases through PurchaseViewModel and SavePurchase as the program binds them. The message
    /// and dialog services are null, so the tests take the paths that show no message.
    /// </summary>
    public class PurchasesTests
    {
        /// <summary>
        /// Shares one repository, settings, mapper and product collection between every editor it
        /// creates, so a later editor sees what an earlier one saved.
        /// </summary>
        private class Company
        {
            public XmlRepositories Repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            public SettingsFactory Settings = new SettingsFactory();
            public IMapper Mapper;
            public ProductCollection Products;
            public int SupplierId, BoltId, NutId;

            public Company(CostingMethods costing)
            {
                // Stock control is on, so saving or deleting a purchase changes product stock.
                Settings.Configuration.UseStockControl = true;
                Settings.Configuration.CostingMethod = (int)costing;
                Repository.TaxRateRepository.Add(new TaxRateModel { Name = "VAT", Rate = 20m, IsActive = true });
                Repository.TaxRateRepository.SaveChanges();
                var supplier = new CustomerModel { Name = "Parts Co", IsSupplier = true, City = "York" };
                Repository.CustomerRepository.Add(supplier);
                Repository.CustomerRepository.SaveChanges();
                // Must be set before the products are added, because Product writes SupplierId
                // into their supplier cost rows.
                SupplierId = supplier.Id;
                // Bolt starts with 10 in stock at a cost of 6; Nut starts at 0 with no supplier
                // row, so the save has to create one.
                BoltId = Product("Bolt", 10m, 6m);
                NutId = Product("Nut", 0m, null);
                Mapper = new MapperConfiguration(cfg =>
                {
                    cfg.AddProfile(new CustomerModelProfile(Repository));
                    cfg.AddProfile(new PurchaseModelProfile(Repository));
                    cfg.AddProfile<PurchaseItemModelProfile>();
                }).CreateMapper();
                Products = new ProductCollection(Mapper, Repository, new ExclusiveTaxMethod(Settings), Settings);
            }

            private int Product(string name, decimal stock, decimal? cost)
            {
                var product = new ProductModel { Name = name, Code = name, TypeId = (int)ProductType.Product, TaxRateId = 2, Stock = stock, StockControl = true, PurchaseItem = true };
                Repository.ProductRepository.Add(product);
                Repository.ProductRepository.SaveChanges();
                if (cost.HasValue)
                {
                    Repository.SupplierRepository.Add(new SupplierModel { ProductId = product.Id, CustomerId = SupplierId, Cost = cost.Value });
                    Repository.SupplierRepository.SaveChanges();
                }
                return product.Id;
            }

            /// <summary>
            /// The locator supplies ITaxMethod to the editor and the fees view model; FakeWindow
            /// records whether the save closed the window.
            /// </summary>
            public PurchaseViewModel Editor()
            {
                var locator = new FakeLocator((typeof(ITaxMethod), new ExclusiveTaxMethod(Settings)));
                return new PurchaseViewModel(null, Repository, null, locator, Products, Settings, Mapper, new SavePurchase(Repository, Mapper, Settings), new FakeUiService())
                {
                    CustomFeesViewModel = new CustomFeesPurchaseViewModel(Settings, Repository, locator, Products, null, null),
                    CurrentWindowService = new FakeWindow()
                };
            }

            /// <summary>Adds a line as the product picker does: product, then quantity and price.</summary>
            public PurchaseItemDisplayModel Line(PurchaseViewModel editor, int productId, decimal quantity, decimal price)
            {
                // The item is added to the editor before its quantity and price are set, in the
                // order the product picker follows.
                var item = new PurchaseItemDisplayModel { Settings = Settings, Product = Products.Products.Single(p => p.Id == productId) };
                editor.PurchaseItems.Add(item);
                item.Quantity = quantity;
                item.UnitPrice = price;
                return item;
            }

            /// <summary>
            /// Bolt 5 × 10 = 50 plus Nut 2 × 20 = 40 gives 90, and 20% tax adds 18, so the total is
            /// 108; the payment of 30 leaves it unpaid.
            /// </summary>
            public PurchaseModel NewPurchase(string number)
            {
                var editor = Editor();
                editor.CreateNewPurchase();
                // The supplier is the only customer in the repository, so Single picks it.
                editor.Customer = editor.Customers.Single();
                editor.Number = number;
                Line(editor, BoltId, 5, 10m);
                Line(editor, NutId, 2, 20m);
                editor.PaymentItems.Add(new PurchasePaymentItemViewModel { Amount = 30m });
                editor.SaveCommand.Execute(null);
                // A closed window shows that the save went through to its end.
                Assert.True(((FakeWindow)editor.CurrentWindowService).Closed);
                return editor.Purchase;
            }

            /// <summary>
            /// A new repository over the same paths reads the saved files, so the checks see what
            /// was stored, not the editor's objects.
            /// </summary>
            public XmlRepositories Read() => new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
        }

        /// <summary>
        /// Bolt cost: Manual keeps 6; MovingAverage weighs the old stock, 10 at 6 = 60, with 5 at
        /// 10 = 50, giving 110 / 15 = 7.33; LastPurchase takes the new price, 10.
        /// </summary>
        [Theory]
        [InlineData(CostingMethods.Manual, 6)]
        [InlineData(CostingMethods.MovingAverage, 7.33)]
        [InlineData(CostingMethods.LastPurchase, 10)]
        public void NewPurchaseIsSavedWithTotalsTaxesStockAndSupplierPrice(CostingMethods costing, decimal boltCost)
        {
            TestAppData.NewCompany();
            var company = new Company(costing);

            var purchase = company.NewPurchase("INV-1");

            var read = company.Read();
            var stored = read.PurchaseRepository.Collection.Single();
            // Paid is false because 30 of 108 has been paid.
            Assert.Equal(("INV-1", company.SupplierId, 108m, 108m, (int)DocumentType.Purchase, false), (stored.Number, stored.SupplierId, stored.Total, stored.TotalDue, stored.TypeId, stored.Paid));
            var lines = read.PurchaseDetailRepository.Collection.Where(d => d.PurchaseId == stored.Id).OrderBy(d => d.Index).ToList();
            Assert.Equal(new[] { (company.BoltId, 5m, 50m, 10m, 60m), (company.NutId, 2m, 40m, 8m, 48m) }, lines.Select(d => (d.ProductId, d.Quantity, d.SubTotal, d.TaxAmount, d.Total)));
            Assert.Equal((stored.Id, 30m), read.PurchasePaymentRepository.Collection.Select(p => (p.PurchaseId, p.Amount)).Single());
            Assert.Equal(("Parts Co", (int)AddressType.Own), read.AddressRepository.Collection.Where(a => a.DocumentId == stored.Id).Select(a => (a.Name, a.TypeId)).Single());
            // Stock rises by the quantities bought: Bolt 10 + 5 = 15, Nut 0 + 2 = 2.
            Assert.Equal((15m, 2m), (read.ProductRepository.Collection.Single(p => p.Id == company.BoltId).Stock.Value, read.ProductRepository.Collection.Single(p => p.Id == company.NutId).Stock.Value));
            var costs = read.SupplierRepository.Collection.ToList();
            Assert.Equal(boltCost, costs.Single(s => s.ProductId == company.BoltId).Cost);
            // Nut had no cost row; under Manual its new row costs 0, while the other methods take
            // its purchase price of 20.
            Assert.Equal(costing == CostingMethods.Manual ? 0m : 20m, costs.Single(s => s.ProductId == company.NutId).Cost);
        }

        [Fact]
        public void EditThatRemovesALineTakesItsStockBackAndAnUnchangedEditSavesWithoutAsking()
        {
            TestAppData.NewCompany();
            var company = new Company(CostingMethods.Manual);
            var purchase = company.NewPurchase("INV-1");

            // Nothing changed: no "save changes?" question (the message service is null).
            var unchanged = company.Editor();
            unchanged.EditPurchase(company.Repository.PurchaseRepository.Collection.Single());
            Assert.Equal((108m, 2), (unchanged.Total, unchanged.PurchaseItems.Count));
            // With nothing changed, the save closes the window without the "save changes?"
            // question.
            unchanged.SaveCommand.Execute(null);
            Assert.True(((FakeWindow)unchanged.CurrentWindowService).Closed);

            // A removed line changes the totals, so the save runs as SaveCommand runs it after the question.
            var editor = company.Editor();
            editor.EditPurchase(company.Repository.PurchaseRepository.Collection.Single());
            // Without the Bolt line, only Nut's 40 plus 8 tax remains, a total of 48.
            editor.PurchaseItems.Remove(editor.PurchaseItems.Single(i => i.Product.Id == company.BoltId));
            Assert.Equal(48m, editor.Total);
            // Stock is updated before the edit is saved, in the order SaveCommand follows after
            // the question.
            company.Products.SaveUpdateStock();
            new SavePurchase(company.Repository, company.Mapper, company.Settings).SaveEditPurchase(editor);

            var read = company.Read();
            // Taking back the removed line's 5 returns Bolt from 15 to 10.
            Assert.Equal(10m, read.ProductRepository.Collection.Single(p => p.Id == company.BoltId).Stock);
            Assert.Equal(new[] { company.NutId }, read.PurchaseDetailRepository.Collection.Select(d => d.ProductId));
            Assert.Equal(48m, read.PurchaseRepository.Collection.Single().Total);
        }

        [Fact]
        public void CreateSimilarSavesACopyWithItsStock()
        {
            TestAppData.NewCompany();
            var company = new Company(CostingMethods.Manual);
            company.NewPurchase("INV-1");

            var copy = company.Editor();
            copy.CreateSimilar(company.Repository.PurchaseRepository.Collection.Single());
            copy.Number = "INV-2";
            copy.SaveCommand.Execute(null);

            var read = company.Read();
            Assert.Equal(new[] { ("INV-1", 108m), ("INV-2", 108m) }, read.PurchaseRepository.Collection.OrderBy(p => p.Id).Select(p => (p.Number, p.Total)));
            Assert.Equal(4, read.PurchaseDetailRepository.Collection.Count());
            // Each save adds 5 Bolts: 10 + 5 + 5 = 20; the copy also has its own two detail rows,
            // four in all.
            Assert.Equal(20m, read.ProductRepository.Collection.Single(p => p.Id == company.BoltId).Stock);
        }

        [Fact]
        public void AnAutomaticFeeOnANewPurchaseGetsItsTaxesAndCountsInTheTotal()
        {
            TestAppData.NewCompany();
            var company = new Company(CostingMethods.Manual);
            // A fixed fee of 10 on top, applied automatically to purchases, with Nut as its
            // product so that Nut's 20% tax applies to it.
            company.Repository.CustomFeeRepository.Add(new CustomFeeModel { Name = "Freight", ProductId = company.NutId, TypeId = (int)FeeType.FixedAmunt, PlacementId = (int)FeePlacementType.OnTop, Value = 10m, IsActive = true, ApplyAuto = true, ApplyInPurchases = true });
            company.Repository.CustomFeeRepository.SaveChanges();

            var editor = company.Editor();
            // The fee is added when the purchase is created, so the new purchase, with no lines,
            // totals only the fee: 10 + 2 tax = 12.
            editor.CreateNewPurchase();

            var fee = editor.CustomFeesViewModel.FeeItems.Single();
            Assert.Equal((10m, 12m, 12m), (fee.SubTotal, fee.Total, editor.Total));
        }

        [Fact]
        public void ListFiltersAndDeletingAPurchaseRemovesItsLinesPaymentsAndStock()
        {
            TestAppData.NewCompany();
            var company = new Company(CostingMethods.Manual);
            company.NewPurchase("INV-1");
            company.NewPurchase("OTHER-7");

            var module = new PurchasesModuleViewModel(null, null, null, company.Repository, company.Mapper, company.Settings, null, company.Products, null);
            // The totals follow the list, once it is loaded.
            Assert.True(SpinWait.SpinUntil(() => module.Purchases?.Count == 2 && module.TotalAmount == 216m, 5000));
            // The search matches "OTHER-7" although the case differs.
            module.SearchText = "other";
            Assert.True(SpinWait.SpinUntil(() => module.Purchases.Count == 1, 5000));
            // Both purchases are dated before tomorrow, so a start date of tomorrow hides them
            // all; clearing it leaves only the search filter.
            module.DateFrom = DateTime.Today.AddDays(1);
            Assert.True(SpinWait.SpinUntil(() => module.Purchases.Count == 0, 5000));
            module.DateFrom = null;
            Assert.True(SpinWait.SpinUntil(() => module.Purchases.Count == 1, 5000));

            // The one purchase left on the list is OTHER-7.
            module.DeletePurchase(module.Purchases.Single());

            var read = company.Read();
            var kept = read.PurchaseRepository.Collection.Single();
            Assert.Equal("INV-1", kept.Number);
            Assert.All(read.PurchaseDetailRepository.Collection, d => Assert.Equal(kept.Id, d.PurchaseId));
            Assert.Equal(kept.Id, read.PurchasePaymentRepository.Collection.Single().PurchaseId);
            Assert.Equal(kept.Id, read.AddressRepository.Collection.Single().DocumentId);
            // Deleting OTHER-7 takes back its 5 Bolts, from 20 to 15, and leaves only INV-1's
            // lines, payment and address.
            Assert.Equal(15m, read.ProductRepository.Collection.Single(p => p.Id == company.BoltId).Stock);
        }
    }
}
