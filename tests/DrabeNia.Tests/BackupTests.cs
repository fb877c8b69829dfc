using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.ImportExport;
using DrabeNia.ImportExport.ViewModel;
using DrabeNia.Modules.Backup;
using DrabeNia.Modules.Settings;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// Backup, restore and the invoice address export. The folder dialogs, the question before a
    /// restore and the messages go through WPF and cannot run here; the tests call the steps
    /// beneath them.
    /// </summary>
    public class BackupTests
    {
        private static XmlRepositories NewRepositories() => new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());

        /// <summary>
        /// Each call makes a new folder under the temp path, so archives from different tests never
        /// mix.
        /// </summary>
        private static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DrabeNiaBackups", Guid.NewGuid().ToString("N"))).FullName;

        private static void AddExpense(string description)
        {
            var repository = NewRepositories();
            repository.ExpenseRepository.Add(new ExpenseModel { Date = new DateTime(2026, 1, 5), Description = description });
            repository.ExpenseRepository.SaveChanges();
        }

        /// <summary>
        /// A backup goes to a folder named after today's date, for example
        /// folder\2026-01-05\Backup.bak.
        /// </summary>
        private static string Archive(string folder) => Path.Combine(folder, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "Backup.bak");

        private static string Entry(string archive, string name)
        {
            // The using declarations close the reader and the archive only after the text has been
            // read.
            using var zip = ZipFile.OpenRead(archive);
            using var reader = new StreamReader(zip.GetEntry(name).Open());
            return reader.ReadToEnd();
        }

        [Fact]
        public void BackupHoldsEveryCompanyAndASecondBackupTheSameDayReplacesTheFirst()
        {
            var first = TestAppData.NewCompany();
            AddExpense("First company");
            var second = TestAppData.NewCompany();
            AddExpense("Second company");
            var folder = NewFolder();
            var backup = new Backup(TestAppData.Paths, null);

            Assert.True(backup.CreateBackup(folder));
            var archive = Archive(folder);
            // Zip entry names use '/', so the relative paths are converted before comparing.
            var appFiles = Directory.GetFiles(TestAppData.Paths.AppFullPath, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(TestAppData.Paths.AppFullPath, f).Replace('\\', '/'));
            using (var zip = ZipFile.OpenRead(archive))
                Assert.Subset(zip.Entries.Select(e => e.FullName).ToHashSet(), appFiles.ToHashSet());
            // CompanyPath is the second, current company. Its expense file has the same name in
            // every company folder.
            var expenseFile = Path.GetFileName(Directory.GetFiles(TestAppData.Paths.CompanyPath).Single(f => File.ReadAllText(f).Contains("Second company")));
            Assert.Contains("First company", Entry(archive, $"{first}/{expenseFile}"));

            AddExpense("After the first backup");
            // A second backup on the same day overwrites Backup.bak rather than adding a file.
            Assert.True(backup.CreateBackup(folder));
            Assert.Contains("After the first backup", Entry(archive, $"{second}/{expenseFile}"));
            Assert.Equal(new[] { "Backup.bak" }, Directory.GetFiles(Path.GetDirectoryName(archive)).Select(Path.GetFileName));
        }

        [Fact]
        public void RestoreBringsBackTheDataOfTheBackup()
        {
            TestAppData.NewCompany();
            AddExpense("Before the backup");
            var folder = NewFolder();
            var backup = new Backup(TestAppData.Paths, null);
            Assert.True(backup.CreateBackup(folder));
            var repository = NewRepositories();
            repository.ExpenseRepository.Delete(repository.ExpenseRepository.Collection.Single());
            repository.ExpenseRepository.SaveChanges();
            AddExpense("After the backup");

            // A restore is two steps: Extract unpacks into TempDirectory, then ReplaceAppData
            // swaps the data in and removes that directory.
            backup.Extract(Archive(folder));
            backup.ReplaceAppData();

            Assert.Equal("Before the backup", NewRepositories().ExpenseRepository.Collection.Single().Description);
            Assert.False(Directory.Exists(backup.TempDirectory));
        }

        [Fact]
        public void RecurringBackupRunsUntilCancelled()
        {
            TestAppData.NewCompany();
            var folder = NewFolder();
            new AppSettings().BackupPath = folder;
            var backup = new Backup(TestAppData.Paths, null);

            // An interval of 0 makes the first backup run right away. The loop below waits for it
            // for at most 50 × 100 ms = 5 s.
            backup.CreateRecuringBackup(0);
            for (var i = 0; i < 50 && !File.Exists(Archive(folder)); i++) Thread.Sleep(100);
            Assert.True(File.Exists(Archive(folder)));

            // After the cancel, the day folder is deleted. It is still absent 1.5 s later, which
            // shows that no further backup ran.
            backup.CancelBackupTask();
            Thread.Sleep(1500);
            Directory.Delete(Path.GetDirectoryName(Archive(folder)), true);
            Thread.Sleep(1500);
            Assert.False(Directory.Exists(Path.GetDirectoryName(Archive(folder))));
        }

        [Fact]
        public void InvoiceAddressExportWritesTheInvoicesOfTheRangeWithBothAddresses()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var customer = new CustomerModel { Name = "Customer A", IsCustomer = true };
            repository.CustomerRepository.Add(customer);
            SaleModel Sale(int type, string number, DateTime date, string billing, string delivery)
            {
                var sale = new SaleModel { TypeId = type, CustomerId = customer.Id, Number = number, Total = 10m, TotalDue = 10m, SaleDate = date, DueDate = date };
                repository.SaleRepository.Add(sale);
                repository.AddressRepository.Add(new AddressModel { DocumentId = sale.Id, TypeId = (int)AddressType.Billing, Name = "Customer A", Data = billing });
                if (delivery != null)
                    repository.AddressRepository.Add(new AddressModel { DocumentId = sale.Id, TypeId = (int)AddressType.Delivery, Name = "Depot", Data = delivery });
                return sale;
            }
            // Line breaks, \r\n or \n, become spaces in the CSV, with the address name in front:
            // "Customer A 1 High St Leeds".
            Sale(1, "7", new DateTime(2026, 3, 1), "1 High St\r\nLeeds", "2 Low St\nYork");
            // 31 March is the last day of the range and is included; 1 April and the quotation are
            // left out.
            Sale(1, "8", new DateTime(2026, 3, 31), "3 Mill Rd", null);
            Sale(1, "9", new DateTime(2026, 4, 1), "4 Late Rd", null);
            Sale((int)DocumentType.Quotation, "10", new DateTime(2026, 3, 10), "5 Quote Rd", null);
            repository.CustomerRepository.SaveChanges();
            repository.SaleRepository.SaveChanges();
            repository.AddressRepository.SaveChanges();
            var file = Path.Combine(NewFolder(), "Invoices.csv");

            new Export(NewRepositories(), null, new SettingsFactory(), null, null)
                .ExportInvoiceAddress(file, new DateRangeViewModel { DateFrom = new DateTime(2026, 3, 1), DateTo = new DateTime(2026, 3, 31) });

            var lines = File.ReadAllLines(file);
            // Every field, the last one included, is followed by a semicolon.
            Assert.Equal("Invoice Date;Invoice Number;Invoice Total;Billing Address;Shipping Address;", lines[0]);
            // The header is not counted, so only invoices 7 and 8 are written.
            Assert.Equal(2, lines.Length - 1);
            // The number is padded to five digits: "7" is written as "00007".
            Assert.Contains(lines, l => l.Contains(";00007;") && l.EndsWith(";Customer A 1 High St Leeds;Depot 2 Low St York;"));
            // Without a delivery address the shipping field is empty.
            Assert.Contains(lines, l => l.Contains(";00008;") && l.EndsWith(";Customer A 3 Mill Rd;;"));
        }
    }
}
