/*
 * These tests drive the settings dialog's page view models against a fresh company folder, then
 * read the stored results back through new SettingsFactory and XmlRepositories instances built
 * from the same paths. Page changes land in the shared Configuration and DocumentSettings objects,
 * or go straight to a repository. Those shared objects are only written when their own Save is
 * called after the pages have saved. Pages whose buttons open dialogs are reproduced by calling
 * the repository steps those commands run. Because all tests share one application data folder,
 * each test first selects a new company.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Modules.Settings.ViewModel;
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;
using DrabeNia.ViewModel;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// The settings dialog's pages and the settings files beneath them, on a fresh company folder.
    /// Pages that save a document message (a WPF FlowDocument) are driven through their parts.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Each call builds its own repositories over the current company's paths. The tests use a
        /// second instance to check what the first one stored.
        /// </summary>
        private static XmlRepositories NewRepositories() => new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());

        /// <summary>
        /// Each case stores invoice numbers, builds numbering settings for one layout, and checks
        /// the next number Change offers for 5 March 2026.
        /// </summary>
        [Theory]
        // type: 0 number, 1 year, 2 year and month; stored numbers are invoices unless "q:" (a quotation)
        [InlineData(0, "", "", "-", "", false, "7,12,9,q:50", "13")]
        [InlineData(0, "F.", "", "-", "", false, "F.8,FX9", "F.9")]
        [InlineData(0, "A/", "-X", "-", "", false, "A/3-X,A/12-X,A3-X", "A/13-X")]
        [InlineData(1, "", "", "/", "", false, "4/2026,11/2026,30/2025", "12/2026")]
        [InlineData(1, "", "", "/", "", true, "2025/30", "2026/1")]
        [InlineData(2, "INV+", "", "/", "-", true, "INV+2026-03/5,INV+2026-02/9,INV2026-03/7", "INV+2026-03/6")]
        [InlineData(1, "F(", "]", "/", "", true, "F(2026/4],F2026/9]", "F(2026/5]")]
        public void NextNumberFollowsTheHighestStoredOneOfItsLayout(int type, string prefix, string suffix, string numberSeparator, string dateSeparator, bool numberAtTheEnd, string stored, string expected)
        {
            // NewCompany moves Paths to an unused company id and deletes any folder left under it,
            // so earlier files can't be read.
            TestAppData.NewCompany();
            var repository = NewRepositories();
            // Entries marked "q:" are saved as quotations (TypeId 4) with the mark stripped. All
            // others are invoices (TypeId 1), so the quotation 50 in the first case must not raise
            // the next number above 13.
            foreach (var number in stored.Split(','))
                repository.SaleRepository.Add(new SaleModel { TypeId = number.StartsWith("q:") ? 4 : 1, Number = number.Replace("q:", "") });
            // NumerationType 0 is a plain counter, 1 adds the year and 2 adds year and month. With
            // NumberAtTheEnd the counter follows the date, as in "2026/1".
            var invoiceSettings = new InvoiceSettings { NumerationType = type, Prefix = prefix, Suffix = suffix, NumberSeparator = numberSeparator, DateSeparator = dateSeparator, NumberAtTheEnd = numberAtTheEnd };

            // Traced through the cases: "FX9" and "A3-X" lack the prefix's separator and are
            // skipped, giving "F.9" and "A/13-X". "30/2025" belongs to another year, so 11 is the
            // highest and "12/2026" follows. With no 2026 number the counter restarts at "2026/1".
            // February's 9 and "INV2026-03/7" are outside the layout, so "INV+2026-03/6" follows
            // 5.
            Assert.Equal(expected, new NumerationSettingsViewModel(invoiceSettings, repository).Change(new DateTime(2026, 3, 5)));
        }

        [Fact]
        public void DocumentPagesSaveNumberingLayoutAndTextsThatANewFactoryReadsBack()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var settings = new SettingsFactory();
            // The invoice page takes no Configuration, unlike the quotation and proforma pages.
            // All three share the same DocumentSettings through their text objects.
            var invoice = new InvoiceSettingsViewModel(new InvoiceSettings(), new InvoiceText(settings.Configuration, settings.DocumentSettings), null, null, repository);
            var quotation = new QuotationSettingsViewModel(new QuotationSettings(), new QuotationText(settings.Configuration, settings.DocumentSettings), settings.Configuration, null, null, repository);
            // The proforma text is kept in a variable so its SaveDocumentText can be called below.
            // That call is what stores the renamed title.
            var proformaText = new ProformaText(settings.Configuration, settings.DocumentSettings);
            var proforma = new ProformaSettingsViewModel(new ProformaSettings(), proformaText, settings.Configuration, null, null, repository);

            invoice.NumerationSettings.Year = true;
            invoice.NumerationSettings.Prefix = "F/";
            quotation.NumerationSettings.Prefix = "OF-";
            quotation.CustomizeDocument.ShowCodeColumn = true;
            proforma.CustomizeDocument.DisplayBankDetails = true;
            // Items[0] of the proforma text is the title, read back below as ProformaTitleName.
            proforma.Items[0].CustomName = "Pro forma";
            // What each page's Save does besides saving its two messages.
            invoice.CustomizeDocument.Save();
            invoice.NumerationSettings.Save();
            quotation.CustomizeDocument.Save();
            quotation.NumerationSettings.Save();
            proforma.CustomizeDocument.Save();
            proformaText.SaveDocumentText();
            proforma.NumerationSettings.Save();
            // The shared DocumentSettings and Configuration are written last, after every page
            // part has put its values into them.
            settings.DocumentSettings.Save();
            settings.Configuration.Save();

            // The second factory proves the texts reached disk. The numbering files are
            // deserialized directly from their own paths.
            var read = new SettingsFactory();
            var readInvoice = Serialization.Deserialize<InvoiceSettings>(Paths.Instance.InvoiceSettingsPath);
            // Setting Year on the page is stored as the Numeration.Year value of NumerationType,
            // together with the prefix.
            Assert.Equal(((int)Numeration.Year, "F/"), (readInvoice.NumerationType, readInvoice.Prefix));
            var readQuotation = Serialization.Deserialize<QuotationSettings>(Paths.Instance.QuotationSettingsPath);
            Assert.Equal(("OF-", true), (readQuotation.Prefix, readQuotation.ShowCodeColumn));
            // The page's DisplayBankDetails is stored in the proforma file as
            // ShowBankAccountOnInvoice.
            Assert.True(Serialization.Deserialize<ProformaSettings>(Paths.Instance.ProformaSettingsPath).ShowBankAccountOnInvoice);
            Assert.Equal("Pro forma", read.DocumentSettings.ProformaTitleName);
        }

        [Fact]
        public void GeneralTextAndStatementPagesSaveWhatANewFactoryReadsBack()
        {
            TestAppData.NewCompany();
            var settings = new SettingsFactory();
            // PaymentTerm is a string here, and the same string "30" is expected back from the
            // configuration.
            var general = new SettingsViewModel(settings.Configuration) { PaymentTerm = "30", PrintDocumentAfterWrite = true, ShowPostalCodeBeforeCity = true };
            var texts = new TextOnDocumentsViewModel(new DocumentText(settings.Configuration, settings.DocumentSettings));
            texts.Items[0].CustomName = "Invoice to";
            // Items are matched by DefaultName; the custom name for "Amount" is stored as
            // AmountColumn.
            texts.Items.Single(i => i.DefaultName == "Amount").CustomName = "Net";
            // ShowBank on the statement page is stored as ShowBankOnStatement, and the last
            // statement item becomes StatementBalanceTotal.
            var statement = new StatementSettingsViewModel(settings.DocumentSettings, new StatementText(settings.Configuration, settings.DocumentSettings)) { ShowBank = true };
            statement.Items.Last().CustomName = "Owing";
            // Choosing "A5" is stored as a numeric PageMediaSizeName plus a page height, not as
            // the format's name. The left margin of 33 is kept only because automatic margins are
            // turned off.
            var layout = new PageLayoutViewModel(settings.DocumentSettings) { SelectedFormat = "A5", MarginLeft = 33, PageAutoMargins = false };

            // All four pages are saved through ISettingsSave, the interface the dialog uses, so
            // each page's own Save implementation is what runs.
            foreach (ISettingsSave page in new ISettingsSave[] { general, texts, statement, layout })
                page.Save();
            settings.DocumentSettings.Save();
            settings.Configuration.Save();

            var read = new SettingsFactory();
            Assert.Equal(("30", true, true), (read.Configuration.PaymentTerm, read.Configuration.PrintDocumentAfterWrite, read.Configuration.ShowPostalCodeBeforeCity));
            Assert.Equal(("Invoice to", "Net"), (read.DocumentSettings.BillingAddressName, read.DocumentSettings.AmountColumn));
            Assert.Equal(("Owing", true), (read.DocumentSettings.StatementBalanceTotal, read.DocumentSettings.ShowBankOnStatement));
            // The expected 11 and 793.7 are what the A5 choice writes; the margin comes back as
            // the double 33.0.
            Assert.Equal((11, 793.7, 33.0, false), (read.DocumentSettings.PageMediaSizeName, read.DocumentSettings.PageHeight, read.DocumentSettings.PageMarginLeft, read.DocumentSettings.PageAutoMargins));
        }

        [Fact]
        public void MissingOrCorruptSettingsFilesGiveDefaults()
        {
            TestAppData.NewCompany();
            var fresh = new SettingsFactory();
            // With no files in the company folder, the factory supplies defaults: a seven-day
            // term, GBP, a long date format and F1 for a new invoice.
            Assert.Equal(("7", "GBP"), (fresh.Configuration.PaymentTerm, fresh.Configuration.CurrencyISOCode));
            Assert.Equal("dd MMMM yyyy", fresh.DocumentSettings.DateFormat);
            Assert.Equal("F1", fresh.KeysSettings.CreateNewInvoiceKey);

            // NewCompany may have left no folder, and WriteAllText throws when the directory is
            // missing. CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Paths.Instance.CompanyPath);
            // The keys file has no Paths property, so its name is combined by hand. Each of the
            // three files gets text that isn't valid XML.
            foreach (var path in new[] { Paths.Instance.ConfigurationSettingsPath, Paths.Instance.DocumentSettingsPath, Path.Combine(Paths.Instance.CompanyPath, "keys.cfg") })
                File.WriteAllText(path, "<not settings");
            // Reading unparseable files must not throw; each settings object falls back to the
            // same defaults as a missing file.
            var read = new SettingsFactory();
            Assert.Equal("7", read.Configuration.PaymentTerm);
            Assert.Equal("dd MMMM yyyy", read.DocumentSettings.DateFormat);
            Assert.Equal("F1", read.KeysSettings.CreateNewInvoiceKey);
            // After the failed read, the corrupt configuration file is expected to have been
            // deleted.
            Assert.False(File.Exists(Paths.Instance.ConfigurationSettingsPath));
        }

        [Theory]
        [InlineData("GBP", "£")]
        [InlineData("AUD", "$")]
        public void CurrencyChosenSetsTheCultureAndCodeTheDocumentsRead(string isoCode, string symbol)
        {
            TestAppData.NewCompany();
            var settings = new SettingsFactory();
            var page = new CurrencySettingsViewModel(settings);
            // The bound view reads these before Save.
            _ = (page.SelectedDecimalPlaces, page.ShowCurrencySymbolNextToValues, page.UseCustomCurrencySettings);
            // Single throws if the list holds no currency or more than one with this ISO code.
            page.SelectedCurrency = page.Currencies.Single(c => c.ISOCode == isoCode);
            page.Save();
            settings.Configuration.Save();

            var read = new SettingsFactory();
            Assert.Equal(isoCode, read.Configuration.CurrencyISOCode);
            // The stored culture is the one named by the chosen currency's Code, so documents
            // format amounts with it.
            Assert.Equal(page.SelectedCurrency.Code, read.CultureInfo.Name);
            // Formatting 1234.5 with the saved format and culture should begin with the symbol:
            // "£" for GBP and "$" for AUD.
            Assert.StartsWith(symbol, 1234.5m.ToString(read.Configuration.NumberFormat, read.CultureInfo));
        }

        [Fact]
        public void HotkeySetOnTheKeyboardPageIsSavedAndReadBack()
        {
            TestAppData.NewCompany();
            var settings = new SettingsFactory();
            // What KeyboardSettingsViewModel.Save writes through InputKeysViewModel.
            _ = new InputKeysViewModel(settings.KeysSettings) { CreateNewInvoiceKey = "N", CreateNewInvoiceModifier = "Control, Shift" };
            // The keys view model only changes KeysSettings in memory; this Save writes the file
            // the new factory reads.
            settings.KeysSettings.Save();

            var read = new SettingsFactory().KeysSettings;
            Assert.Equal(("N", "Control, Shift"), (read.CreateNewInvoiceKey, read.CreateNewInvoiceModifier));
        }

        [Fact]
        public void TaxRatesAddedEditedAndRemovedReachTheRepositoryAndThePageSavesDefaults()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var settings = new SettingsFactory();
            // What AddCommand does after its dialog.
            var reduced = new TaxRateModel { Name = "Reduced", Rate = 5m, IsActive = true };
            repository.TaxRateRepository.Add(reduced);
            repository.TaxRateRepository.SaveChanges();

            var page = new TaxRateSettingsViewModel(null, settings, repository, null, null);
            var row = page.TaxRates.Single(t => t.Name == "Reduced");
            // What EditCommand does after its dialog.
            row.Name = "Lower";
            // The chained assignment sets 4 on both the row and its underlying model, and the
            // model is what Update stores.
            row.TaxRate.Rate = row.Rate = 4m;
            repository.TaxRateRepository.Update(row.TaxRate);
            repository.TaxRateRepository.SaveChanges();
            // InclusiveTax left unread: Save keeps the stored value.
            _ = (page.TaxRate2, page.TaxRate3);
            // TaxRate1 set on the page is written by Save as Configuration.TaxRate1ID, checked
            // against the rate's id below.
            page.TaxRate1 = row;
            // IsActive is changed after the edit was saved, so only page.Save can carry it to the
            // repository; the assert expects false.
            row.IsActive = false;
            page.Save();
            settings.Configuration.Save();

            // Fresh repositories confirm the rename, the new rate and the deactivation were
            // persisted, not just held in memory.
            var readRate = NewRepositories().TaxRateRepository.Collection.Single(t => t.Id == reduced.Id);
            Assert.Equal(("Lower", 4m, false), (readRate.Name, readRate.Rate, readRate.IsActive));
            Assert.Equal(reduced.Id, new SettingsFactory().Configuration.TaxRate1ID);

            // Delete is followed by SaveChanges, as for Add and Update, before a new instance can
            // see the change.
            repository.TaxRateRepository.Delete(readRate);
            repository.TaxRateRepository.SaveChanges();
            Assert.DoesNotContain(NewRepositories().TaxRateRepository.Collection, t => t.Id == reduced.Id);
        }

        [Fact]
        public void PaymentMethodMadeDefaultClearsTheOthersAndOneOnNoInvoiceIsRemoved()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            // What AddCommand does after its dialog.
            foreach (var name in new[] { "Cash", "Card" })
                repository.PaymentMethodRepository.Add(new PaymentMethodModel { Name = name, IsDefault = name == "Cash" });
            repository.PaymentMethodRepository.SaveChanges();

            // No Save is called on this page. Setting IsDefault must reach the repository at once
            // and clear Cash.
            var page = new PaymentMethodSettingsViewModel(null, null, null, repository);
            page.PaymentMethods.Single(p => p.Name == "Card").IsDefault = true;
            Assert.Equal(new[] { "Card" }, NewRepositories().PaymentMethodRepository.Collection.Where(p => p.IsDefault).Select(p => p.Name));

            page.SelectedItem = page.PaymentMethods.Single(p => p.Name == "Cash");
            // Cash is on no invoice, so Remove deletes it, leaving only Card in storage.
            page.RemoveCommand.Execute(null);
            Assert.Equal(new[] { "Card" }, NewRepositories().PaymentMethodRepository.Collection.Select(p => p.Name));
        }

        [Fact]
        public void SalespeopleEditedMadeDefaultAndRemovedReachTheRepository()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var settings = new SettingsFactory();
            // What AddCommand does after its dialog.
            foreach (var name in new[] { "Ann", "Bob" })
                repository.SalesmanRepository.Add(new SalesmanModel { Name = name, IsActive = true });
            repository.SalesmanRepository.SaveChanges();

            var page = new SalesmenSettingsViewModel(null, repository, null, null, settings);
            var ann = page.Salesmen.Single(s => s.Name == "Ann");
            ann.Name = "Anna";
            ann.IsActive = false;
            // DefaultSalesman accepts an inactive salesman; Save stores its id in Configuration,
            // which the next line writes.
            page.DefaultSalesman = ann;
            page.Save();
            settings.Configuration.Save();
            page.SelectedSalesman = page.Salesmen.Single(s => s.Name == "Bob");
            // Bob is removed by command; the stored Single below shows only the renamed, inactive
            // Anna remains.
            page.RemoveCommand.Execute(null);

            var read = NewRepositories().SalesmanRepository.Collection.Single();
            Assert.Equal(("Anna", false), (read.Name, read.IsActive));
            Assert.Equal(read.Id, new SettingsFactory().Configuration.DefaultSalesmanID);
        }

        [Fact]
        public void BankAccountMadeDefaultClearsTheOthersAndAccountsAreAddedAndRemoved()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            // BankAccounts starts as an empty list, which AddBankAccount then fills for this
            // business.
            var business = new BusinessModel { Name = "Shop", BankAccounts = new List<BankAccountModel>() };
            repository.BusinessRepository.Add(business);
            // What NewAccountCommand does after its dialog.
            foreach (var name in new[] { "Main", "Savings" })
                repository.BusinessRepository.AddBankAccount(new BankAccountModel { BusinessId = business.Id, AccountName = name, IsDefault = name == "Main" }, true);

            // The session's company is read from fresh repositories, so the page sees both stored
            // accounts with Main as default.
            var session = new FakeSession { CurrentCompany = NewRepositories().BusinessRepository.Collection.Single(b => b.Id == business.Id) };
            var page = new BankAccountSettingsViewModel(session, new DocumentText(new SettingsFactory().Configuration, new DocumentSettings()), null, null, null, repository);
            // Here the default flag is applied on Save, and setting it on Savings clears Main.
            page.BankAccounts.Single(b => b.Name == "Savings").IsDefault = true;
            page.Save();
            var accounts = NewRepositories().BusinessRepository.Collection.Single(b => b.Id == business.Id).BankAccounts;
            Assert.Equal(new[] { "Savings" }, accounts.Where(b => b.IsDefault).Select(b => b.AccountName));

            // What DeleteAccountCommand does once confirmed.
            repository.BusinessRepository.RemoveBankAccount(accounts.Single(b => b.AccountName == "Main"), true);
            // RemoveBankAccount with true persists the removal; a new instance sees only Savings.
            Assert.Equal(new[] { "Savings" }, NewRepositories().BusinessRepository.Collection.Single(b => b.Id == business.Id).BankAccounts.Select(b => b.AccountName));
        }

        [Fact]
        public void CustomFeeKeepsItsTypeAndPlacementThroughAddEditAndRemove()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var fees = new DiscountEditViewModel();
            // What the discount page's AddCommand stores: a fee product and the fee.
            var product = new ProductModel { Name = "Delivery", TypeId = 3, TaxRateId = 1, TaxRate2Id = 1, TaxRate3Id = 1, StockControl = false };
            repository.ProductRepository.Add(product);
            repository.ProductRepository.SaveChanges();
            // Indexes into the edit view model's lists choose the type and placement; the next
            // assert expects them to map to a percentage of the subtotal and Exclude.
            var fee = new CustomFeeModel { ProductId = product.Id, Name = "Delivery", TypeId = (int)fees.CalculationMethods[1].CalculationMethod, PlacementId = (int)fees.Placements[2].Type, Value = 5m, ApplyInSales = true, IsActive = true };
            repository.CustomFeeRepository.Add(fee);
            repository.CustomFeeRepository.SaveChanges();
            var read = NewRepositories().CustomFeeRepository.Collection.Single(f => f.Id == fee.Id);
            Assert.Equal((DrabeNia.Data.FeeType.PercentageOfTheSubtotal, DrabeNia.Data.FeePlacementType.Exclude), ((DrabeNia.Data.FeeType)read.TypeId, (DrabeNia.Data.FeePlacementType)read.PlacementId));

            // What the page's Save writes for an edited fee.
            repository.CustomFeeRepository.Update(new CustomFeeModel { Id = fee.Id, ProductId = product.Id, Name = "Post", TypeId = (int)DrabeNia.Data.FeeType.FixedAmunt, PlacementId = (int)DrabeNia.Data.FeePlacementType.OnTop, Value = 7m, IsActive = true });
            repository.CustomFeeRepository.SaveChanges();
            read = NewRepositories().CustomFeeRepository.Collection.Single(f => f.Id == fee.Id);
            // A fixed amount placed on top is stored as 1 for both the type and the placement.
            Assert.Equal(("Post", 1, 1, 7m), (read.Name, read.TypeId, read.PlacementId, read.Value));

            repository.ProductRepository.Delete(product);
            repository.ProductRepository.SaveChanges();
            // A model carrying only the fee's Id is enough for Delete to remove the stored fee.
            repository.CustomFeeRepository.Delete(new CustomFeeModel { Id = fee.Id });
            repository.CustomFeeRepository.SaveChanges();
            Assert.DoesNotContain(NewRepositories().CustomFeeRepository.Collection, f => f.Id == fee.Id);
        }

    }
}
