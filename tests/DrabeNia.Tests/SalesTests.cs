/*
 * Drives sale documents through the editor the way the screens do, then reads the stored data back
 * through a second XmlRepositories to check what was written. Company sets up stock control, a 20
 * percent VAT rate, one customer with billing and delivery addresses, two stocked products and a
 * fee product, the mapper profiles, and a locator holding the tax method and numbering settings.
 * Its helpers build an editor, add lines, save through SaveCommand and convert a stored document
 * to another type. New combines them into a saved document of 3 bolts at 10 and 2 nuts at 20:
 * subtotal 70, tax 14, total 84. Stock checks start from 10 bolts and 5 nuts.
 */
using System;
using System.Collections.Generic;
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
using DrabeNia.Modules.Sales;
using DrabeNia.Modules.Sales.Model;
using DrabeNia.Modules.Sales.ViewModel;
using DrabeNia.Modules.Settings;
using DrabeNia.Services;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// Sale documents through SaleViewModel and the save classes as MainModule binds them
    /// ("SaveNew", "SaveEdit"). The message and dialog services are null, so the tests take the
    /// paths that show no message.
    /// </summary>
    public class SalesTests
    {
        private class Company
        {
            public XmlRepositories Repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            public SettingsFactory Settings = new SettingsFactory();
            public IMapper Mapper;
            public ProductCollection Products;
            public FakeLocator Locator;
            /// <summary>
            /// Ids of the customer and the three products, read after each save so tests can pick
            /// lines and check stored rows.
            /// </summary>
            public int CustomerId, BoltId, NutId, FeeProductId;

            public Company()
            {
                // Runs in the constructor body, after the Repository and Settings field
                // initializers have already created their objects.
                TestAppData.NewCompany();
                // Stock control is switched on so that saving, editing, converting and deleting
                // sales move the Stock values the tests check.
                Settings.Configuration.UseStockControl = true;
                Repository.TaxRateRepository.Add(new TaxRateModel { Name = "VAT", Rate = 20m, IsActive = true });
                Repository.TaxRateRepository.SaveChanges();
                var customer = new CustomerModel { Name = "Acme", IsCustomer = true, Address = "1 Road", City = "York", DeliveryName = "Depot", DeliveryAddress = "2 Dock" };
                Repository.CustomerRepository.Add(customer);
                Repository.CustomerRepository.SaveChanges();
                CustomerId = customer.Id;
                // Bolt starts with 10 in stock and Nut with 5; the fee product is given no stock,
                // so Product leaves its StockControl off.
                BoltId = Product("Bolt", ProductType.Product, 10m);
                NutId = Product("Nut", ProductType.Product, 5m);
                FeeProductId = Product("Fee", ProductType.Discount, null);
                Mapper = new MapperConfiguration(cfg =>
                {
                    cfg.AddProfile(new CustomerModelProfile(Repository));
                    cfg.AddProfile(new SaleModelProfile(Repository));
                    cfg.AddProfile<SaleItemModelProfile>();
                }).CreateMapper();
                Products = new ProductCollection(Mapper, Repository, new ExclusiveTaxMethod(Settings), Settings);
                // What the sale editor asks the kernel for: the tax method and each type's numbering settings.
                Locator = new FakeLocator((typeof(ITaxMethod), new ExclusiveTaxMethod(Settings)), (typeof(InvoiceSettings), new InvoiceSettings()),
                    (typeof(QuotationSettings), new QuotationSettings()), (typeof(ProformaSettings), new ProformaSettings()),
                    (typeof(CreditInvoiceSettings), new CreditInvoiceSettings()), (typeof(ReceiptSettings), new ReceiptSettings()));
            }

            /// <summary>
            /// Stores a sales item whose code is its name; StockControl follows whether a stock
            /// figure was given.
            /// </summary>
            private int Product(string name, ProductType type, decimal? stock)
            {
                var product = new ProductModel { Name = name, Code = name, TypeId = (int)type, TaxRateId = 2, Stock = stock, StockControl = stock.HasValue, SalesItem = true };
                Repository.ProductRepository.Add(product);
                Repository.ProductRepository.SaveChanges();
                return product.Id;
            }

            /// <summary>
            /// Stores an active fee that is placed on top of the document, can be used in sales and
            /// is booked as the fee product. With automatic set, the editor applies it without the
            /// button.
            /// </summary>
            public CustomFeeModel Fee(FeeType type, decimal value, bool automatic)
            {
                var fee = new CustomFeeModel { Name = "Shipping", ProductId = FeeProductId, TypeId = (int)type, PlacementId = (int)FeePlacementType.OnTop, Value = value, IsActive = true, ApplyAuto = automatic, ApplyInSales = true };
                Repository.CustomFeeRepository.Add(fee);
                Repository.CustomFeeRepository.SaveChanges();
                return fee;
            }

            /// <summary>
            /// Builds a fresh editor with both save classes and the fee, barcode and window parts
            /// it uses; each document a test makes gets its own editor.
            /// </summary>
            public SaleViewModel Editor() => new SaleViewModel(null, Repository, null, Locator, Products, Settings, Mapper,
                new SaveNewSale(Repository, Mapper), new SaveEditSale(Repository, Mapper), new FakeUiService())
            {
                CustomFeesViewModel = new CustomFeesViewModel(Settings, Repository, Locator, Products, null, null),
                InputBarcodeViewModel = new InputBarcodeControlViewModel(Products, Settings),
                CurrentWindowService = new FakeWindow()
            };

            /// <summary>Adds a line as the product picker does: product, then quantity and price.</summary>
            public SaleItemDisplayModel Line(SaleViewModel editor, int productId, decimal quantity, decimal price)
            {
                // The product is set before the item joins SaleItems, and quantity and price only
                // after, in the picker's order.
                var item = new SaleItemDisplayModel { Settings = Settings, Product = Products.Products.Single(p => p.Id == productId) };
                editor.SaleItems.Add(item);
                item.Quantity = quantity;
                item.UnitPrice = price;
                return item;
            }

            public SaleModel Save(SaleViewModel editor)
            {
                // The Closed flag confirms the save ran through to closing the editor's window.
                editor.SaveCommand.Execute(null);
                Assert.True(((FakeWindow)editor.CurrentWindowService).Closed);
                // Returns the editor's own sale, whose Id the tests use to find stored rows.
                return editor.Sale;
            }

            /// <summary>A document of the type with 3 bolts at 10 and 2 nuts at 20.</summary>
            public SaleModel New(DocumentType type)
            {
                var editor = Editor();
                editor.CreateNewSale(type);
                editor.Customer = editor.Customers.Single();
                Line(editor, BoltId, 3, 10m);
                Line(editor, NutId, 2, 20m);
                return Save(editor);
            }

            public SaleViewModel Convert(SaleModel source, DocumentType type)
            {
                var editor = Editor();
                // Takes the stored copy of the source, so the new editor starts from what was
                // saved rather than from the object the save returned.
                editor.CreateSimilar(Repository.SaleRepository.Collection.Single(s => s.Id == source.Id), type);
                return editor;
            }

            /// <summary>
            /// A second repository set opened on the same paths, so assertions see what was saved,
            /// not the objects still held by Repository.
            /// </summary>
            public XmlRepositories Read() => new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());

            /// <summary>
            /// Stock.Value assumes both products still carry a stock figure, as they were created
            /// with one.
            /// </summary>
            public (decimal bolt, decimal nut) Stock(IRepository read) =>
                (read.ProductRepository.Collection.Single(p => p.Id == BoltId).Stock.Value, read.ProductRepository.Collection.Single(p => p.Id == NutId).Stock.Value);
        }

        [Fact]
        public void NewInvoiceWithTwoLinesAFeeAndAPartPaymentIsSavedWithItsNumberTotalsTaxesAddressesAndStock()
        {
            var company = new Company();
            // A fixed fee of 5 on button 1; it is not automatic, so only the button command below
            // adds it.
            company.Settings.CustomFeeButtonSettings.Button1FeeID = company.Fee(FeeType.FixedAmunt, 5m, false).Id;

            var editor = company.Editor();
            editor.CreateNewSale(DocumentType.Invoice);
            // The first invoice of a new company is numbered "1".
            Assert.Equal("1", editor.Number);
            editor.Customer = editor.Customers.Single();
            company.Line(editor, company.BoltId, 3, 10m);
            company.Line(editor, company.NutId, 2, 20m);
            // The view shows the button once its fee is found, as here.
            Assert.True(editor.CustomFeesViewModel.CustomFeeButton1Visible);
            editor.CustomFeesViewModel.CustomFeeButton1Command.Execute(null);
            editor.SalePayments.Add(new SalePaymentDisplayModel { Amount = 40m });
            // Traced: bolts 30 + nuts 40 + fee 5 = 75, tax at 20 percent = 15, total due 90, and
            // the 40 paid leaves a balance of 50.
            Assert.Equal((75m, 15m, 90m, 50m), (editor.SubTotal, editor.TaxItems.Single().Amount, editor.TotalDue, editor.Balance));
            company.Save(editor);

            var read = company.Read();
            var sale = read.SaleRepository.Collection.Single();
            // Paid stays false because 50 is still owing; Total and TotalDue are both 90.
            Assert.Equal(("1", (int)DocumentType.Invoice, company.CustomerId, 90m, 90m, false), (sale.Number, sale.TypeId, sale.CustomerId, sale.Total, sale.TotalDue, sale.Paid));
            // Lines in Index order: bolts 30 + 6 tax, nuts 40 + 8, then the fee as one unit of the
            // fee product, 5 + 1.
            Assert.Equal(new[] { (company.BoltId, 3m, 30m, 6m, 36m), (company.NutId, 2m, 40m, 8m, 48m), (company.FeeProductId, 1m, 5m, 1m, 6m) },
                read.SaleDetailRepository.Collection.Where(d => d.SaleId == sale.Id).OrderBy(d => d.Index).Select(d => (d.ProductId, d.Quantity, d.SubTotal, d.TaxAmount, d.Total)));
            Assert.Equal((sale.Id, 40m), read.SalePaymentRepository.Collection.Select(p => (p.SaleId, p.Amount)).Single());
            // The billing address joins street and city with a line break; the expected text is
            // rebuilt with Environment.NewLine so the assertion holds on any platform. Delivery
            // keeps its own name and address.
            Assert.Equal(new[] { ((int)AddressType.Billing, "Acme", "1 Road\r\nYork".Replace("\r\n", Environment.NewLine)), ((int)AddressType.Delivery, "Depot", "2 Dock") },
                read.AddressRepository.Collection.Where(a => a.DocumentId == sale.Id).OrderBy(a => a.TypeId).Select(a => (a.TypeId, a.Name, a.Data)));
            // 3 bolts and 2 nuts were taken: 10 − 3 = 7 and 5 − 2 = 3.
            Assert.Equal((7m, 3m), company.Stock(read));
        }

        [Fact]
        public void ALineAddedFromAProductFindsItsTaxRateAmongTheEditorsRates()
        {
            var company = new Company();
            var editor = company.Editor();
            editor.CreateNewSale(DocumentType.Invoice);
            var line = company.Line(editor, company.BoltId, 3, 10m);
            // The tax rate cell is a combo box over the editor's TaxRates that selects the line's rate.
            Assert.Equal("VAT", editor.TaxRates[editor.TaxRates.IndexOf(line.TaxRate)].Name);
        }

        [Fact]
        public void AnAutomaticPercentageFeeGetsItsTotalsAndFollowsTheLines()
        {
            var company = new Company();
            // 10 percent of the subtotal, applied automatically as lines are added.
            company.Fee(FeeType.PercentageOfTheSubtotal, 10m, true);

            var editor = company.Editor();
            editor.CreateNewSale(DocumentType.Invoice);
            editor.Customer = editor.Customers.Single();
            company.Line(editor, company.BoltId, 3, 10m);
            // Traced: the fee is 10 percent of 3 × 10, which is 3, and with 20 percent tax it is
            // 3.6; the document total is 36 + 3.6 = 39.6.
            Assert.Equal((3m, 3.6m, 39.6m), (editor.CustomFeesViewModel.FeeItems.Single().SubTotal, editor.CustomFeesViewModel.FeeItems.Single().Total, editor.Total));
            var sale = company.Save(editor);

            // Stored lines: the bolts at 36 and the fee at 3.6.
            Assert.Equal(new[] { 36m, 3.6m }, company.Read().SaleDetailRepository.Collection.Where(d => d.SaleId == sale.Id).Select(d => d.Total));
        }

        [Fact]
        public void EditWithALineRemovedOneChangedAndAPaymentAddedIsSavedAndStockFollows()
        {
            var company = new Company();
            // An invoice of 84 for 3 bolts and 2 nuts; stock is now 7 and 3.
            var invoice = company.New(DocumentType.Invoice);
            // A document stored without its billing address gets one when it is saved again.
            company.Repository.AddressRepository.Delete(new AddressModel { DocumentId = invoice.Id, TypeId = (int)AddressType.Billing });
            company.Repository.AddressRepository.SaveChanges();

            var editor = company.Editor();
            editor.EditSale(company.Repository.SaleRepository.Collection.Single());
            Assert.Equal(("1", 84m, "Acme"), (editor.Number, editor.Total, editor.Address.Name));
            // Removing the nut line and raising the bolts to 5 gives 5 × 10 = 50 + 10 tax = 60.
            editor.SaleItems.Remove(editor.SaleItems.Single(i => i.Product.Id == company.NutId));
            editor.SaleItems.Single().Quantity = 5;
            editor.SalePayments.Add(new SalePaymentDisplayModel { Amount = 20m });
            company.Save(editor);

            var read = company.Read();
            // Only 20 of the 60 is paid, so Paid stays false.
            Assert.Equal((60m, false), read.SaleRepository.Collection.Select(s => (s.Total, s.Paid)).Single());
            Assert.Equal((company.BoltId, 5m, 60m), read.SaleDetailRepository.Collection.Select(d => (d.ProductId, d.Quantity, d.Total)).Single());
            Assert.Equal(new[] { 20m }, read.SalePaymentRepository.Collection.Select(p => p.Amount));
            Assert.Equal(new[] { (int)AddressType.Billing, (int)AddressType.Delivery }, read.AddressRepository.Collection.Select(a => a.TypeId).OrderBy(t => t));
            // Stock follows the edit: bolts 10 − 5 = 5, and the two nuts return to make 5.
            Assert.Equal((5m, 5m), company.Stock(read));
        }

        [Fact]
        public void AQuotationConvertedToAnInvoiceGetsTheInvoiceNumberingAndItsLinesAndTakesStock()
        {
            var company = new Company();
            // Invoice "1" is saved first, so the converted quotation gets the next invoice number.
            company.New(DocumentType.Invoice);
            var quotation = company.New(DocumentType.Quotation);
            // The quotation has not touched stock; only the invoice's 3 bolts and 2 nuts are gone.
            Assert.Equal((7m, 3m), company.Stock(company.Read()));

            var editor = company.Convert(quotation, DocumentType.Invoice);
            // Before saving, the editor already carries the invoice type, the next invoice number
            // "2" and the quotation's total of 84.
            Assert.Equal((DocumentType.Invoice, "2", 84m), (editor.Sale.Type, editor.Number, editor.Total));
            company.Save(editor);

            var read = company.Read();
            var invoice = read.SaleRepository.Collection.Single(s => s.Number == "2");
            Assert.Equal((int)DocumentType.Invoice, invoice.TypeId);
            Assert.Equal(new[] { (company.BoltId, 3m), (company.NutId, 2m) }, read.SaleDetailRepository.Collection.Where(d => d.SaleId == invoice.Id).Select(d => (d.ProductId, d.Quantity)));
            // The quotation keeps its own two lines; the new invoice has lines of its own.
            Assert.Equal(2, read.SaleDetailRepository.Collection.Count(d => d.SaleId == quotation.Id));
            // The converted invoice takes another 3 bolts and 2 nuts: 7 − 3 = 4 and 3 − 2 = 1.
            Assert.Equal((4m, 1m), company.Stock(read));
        }

        [Fact]
        public void ACreditInvoiceMadeFromAnInvoicePutsTheStockBack()
        {
            var company = new Company();
            var invoice = company.New(DocumentType.Invoice);

            var editor = company.Convert(invoice, DocumentType.CreditInvoice);
            // Credit invoices have their own "C" numbering; the total due is the invoice's 84
            // negated.
            Assert.Equal(("C1", -84m), (editor.Number, editor.TotalDue));
            var credit = company.Save(editor);

            var read = company.Read();
            var stored = read.SaleRepository.Collection.Single(s => s.Id == credit.Id);
            // The credit invoice points to its invoice through ParentId.
            Assert.Equal(((int)DocumentType.CreditInvoice, invoice.Id, -84m), (stored.TypeId, stored.ParentId, stored.TotalDue));
            // The returned 3 bolts and 2 nuts bring stock back to the starting 10 and 5.
            Assert.Equal((10m, 5m), company.Stock(read));
        }

        [Fact]
        public void ACreditInvoiceOfADiscountedLineCreditsItLessTheDiscount()
        {
            var company = new Company();
            var editor = company.Editor();
            editor.CreateNewSale(DocumentType.Invoice);
            editor.Customer = editor.Customers.Single();
            // 3 bolts at 8 with a discount of 2 on the line.
            company.Line(editor, company.BoltId, 3, 8m).Discount = 2m;
            var invoice = company.Save(editor);

            // Traced: 3 × 8 = 24, less the discount of 2 = 22, credited as −22.
            Assert.Equal(-22m, company.Convert(invoice, DocumentType.CreditInvoice).SaleItems.Single().SubTotal);
        }

        [Fact]
        public void ListFiltersAndTotalsAndDeletingAnInvoiceRemovesItsLinesPaymentsAndAddressesAndReturnsStock()
        {
            var company = new Company();
            // Invoice "1" is created, then opened again and paid in full; invoice "2" stays unpaid
            // and Q1 is a quotation.
            company.New(DocumentType.Invoice);
            var second = company.Editor();
            second.EditSale(company.Repository.SaleRepository.Collection.Single());
            second.PaidInFullCommand.Execute(null);
            company.Save(second);
            company.New(DocumentType.Invoice);
            company.New(DocumentType.Quotation);

            // Each check below polls with SpinWait.SpinUntil for up to 5 seconds until the
            // module's list matches; SpinUntil returns false on timeout, and Assert.True then
            // fails.
            var module = new SalesModuleViewModel(null, null, null, company.Repository, company.Mapper, company.Settings, ColumnsSettings.Instance, company.Products, null);
            // The quotation's amounts are not counted unless its summary row is on; the totals
            // follow the list once it is loaded.
            Assert.True(SpinWait.SpinUntil(() => module.Sales?.Count == 3 && module.TotalDue == 84m, 5000));
            // TotalAmount counts both invoices, 84 + 84 = 168, while TotalDue counts only the
            // unpaid invoice 2.
            Assert.Equal(168m, module.TotalAmount);
            // Unpaid documents are invoice 2 and the quotation.
            module.DisplayUnpaid = true;
            Assert.True(SpinWait.SpinUntil(() => module.Sales.Count == 2, 5000));
            // Dropping quotations leaves invoice 2.
            module.DisplayQuote = false;
            Assert.True(SpinWait.SpinUntil(() => module.Sales.Count == 1, 5000));
            // With both filters off, both invoices are listed.
            module.DisplayUnpaid = false;
            Assert.True(SpinWait.SpinUntil(() => module.Sales.Count == 2, 5000));
            // The search text leaves only invoice "2".
            module.SearchText = "2";
            Assert.True(SpinWait.SpinUntil(() => module.Sales.Count == 1, 5000));
            module.SearchText = null;
            // Nothing is dated tomorrow or later, so the list empties.
            module.DateFilter.DateFrom = DateTime.Today.AddDays(1);
            Assert.True(SpinWait.SpinUntil(() => module.Sales.Count == 0, 5000));
            module.DateFilter.DateFrom = null;
            Assert.True(SpinWait.SpinUntil(() => module.Sales.Count == 2, 5000));

            // Deletes invoice 1, which holds the only payment.
            module.DeleteSale(module.Sales.Single(s => s.Number == "1"));

            var read = company.Read();
            var kept = read.SaleRepository.Collection.Select(s => s.Id).ToList();
            Assert.Equal(new[] { "2", "Q1" }, read.SaleRepository.Collection.Select(s => s.Number));
            // Each remaining document keeps its 2 lines and its billing and delivery addresses.
            Assert.Equal(4, read.SaleDetailRepository.Collection.Count(d => kept.Contains(d.SaleId)));
            Assert.DoesNotContain(read.SaleDetailRepository.Collection, d => !kept.Contains(d.SaleId));
            Assert.Empty(read.SalePaymentRepository.Collection);
            Assert.Equal(4, read.AddressRepository.Collection.Count(a => kept.Contains(a.DocumentId.Value)));
            Assert.Equal(4, read.AddressRepository.Collection.Count());
            // Deleting invoice 1 returns its 3 bolts and 2 nuts: 4 + 3 = 7 and 1 + 2 = 3.
            Assert.Equal((7m, 3m), company.Stock(read));
        }

        [Fact]
        public void EachDocumentTypeTakesItsOwnNumbering()
        {
            var company = new Company();
            company.New(DocumentType.Invoice);
            company.New(DocumentType.Invoice);
            company.New(DocumentType.Quotation);

            // Select is lazy, so each editor is created as Assert.Equal walks the sequence; none
            // is saved, so no editor takes a number from another.
            var numbers = new[] { DocumentType.Invoice, DocumentType.Quotation, DocumentType.Proforma, DocumentType.CreditInvoice, DocumentType.Receipt }.Select(type =>
            {
                var editor = company.Editor();
                editor.CreateNewSale(type);
                return editor.Number;
            });

            // Invoices continue after "1" and "2" and quotations after "Q1"; the other three types
            // start at 1 with their own prefix.
            Assert.Equal(new[] { "3", "Q2", "P1", "C1", "R1" }, numbers);
        }
    }
}
