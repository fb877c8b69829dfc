/*
 * Checks XmlRepositories against its files. Each test selects a new company folder, writes through
 * one instance and, for persistence checks, reads through a second instance from NewRepositories,
 * so its asserts see only what reached the XML. The tests cover round trips of every record kind,
 * Id numbering and the fee products a new store starts with, and the migration of old document
 * files. They also cover the single-default rule, updates and missing elements, the encrypted
 * users file and deleting a company's folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using Xunit;

namespace DrabeNia.Tests
{
    public class XmlRepositoriesTests
    {
        /// <summary>
        /// Every instance gets the shared Paths and a CSCrypto with the same fixed key, so a second
        /// instance can decrypt what the first wrote.
        /// </summary>
        private static XmlRepositories NewRepositories() => new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());

        [Fact]
        public void CompanyDataWrittenIsReadBackByANewInstance()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();

            var business = new BusinessModel { Name = "Round Trip Ltd", BankAccounts = new List<BankAccountModel>() };
            repository.BusinessRepository.Add(business);
            // The account is tied to the Id that Add gave the business. BusinessRepository is not
            // in the save list below, yet a new instance reads both back, so these calls write
            // without SaveChanges.
            repository.BusinessRepository.AddBankAccount(new BankAccountModel { BusinessId = business.Id, AccountName = "Main", BankName = "Bank", SortCode = "10-20-30", AccountNumber = "123", IBAN = "GB00", IsDefault = true }, true);

            var customer = new CustomerModel { Name = "Customer A", City = "Leeds", IsCustomer = true };
            repository.CustomerRepository.Add(customer);
            var product = new ProductModel { Name = "Widget", TypeId = 1, TaxRateId = 1, TaxRate2Id = 1, TaxRate3Id = 1, Price1 = 10m, Stock = 5m, StockControl = true };
            repository.ProductRepository.Add(product);

            // Add assigns sale.Id, which the detail line, the two addresses and the payment then
            // use as their key.
            var sale = new SaleModel { TypeId = 1, CustomerId = customer.Id, Number = "1/2026", Total = 24m, TotalDue = 24m, SaleDate = new DateTime(2026, 3, 1), DueDate = new DateTime(2026, 3, 15) };
            repository.SaleRepository.Add(sale);
            repository.SaleDetailRepository.Add(new SaleDetailModel { SaleId = sale.Id, ProductId = product.Id, ProductName = "Widget", UnitPrice = 10m, Quantity = 2m, TaxRateId = 1, SubTotal = 20m, TaxAmount = 4m, Total = 24m, Cost = 6m });
            repository.AddressRepository.Add(new AddressModel { DocumentId = sale.Id, TypeId = 1, Name = "Customer A", Data = "1 High St" });
            repository.AddressRepository.Add(new AddressModel { DocumentId = sale.Id, TypeId = 2, Name = "Depot", Data = "2 Low St" });
            repository.SalePaymentRepository.Add(new SalePaymentModel { SaleId = sale.Id, Amount = 10m, PaymentDate = new DateTime(2026, 3, 2) });

            // The same customer record serves as the purchase's supplier.
            var purchase = new PurchaseModel { TypeId = 6, SupplierId = customer.Id, Number = "P-1", Total = 12m, TotalDue = 12m, PurchaseDate = new DateTime(2026, 2, 1), DueDate = new DateTime(2026, 2, 20) };
            repository.PurchaseRepository.Add(purchase);
            repository.PurchaseDetailRepository.Add(new PurchaseDetailModel { PurchaseId = purchase.Id, ProductId = product.Id, ProductName = "Widget", UnitPrice = 6m, Quantity = 2m, SubTotal = 12m, Total = 12m });
            repository.PurchasePaymentRepository.Add(new PurchasePaymentModel { PurchaseId = purchase.Id, Amount = 12m, Note = "cash", PaymentDate = new DateTime(2026, 2, 2) });

            repository.ExpenseRepository.Add(new ExpenseModel { Date = new DateTime(2026, 1, 5), PaidBy = "Anna", SubTotal = 5m, Total = 6m, TaxRateId = 1, TaxAmount = 1m, Description = "Paper" });
            repository.UserRepository.Add(new UserModel { Name = "anna", Password = "secret-password", FirstName = "Anna", LastName = "Smith", IsAdministrator = true });

            // Each other repository written in this test is saved before a new instance reads the
            // files.
            foreach (var save in new Action[] { repository.CustomerRepository.SaveChanges, repository.ProductRepository.SaveChanges, repository.SaleRepository.SaveChanges,
                repository.SaleDetailRepository.SaveChanges, repository.AddressRepository.SaveChanges, repository.SalePaymentRepository.SaveChanges, repository.PurchaseRepository.SaveChanges,
                repository.PurchaseDetailRepository.SaveChanges, repository.PurchasePaymentRepository.SaveChanges, repository.ExpenseRepository.SaveChanges, repository.UserRepository.SaveChanges })
                save();

            var read = NewRepositories();
            var readBusiness = read.BusinessRepository.Collection.Single(b => b.Id == business.Id);
            Assert.Equal("Round Trip Ltd", readBusiness.Name);
            Assert.Equal("10-20-30", readBusiness.BankAccounts.Single().SortCode);
            Assert.Equal("Leeds", read.CustomerRepository.Collection.Single().City);
            Assert.Equal(10m, read.ProductRepository.Collection.Single(p => p.Id == product.Id).Price1);
            var readSale = read.SaleRepository.Collection.Single();
            Assert.Equal(("1/2026", 24m, new DateTime(2026, 3, 15)), (readSale.Number, readSale.Total, readSale.DueDate));
            var line = read.SaleDetailRepository.Collection.Single();
            // Cost is a nullable decimal, so the expected tuple casts 6m to match.
            Assert.Equal((sale.Id, 2m, 4m, (decimal?)6m), (line.SaleId, line.Quantity, line.TaxAmount, line.Cost));
            // Both addresses are keyed to the sale and told apart by TypeId, so ordering by TypeId
            // gives a fixed order.
            Assert.Equal(new[] { "1 High St", "2 Low St" }, read.AddressRepository.Collection.Where(a => a.DocumentId == sale.Id).OrderBy(a => a.TypeId).Select(a => a.Data));
            Assert.Equal(10m, read.SalePaymentRepository.Collection.Single().Amount);
            Assert.Equal("P-1", read.PurchaseRepository.Collection.Single().Number);
            Assert.Equal(6m, read.PurchaseDetailRepository.Collection.Single().UnitPrice);
            Assert.Equal("cash", read.PurchasePaymentRepository.Collection.Single().Note);
            Assert.Equal("Anna", read.ExpenseRepository.Collection.Single().PaidBy);
            var user = read.UserRepository.Collection.Single(u => u.Name == "anna");
            // The password reads back in plain text through the repository, yet the file itself
            // must not contain it and must hold an EncryptedData element. Users.xml sits in the
            // application folder, not in the company folder.
            Assert.Equal("secret-password", user.Password);
            Assert.True(user.IsAdministrator);
            var usersFile = File.ReadAllText(Path.Combine(TestAppData.Paths.AppFullPath, "Users.xml"));
            Assert.DoesNotContain("secret-password", usersFile);
            Assert.Contains("EncryptedData", usersFile);
        }

        [Fact]
        public void IdsFollowTheLastOneAndANewProductsFileHoldsTheFeeItems()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            // A new company's products store already holds three fee items with Ids 1 to 3 and
            // types 3, 4 and 3.
            Assert.Equal(new[] { (1, "Discount", 3), (2, "Shipping", 4), (3, "Stamp Duty", 3) },
                repository.ProductRepository.Collection.Select(p => (p.Id, p.Name, p.TypeId)));

            var product = new ProductModel { Name = "Next", TypeId = 1, TaxRateId = 1 };
            repository.ProductRepository.Add(product);
            // A new Id is the last Id plus one: after the three fee items the product gets 4.
            Assert.Equal(4, product.Id);

            var first = new CategoryModel { Name = "A", TypeId = 1 };
            var second = new CategoryModel { Name = "B", TypeId = 1 };
            repository.CategoryRepository.Add(first);
            repository.CategoryRepository.Add(second);
            // The categories store starts empty, so its Ids begin at 1.
            Assert.Equal((1, 2), (first.Id, second.Id));
        }

        [Fact]
        public void LegacyDocumentFilesAreMigratedAndRead()
        {
            TestAppData.NewCompany();
            var paths = TestAppData.Paths;
            // An old-format document file: ID, ContractorID, Amount and a day-first IssueDate in
            // place of the current sale fields.
            new XDocument(new XElement("Documents", new XElement("Document",
                new XElement("ID", 7), new XElement("TypeID", 1), new XElement("UserID", ""), new XElement("ContractorID", 3),
                new XElement("Number", "7/2019"), new XElement("Amount", "12.50"), new XElement("IssueDate", "01/02/2019"),
                new XElement("DueDate", "15/02/2019"), new XElement("Paid", false)))).Save(Path.Combine(paths.CompanyPath, "Document.xml"));
            // The matching old-format items file, keyed to the document by DocumentID.
            new XDocument(new XElement("DocumentItems", new XElement("DocumentItem",
                new XElement("ID", 1), new XElement("DocumentID", 7), new XElement("ProductID", 4), new XElement("Amount", "12.50"),
                new XElement("ProductName", "Old item"), new XElement("Description", ""), new XElement("Units", ""), new XElement("Quantity", "1"),
                new XElement("TaxRateID", 1), new XElement("Discount", ""), new XElement("NetAmount", "12.50"), new XElement("GrossAmount", "12.50"),
                new XElement("TaxAmount", "0"), new XElement("Index", 0)))).Save(Path.Combine(paths.CompanyPath, "DocumentItems.xml"));

            // Building the repositories migrates the old files: the document becomes the single
            // sale, with Amount as Total and IssueDate read day-first as SaleDate, and its item
            // becomes the sale line.
            var repository = NewRepositories();
            var sale = repository.SaleRepository.Collection.Single();
            Assert.Equal(("7/2019", 12.5m, new DateTime(2019, 2, 1)), (sale.Number, sale.Total, sale.SaleDate));
            Assert.Equal("Old item", repository.SaleDetailRepository.Collection.Single().ProductName);
            // The old files are deleted once migrated.
            Assert.False(File.Exists(Path.Combine(paths.CompanyPath, "Document.xml")));
            Assert.False(File.Exists(Path.Combine(paths.CompanyPath, "DocumentItems.xml")));
        }

        [Fact]
        public void ADefaultCompanyOrPaymentMethodClearsTheOthersDefault()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            // Adding a second default clears the first at once, with no SaveChanges, in the
            // in-memory collection.
            var first = new BusinessModel { Name = "First", IsDefault = true };
            repository.BusinessRepository.Add(first);
            repository.BusinessRepository.Add(new BusinessModel { Name = "Second", IsDefault = true });
            Assert.Equal(new[] { "Second" }, repository.BusinessRepository.Collection.Where(b => b.IsDefault).Select(b => b.Name));

            // Payment methods follow the same rule: the last one added as default is the only
            // default.
            repository.PaymentMethodRepository.Add(new PaymentMethodModel { Name = "Cash", IsDefault = true });
            repository.PaymentMethodRepository.Add(new PaymentMethodModel { Name = "Card", IsDefault = true });
            Assert.Equal(new[] { "Card" }, repository.PaymentMethodRepository.Collection.Where(p => p.IsDefault).Select(p => p.Name));
        }

        [Fact]
        public void UpdatesKeepALinesCostAndANullNoteAndOlderRecordsReadMissingTaxesAsZero()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var line = new SaleDetailModel { SaleId = 1, ProductId = 4, UnitPrice = 10m, Quantity = 1m, TaxRateId = 1, SubTotal = 10m, Total = 10m, Cost = 6m };
            repository.SaleDetailRepository.Add(line);
            line.Cost = 7m;
            // Update must write Cost: the line is read back with 7, not the 6 it was added with.
            repository.SaleDetailRepository.Update(line);
            var payment = new PurchasePaymentModel { PurchaseId = 1, Amount = 5m, Note = "cash", PaymentDate = new DateTime(2026, 2, 2) };
            repository.PurchasePaymentRepository.Add(payment);
            // A null Note is saved and read back as an empty string.
            payment.Note = null;
            repository.PurchasePaymentRepository.Update(payment);
            // The expense is added without a TaxAmount.
            repository.ExpenseRepository.Add(new ExpenseModel { Date = new DateTime(2026, 1, 5), SubTotal = 5m, Total = 5m, TaxRateId = 1, Description = "Paper" });
            repository.PurchaseDetailRepository.Add(new PurchaseDetailModel { PurchaseId = 1, ProductId = 4, UnitPrice = 6m, Quantity = 1m, SubTotal = 6m, Total = 6m });
            foreach (var save in new Action[] { repository.SaleDetailRepository.SaveChanges, repository.PurchasePaymentRepository.SaveChanges, repository.ExpenseRepository.SaveChanges, repository.PurchaseDetailRepository.SaveChanges })
                save();
            // Records written before the tax amount elements existed.
            foreach (var (file, element) in new[] { ("Expenses.xml", "TaxAmount"), ("PurchaseItems.xml", "Tax2Amount"), ("PurchaseItems.xml", "Tax3Amount") })
            {
                // Each file was written by SaveChanges above; the named elements are removed from
                // it so that it looks like a record written before they existed.
                var path = Path.Combine(TestAppData.Paths.CompanyPath, file);
                var document = XDocument.Load(path);
                // Removes every element of that name in the file, not only the first.
                document.Descendants(element).Remove();
                document.Save(path);
            }

            var read = NewRepositories();
            Assert.Equal(7m, read.SaleDetailRepository.Collection.Single().Cost);
            Assert.Equal("", read.PurchasePaymentRepository.Collection.Single().Note);
            // A missing TaxAmount, Tax2Amount or Tax3Amount element is read as 0.
            Assert.Equal(0m, read.ExpenseRepository.Collection.Single().TaxAmount);
            var purchaseLine = read.PurchaseDetailRepository.Collection.Single();
            Assert.Equal((0m, 0m), (purchaseLine.Tax2Amount, purchaseLine.Tax3Amount));
        }

        [Fact]
        public void DeletingACompanyRemovesItsFolder()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var business = new BusinessModel { Name = "Gone" };
            repository.BusinessRepository.Add(business);
            // The test creates the folder AppFullPath joined with the business Id, with a file in
            // it, so Delete must remove a folder that is not empty.
            var folder = Path.Combine(TestAppData.Paths.AppFullPath, business.Id.ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Products.xml"), "<Products/>");

            // Delete removes the folder and its contents and drops the record, without
            // SaveChanges.
            repository.BusinessRepository.Delete(business);

            Assert.False(Directory.Exists(folder));
            Assert.DoesNotContain(repository.BusinessRepository.Collection, b => b.Id == business.Id);
        }
    }
}
