/*
 * Tests the data the print templates bind to, built on ReportsTests.Company after Company() adds a
 * billing and a delivery address to its invoice 1. Invoice and Statement build the invoice and
 * statement template view models from a FakeLocator, which hands out by type the text and settings
 * objects they ask for, and a FakeSession whose company is Shop(), the source of the bank details.
 * Totals on the invoice are given by hand in the document model, so the tests check how the view
 * model lays them out rather than how they are computed. The e-mail test builds the draft from
 * PrintDocument's receiver, subject and file name, saves it as an .eml file and reads it back as
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Converters;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Print.Model;
using DrabeNia.Print.ViewModel;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// The templates, the preview and the printer need WPF; the tests take the template view
    /// models the templates bind to, the statement, and the e-mail draft's parts, on the reports'
    /// test company (ReportsTests.Company).
    /// </summary>
    public class PrintTests
    {
        /// <summary>
        /// Builds the invoice template for stored invoice "1" with Total 120, Payments 100 and
        /// Balance 20 set by hand; the lines, taxes and addresses come from the repository through
        /// the document's Id.
        /// </summary>
        private static PrintSaleTemplateViewModel Invoice(ReportsTests.Company company, InvoiceSettings invoiceSettings)
        {
            var r = company.Repository;
            var sale = r.SaleRepository.Collection.First(s => s.Number == "1" && s.Type == DocumentType.Invoice);
            var document = new PrintSaleDocumentModel { Id = sale.Id, TypeId = sale.TypeId, DocumentType = sale.Type, CustomerId = sale.CustomerId, Customer = company.Anna,
                Number = sale.Number, Total = 120m, TotalDue = 120m, Payments = 100m, Balance = 20m, IssueDate = sale.SaleDate, DueDate = sale.DueDate, PurchaseOrder = "PO-9" };
            var settings = company.Settings;
            // The view model pulls IInvoiceText and InvoiceSettings from the locator by type; any
            // other type it asks for comes back null.
            var locator = new FakeLocator((typeof(IInvoiceText), new InvoiceText(settings.Configuration, settings.DocumentSettings)), (typeof(InvoiceSettings), invoiceSettings));
            return new PrintSaleTemplateViewModel(document, settings, r, TestAppData.Paths, locator, new FakeSession { CurrentCompany = Shop() });
        }

        /// <summary>
        /// Called at the start of every test here, before ReportsTests.Company is built.
        /// </summary>
        private static ReportsTests.Company Company()
        {
            TestAppData.NewCompany();
            var company = new ReportsTests.Company();
            var invoice = company.Repository.SaleRepository.Collection.First(s => s.Number == "1" && s.Type == DocumentType.Invoice);
            // Addresses are tied to the invoice by DocumentId, and TypeId decides which of
            // BillingAddress and ShippingAddress takes each one; "1 High St" is also the first
            // line the statement's address is checked for.
            company.Repository.AddressRepository.Add(new AddressModel { DocumentId = invoice.Id, TypeId = (int)AddressType.Billing, Name = "Anna", Data = "1 High St" });
            company.Repository.AddressRepository.Add(new AddressModel { DocumentId = invoice.Id, TypeId = (int)AddressType.Delivery, Name = "Anna's shop", Data = "2 Low St" });
            company.Repository.AddressRepository.SaveChanges();
            return company;
        }

        /// <summary>
        /// The second account is the default one, so a view model that took the first account would
        /// show "Old" instead of "Shop Ltd".
        /// </summary>
        private static BusinessModel Shop() => new BusinessModel { Name = "Shop", BankAccounts = new List<BankAccountModel>
            {
                new BankAccountModel { AccountName = "Old", AccountNumber = "1" },
                new BankAccountModel { AccountName = "Shop Ltd", BankName = "City Bank", SortCode = "12-34-56", AccountNumber = "87654321", IBAN = "GB00CITY", IsDefault = true },
            } };

        [Fact]
        public void InvoicePrintModelCarriesLinesTaxesTotalsAddressesBankAndAmountInWords()
        {
            var company = Company();
            // Set before the view model is built, as every other option in these tests is.
            company.Settings.Configuration.ShowAmountInWordsOnDocuments = true;
            var invoice = Invoice(company, new InvoiceSettings { ShowTaxTotal = true, ShowShipingAddress = true, ShowBankAccountOnInvoice = true });

            var line = Assert.Single(invoice.ItemsSource);
            Assert.Equal(("Widget", 2m, 50m, 100m, 120m), (line.Name, line.Quantity, line.UnitPrice, line.SubTotal, line.Total));
            // The tax row (index 1) carries 0 in Amount while its formatted text shows 20, and
            // only the last row, the balance of 20, is flagged as a total.
            Assert.Equal(new[] { 100m, 0m, 120m, 100m, 20m, 20m }, invoice.SummaryItems.Select(s => s.Amount));
            var tax = invoice.SummaryItems[1];
            Assert.Equal("VAT 20%", tax.Name);
            // Formatting goes through the company's CultureInfo, so the expected text is built the
            // same way instead of being a fixed string.
            Assert.Equal(20m.ToString("C2", company.Settings.CultureInfo), tax.AmountFormat);
            Assert.Equal(new[] { false, false, false, false, false, true }, invoice.SummaryItems.Select(s => s.IsTotal));
            Assert.Equal(("Anna", "1 High St", "2 Low St"), (invoice.BillingAddress.Name, invoice.BillingAddress.Data, invoice.ShippingAddress.Data));
            Assert.Equal(("PO-9", true), (invoice.PurchaseOrder, invoice.BankVisibility));
            // The default account, not the first one.
            Assert.Equal(("Shop Ltd", "City Bank", "12-34-56", "87654321", "GB00CITY"), (invoice.NameString, invoice.BankNameString, invoice.SortCode, invoice.BankAccoutString, invoice.IBAN));
            // The document language's words in the company's currency (GBP by default).
            Assert.EndsWith("One hundred and twenty pounds Zero pence", invoice.AmountInWords);
        }

        [Fact]
        public void AmountInWordsTakesTheDocumentLanguageAndCurrency()
        {
            var company = Company();
            var configuration = company.Settings.Configuration;
            configuration.ShowAmountInWordsOnDocuments = true;
            // With this on, the zero fraction is left out: "Ciento veinte pesos" has no cents
            // part, while the first test, without it, ends in "Zero pence".
            configuration.ZeroNotDisplayed = true;

            // The language of "es-AR", not its region.
            configuration.TextOnDocumentsLanguage = "es-AR";
            // Both settings are read when each Invoice call builds a new view model, so one
            // company can be checked in two languages.
            configuration.CurrencyISOCode = "ARS";
            Assert.EndsWith("Ciento veinte pesos", Invoice(company, new InvoiceSettings()).AmountInWords);

            // An unsupported currency falls back to dollars, an unsupported language to English.
            configuration.TextOnDocumentsLanguage = "de-DE";
            configuration.CurrencyISOCode = "CHF";
            Assert.EndsWith("One hundred and twenty dollars", Invoice(company, new InvoiceSettings()).AmountInWords);
        }

        /// <summary>
        /// The options view model is built with null services, given Anna as the contractor, and
        /// changed by the test's callback before the template reads it.
        /// </summary>
        private static List<StatementItem> Statement(ReportsTests.Company company, Action<StatementOptionsViewModel> options)
        {
            var settings = company.Settings;
            var filter = new StatementOptionsViewModel(settings, null, null) { Contractor = company.Anna };
            options(filter);
            var statement = new StatementTemplateViewModel(settings, company.Repository, TestAppData.Paths, new StatementText(settings.Configuration, settings.DocumentSettings),
                new FakeLocator((typeof(ITextOnDocument), new DocumentText(settings.Configuration, settings.DocumentSettings))), new FakeSession { CurrentCompany = Shop() }, filter);
            // Split on a string separator; only the first line, the billing address data, is
            // checked.
            Assert.Equal("1 High St", statement.StatementAddress.Split(Environment.NewLine)[0]);
            return statement.ItemsSource;
        }

        [Fact]
        public void StatementListsInvoicesCreditInvoicesAndPaymentsWithARunningBalance()
        {
            var company = Company();

            // All transactions from 15 January: the payment of the earlier invoice 1, invoice 3
            // and the credit invoice; not the quotation. The opening balance is invoice 1's 120.
            var items = Statement(company, o => { o.ShowAllTransactions = true; o.DateFrom = company.Day(1, 15); o.DateTo = company.Day(2, 28); });
            // Running balance from the opening 120: the payment of 120 takes it to 0, invoice 3
            // adds 60 to reach 60, and the credit invoice's -60 brings it back to 0.
            Assert.Equal(new[] { StatementItemType.Payment, StatementItemType.Document, StatementItemType.Document }, items.Select(i => i.Type));
            Assert.Equal(new decimal?[] { 120m, null, null }, items.Select(i => i.Payments));
            Assert.Equal(new decimal?[] { null, 60m, -60m }, items.Select(i => i.Amount));
            Assert.Equal(new decimal?[] { 0m, 60m, 0m }, items.Select(i => i.Balance));

            // One line per document in the range, with its payments; unpaid ones only when asked.
            items = Statement(company, o => { o.ShowAllTransactions = false; o.ShowDateRange = true; o.ShowOnlyUnpaid = false; o.DateFrom = company.Day(1, 1); o.DateTo = company.Day(12, 31); });
            Assert.Equal(new decimal?[] { 120m, 60m, -60m }, items.Select(i => i.Amount));
            Assert.Equal(new decimal?[] { 120m, 0m, 0m }, items.Select(i => i.Payments));
            // Invoice 1 is fully paid, so only the unpaid invoice 3 and the credit invoice are
            // left.
            items = Statement(company, o => { o.ShowAllTransactions = false; o.ShowDateRange = true; o.ShowOnlyUnpaid = true; o.DateFrom = company.Day(1, 1); o.DateTo = company.Day(12, 31); });
            Assert.Equal(new decimal?[] { 60m, -60m }, items.Select(i => i.Amount));

            // The two range options are one radio pair: unchecking one checks the other.
            var pair = new StatementOptionsViewModel(company.Settings, null, null);
            pair.ShowAll = true;
            pair.ShowAll = false;
            Assert.Equal((false, true), (pair.ShowAll, pair.ShowDateRange));
        }

        [Fact]
        public void EmailDraftForAnInvoiceHasSenderReceiverSubjectSignatureAndPdf()
        {
            var company = Company();
            company.Settings.Configuration.EmailSender = "shop@example.com";
            company.Settings.Configuration.EmailSubject = "Your invoice";
            var document = new PrintSaleDocumentModel { Customer = company.Anna, Number = "1", PurchaseOrder = "PO-9" };
            // Only the customer, number and purchase order are set; they are enough for the
            // receiver address, subject and file name checked below.
            var print = new PrintDocument(document, company.Settings, null);
            var sender = new EmailSender();
            Assert.True(sender.IsEmailValid(company.Settings.Configuration.EmailSender));
            Assert.True(sender.IsEmailValid(print.EmailReceivier));
            // "anna@example" fails as well: an address with no dot in its domain counts as
            // invalid.
            Assert.False(sender.IsEmailValid("anna@"));
            Assert.False(sender.IsEmailValid("anna@example"));

            // As EmailSender.SendEmail builds it, with the signature as TextRange saves it.
            var folder = Directory.CreateDirectory(Path.Combine(TestAppData.Paths.CompanyPath, "Temp")).FullName;
            var pdf = Path.Combine(folder, "temp.pdf");
            File.WriteAllBytes(pdf, new byte[] { 0x25, 0x50, 0x44, 0x46 });
            var signature = "<Section xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph><Run FontWeight=\"Bold\" Foreground=\"#FF112233\">Shop &amp; Co</Run><LineBreak /><Run>Tel 1</Run></Paragraph></Section>";
            var message = new MailMessage(new MailAddress(company.Settings.Configuration.EmailSender), new MailAddress(print.EmailReceivier))
            {
                Subject = print.EmailSubject,
                IsBodyHtml = true,
                Body = HtmlFromXamlConverter.ConvertXamlToHtml($"<FlowDocument>{signature}</FlowDocument>", false),
            };
            // The name is the document number, then the customer and the purchase order in
            // brackets, as the check for "1 (Anna) (PO-9).pdf" shows.
            message.Attachments.Add(new Attachment(pdf) { Name = $"{print.FileName}.pdf" });
            var eml = Path.Combine(folder, "message.eml");
            // The text read back below carries "X-Unsent: 1", the header that marks the saved
            // message as a draft.
            message.Save(eml, true);
            // Disposing releases the attachment's hold on temp.pdf before it is deleted; Body
            // stays readable afterwards.
            message.Dispose();

            var text = File.ReadAllText(eml);
            Assert.Contains("From: shop@example.com", text);
            Assert.Contains("To: anna@example.com", text);
            Assert.Contains("Subject: Your invoice", text);
            Assert.Contains("X-Unsent: 1", text);
            Assert.Contains("1 (Anna) (PO-9).pdf", text);
            Assert.Single(Directory.GetFiles(folder, "*.eml"));
            File.Delete(pdf);
            // The converter turns each Run into a span, FontWeight into font-weight, and the ARGB
            // colour #FF112233 into #112233 with the alpha dropped.
            Assert.Equal("<div><div><p><span style=\"font-weight:Bold;color:#112233\">Shop &amp; Co</span><br /><span>Tel 1</span></p></div></div>",
                message.Body);
        }
    }
}
