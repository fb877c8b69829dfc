/*
 * Builds a small company in the XML repositories and checks the report classes against it without
 * drawing anything. Company writes a tax rate, customers, a salesman, products, sales with their
 * lines and payments, purchases and an expense, saving each repository before later rows use its
 * Ids. Report<T> makes a report object without running its constructor and sets its private fields
 * by reflection, so the tests can read the query properties that rows and totals come from.
 * Rows<T> also runs the private query and returns the rows. Each test calls TestAppData.NewCompany
 * before it creates Company.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.Modules.Reports.ViewModel;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Reports;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// A report's constructor hooks its FlowDocument drawing, which needs WPF; the tests take the
    /// report without it and run the queries its rows and totals are built from.
    /// </summary>
    public class ReportsTests
    {
        /// <summary>
        /// A plain settable filter the tests hand to a report in place of the view's filter; every
        /// property starts at its default, so only what a test sets narrows the report.
        /// </summary>
        public class Filter : IReportsFilter
        {
            public DateTime? DateFrom { get; set; }
            public DateTime? DateTo { get; set; }
            public CustomerModel Contractor { get; set; }
            public bool DisplayProducts { get; set; }
            public bool DisplayServices { get; set; }
            public bool ShowStockLowLevel { get; set; }
            public bool DoNotShowZeroQuantity { get; set; }
            public SalesmanModel Salesperson { get; set; }
            public CategoryModel Category { get; set; }
            public ProductModel Product { get; set; }
            public GroupByReport GroupBy { get; set; }
            public bool DetailReport { get; set; }
            public bool ShowCashAccountingMethod { get; set; }
            public bool ShowProducts { get; set; }
            public bool ShowServices { get; set; }
            public bool ShowInactiveProducts { get; set; }
            public Threshold SelectedThreshold { get; set; }
        }

        /// <summary>
        /// Last year, every document paid by cash: January invoices 1 (Anna, Sam, 2 widgets, paid
        /// in January) and 2 (Bert, a service, due in January, 100 paid in February); February
        /// invoice 3 (Anna, unpaid), a credit invoice for Anna's widget and a quotation; purchases
        /// of widgets in January (paid) and February (unpaid).
        /// </summary>
        public class Company
        {
            /// <summary>
            /// Opened by the field initializer, before the constructor body runs; each test calls
            /// TestAppData.NewCompany before creating Company.
            /// </summary>
            public XmlRepositories Repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            public SettingsFactory Settings;
            public CustomerModel Anna, Bert, Supplier;
            public SalesmanModel Sam;
            public ProductModel Widget, Repair;
            public PaymentMethodModel Cash;
            /// <summary>
            /// Last year, so every fixed date that Day builds lies before today, whatever today is;
            /// only invoice 3's due date is taken from today.
            /// </summary>
            public int Year = DateTime.Today.Year - 1;

            public Company()
            {
                Settings = new SettingsFactory();
                var r = Repository;
                r.TaxRateRepository.Add(new TaxRateModel { Name = "VAT", Rate = 20m, IsActive = true });
                r.TaxRateRepository.SaveChanges();
                // The rate's Id is read back after SaveChanges and given to both products, so all
                // their lines fall under this rate.
                int vat = r.TaxRateRepository.Collection.Single(t => t.Name == "VAT").Id;
                foreach (var c in new[] { Anna = new CustomerModel { Name = "Anna", IsCustomer = true, Email = "anna@example.com", Address = "1 High St" },
                                          Bert = new CustomerModel { Name = "Bert", IsCustomer = true },
                                          Supplier = new CustomerModel { Name = "Parts Ltd", IsSupplier = true } })
                {
                    r.CustomerRepository.Add(c);
                }
                // Customers are saved before the supplier row and the sales use their Ids; the
                // salesman, products and payment method below follow the same order.
                r.CustomerRepository.SaveChanges();
                r.SalesmanRepository.Add(Sam = new SalesmanModel { Name = "Sam", IsActive = true });
                r.SalesmanRepository.SaveChanges();
                r.ProductRepository.Add(Widget = new ProductModel { Name = "Widget", Code = "W1", TypeId = 1, TaxRateId = vat, TaxRate2Id = 1, TaxRate3Id = 1, Price1 = 50m, Stock = 6m, StockControl = true, Inactive = false });
                r.ProductRepository.Add(Repair = new ProductModel { Name = "Repair", Code = "R1", TypeId = 2, TaxRateId = vat, TaxRate2Id = 1, TaxRate3Id = 1, Price1 = 200m, Inactive = false });
                r.ProductRepository.SaveChanges();
                r.SupplierRepository.Add(new SupplierModel { CustomerId = Supplier.Id, ProductId = Widget.Id, Cost = 25m });
                r.SupplierRepository.SaveChanges();
                r.PaymentMethodRepository.Add(Cash = new PaymentMethodModel { Name = "Cash" });
                r.PaymentMethodRepository.SaveChanges();

                // Traced through Sale: invoice 1 is 2 × 50 = 100 plus 20 tax = 120, invoice 2 is
                // 200 + 40 = 240, and invoice 3 is 50 + 10 = 60. The credit invoice's negative
                // price gives -50 and -60. The quotation's 9 × 50 = 450 must stay out of every
                // total.
                var i1 = Sale(DocumentType.Invoice, "1", Anna, Day(1, 10), Day(1, 20), Sam, (Widget, 2m, 50m, 30m));
                var i2 = Sale(DocumentType.Invoice, "2", Bert, Day(1, 20), Day(1, 25), null, (Repair, 1m, 200m, 0m));
                // Its due date is counted back from today rather than built by Day, so it lies 40
                // days in the past.
                Sale(DocumentType.Invoice, "3", Anna, Day(2, 3), DateTime.Today.AddDays(-40), Sam, (Widget, 1m, 50m, 30m));
                Sale(DocumentType.CreditInvoice, "1", Anna, Day(2, 10), Day(2, 10), Sam, (Widget, 1m, -50m, 30m));
                Sale(DocumentType.Quotation, "1", Anna, Day(2, 12), Day(2, 12), Sam, (Widget, 9m, 50m, 30m));
                // Invoice 1 is paid in full, 120, inside January; invoice 2 gets 100 of its 240 in
                // February, which is what separates the accrual and cash January totals.
                r.SalePaymentRepository.Add(new SalePaymentModel { SaleId = i1.Id, Amount = 120m, PaymentDate = Day(1, 15) });
                r.SalePaymentRepository.Add(new SalePaymentModel { SaleId = i2.Id, Amount = 100m, PaymentDate = Day(2, 5) });
                r.SalePaymentRepository.SaveChanges();

                // P-1 is 10 × 25 = 250 + 50 tax = 300, paid by the 300 below; P-2 is 4 × 25 = 100
                // + 20 = 120 and stays unpaid.
                var p1 = Purchase("P-1", Day(1, 5), true, 10m);
                Purchase("P-2", Day(2, 1), false, 4m);
                r.PurchasePaymentRepository.Add(new PurchasePaymentModel { PurchaseId = p1.Id, Amount = 300m, PaymentDate = Day(1, 6) });
                r.PurchasePaymentRepository.SaveChanges();
                // Its subtotal of 40 joins the purchases' 250 + 100 in the profit and loss cost of
                // 390.
                r.ExpenseRepository.Add(new ExpenseModel { Date = Day(2, 2), SubTotal = 40m, TaxAmount = 8m, Total = 48m });
                r.ExpenseRepository.SaveChanges();
            }

            public DateTime Day(int month, int day) => new DateTime(Year, month, day);

            /// <summary>
            /// Writes one sale with a single line and returns it with its Id set. Tax is a flat 20
            /// percent of quantity × price, matching the VAT rate, and the header's total and total
            /// due both equal subtotal plus tax.
            /// </summary>
            private SaleModel Sale(DocumentType type, string number, CustomerModel customer, DateTime date, DateTime due, SalesmanModel salesman, (ProductModel product, decimal quantity, decimal price, decimal cost) line)
            {
                decimal subtotal = line.quantity * line.price, tax = subtotal * 0.2m;
                // Only a document of type Invoice numbered "1" is marked paid; the credit invoice
                // and the quotation also carry number "1" but are not invoices.
                var sale = new SaleModel { TypeId = (int)type, Number = number, CustomerId = customer.Id, SaleDate = date, DueDate = due, SalesmanId = salesman?.Id,
                    PaymentMethodId = Cash.Id, Total = subtotal + tax, TotalDue = subtotal + tax, Paid = type == DocumentType.Invoice && number == "1" };
                Repository.SaleRepository.Add(sale);
                // The sale is saved before its line is added so the line's SaleId takes the stored
                // Id.
                Repository.SaleRepository.SaveChanges();
                Repository.SaleDetailRepository.Add(new SaleDetailModel { SaleId = sale.Id, ProductId = line.product.Id, ProductName = line.product.Name, Quantity = line.quantity,
                    UnitPrice = line.price, SubTotal = subtotal, TaxAmount = tax, Total = subtotal + tax, Cost = line.cost, TaxRateId = line.product.TaxRateId, TaxRate2Id = 1, TaxRate3Id = 1 });
                Repository.SaleDetailRepository.SaveChanges();
                return sale;
            }

            /// <summary>
            /// Writes a widget purchase from the supplier at a fixed 25 per unit plus 20 percent
            /// tax, due on its own date.
            /// </summary>
            private PurchaseModel Purchase(string number, DateTime date, bool paid, decimal quantity)
            {
                decimal subtotal = quantity * 25m, tax = subtotal * 0.2m;
                var purchase = new PurchaseModel { TypeId = (int)DocumentType.Purchase, Number = number, SupplierId = Supplier.Id, PurchaseDate = date, DueDate = date,
                    PaymentMethodId = Cash.Id, Total = subtotal + tax, TotalDue = subtotal + tax, Paid = paid };
                Repository.PurchaseRepository.Add(purchase);
                Repository.PurchaseRepository.SaveChanges();
                Repository.PurchaseDetailRepository.Add(new PurchaseDetailModel { PurchaseId = purchase.Id, ProductId = Widget.Id, ProductName = "Widget", Quantity = quantity,
                    UnitPrice = 25m, SubTotal = subtotal, TaxAmount = tax, Total = subtotal + tax, TaxRateId = Widget.TaxRateId, TaxRate2Id = 1, TaxRate3Id = 1 });
                Repository.PurchaseDetailRepository.SaveChanges();
                return purchase;
            }

            /// <summary>The report with this company's data and the filter, as LoadReport leaves it.</summary>
            public T Report<T>(Filter filter, params (string field, object value)[] fields) where T : ReportBase
            {
                // GetUninitializedObject skips the constructor and every field initializer, so
                // each field a query reads has to be set here. Fields passed by the caller are set
                // after these four, so they override any of them that has the same name.
                var report = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
                var values = new List<(string, object)> { ("_repository", Repository), ("settings", Settings), ("filter", filter),
                    ("documentText", new DocumentText(Settings.Configuration, Settings.DocumentSettings)) };
                foreach (var (field, value) in values.Concat(fields))
                {
                    Field(typeof(T), field).SetValue(report, value);
                }
                // Given an empty callback so a report that reports progress has something to call.
                report.Progress = _ => { };
                return report;
            }

            /// <summary>Runs the report's query and returns the rows it would draw.</summary>
            public List<ReportItem> Rows<T>(Filter filter, params (string field, object value)[] fields) where T : ReportBase
            {
                var report = Report<T>(filter, fields);
                // ReportQuerry is private; invoking it by reflection fills ReportItems, and the
                // list is then read straight from the field.
                typeof(T).GetMethod("ReportQuerry", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(report, null);
                return (List<ReportItem>)Field(typeof(T), "ReportItems").GetValue(report);
            }

            /// <summary>
            /// Looks the name up on the type and then on each base type in turn, because GetField
            /// on a derived type does not return a base class's private fields. A name found
            /// nowhere ends in a NullReferenceException once the walk passes object.
            /// </summary>
            private static FieldInfo Field(Type type, string name) =>
                type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public) ?? Field(type.BaseType, name);
        }

        /// <summary>
        /// Covers the whole of Company.Year, so every document and payment lies inside the range.
        /// </summary>
        private static Filter Year(Company company) => new Filter { DateFrom = company.Day(1, 1), DateTo = company.Day(12, 31) };

        [Fact]
        public void AccrualTotalsHoldEachDocumentWithAllItsPaymentsAndCashTotalsThePaymentsOfTheRange()
        {
            TestAppData.NewCompany();
            var company = new Company();

            // Daily and monthly rows sum these: invoices and the credit invoice, not the
            // quotation; each with its lines' totals and every payment it has.
            var filter = Year(company);
            // One entry per document, in the order the documents were written, so the credit
            // invoice comes last with a negative subtotal and total.
            var accrual = company.Report<DailyReport>(filter).BaseTotals.ToList();
            Assert.Equal(new[] { "1", "2", "3", "1" }, accrual.Select(t => t.Document.Number));
            Assert.Equal(new[] { 100m, 200m, 50m, -50m }, accrual.Select(t => t.SubTotal));
            Assert.Equal(new[] { 120m, 240m, 60m, -60m }, accrual.Select(t => t.Total));
            Assert.Equal(new[] { 120m, 100m, 0m, 0m }, accrual.Select(t => t.Payments));
            // Only January and February hold documents, so the monthly report has just those two
            // months.
            Assert.Equal(new[] { 1, 2 }, company.Report<MonthlyReport>(filter).Months.Select(m => m.Month));

            // January only: accrual counts invoice 2's February payment, cash only the payments
            // dated in January, with a row for the payment's own date.
            filter.DateTo = company.Day(1, 31);
            // January on accrual: totals are 120 + 240 = 360 and payments are 120 + 100 = 220. The
            // February 100 counts because it belongs to invoice 2.
            Assert.Equal((360m, 220m), (company.Report<DailyReport>(filter).BaseTotals.Sum(t => t.Total), company.Report<DailyReport>(filter).BaseTotals.Sum(t => t.Payments)));
            filter.ShowCashAccountingMethod = true;
            // Cash view: a row on 10 January for invoice 1 (total 120, count 1), a row on 15
            // January for its payment (payments 120, count 0) and a row on 20 January for invoice
            // 2. The February payment of 100 lies outside the range and has no row.
            var cash = company.Report<DailyReport>(filter).BaseTotals.ToList();
            Assert.Equal(new[] { company.Day(1, 10), company.Day(1, 15), company.Day(1, 20) }, cash.Select(t => t.IssueDate));
            Assert.Equal(new[] { 120m, 0m, 240m }, cash.Select(t => t.Total));
            Assert.Equal(new[] { 0m, 120m, 0m }, cash.Select(t => t.Payments));
            Assert.Equal(new[] { 1, 0, 1 }, cash.Select(t => t.Count));
        }

        [Fact]
        public void SaleLinesCarryProductCustomerSalesmanAndProfit()
        {
            TestAppData.NewCompany();
            var company = new Company();

            // The lines the sales, customers, salesman and profit reports group.
            var lines = company.Report<SalesReport>(Year(company)).BaseQuerry.ToList();
            // Lines come in document order and leave out the quotation; invoice 2 has no salesman,
            // so its SalesmanID is null. Profit traced: 100 − 2 × 30 = 40, 200 − 0 = 200, 50 − 30
            // = 20, and the credit line is the negative of a widget sale, −(50 − 30) = −20.
            Assert.Equal(new[] { "Widget", "Repair", "Widget", "Widget" }, lines.Select(l => l.ProductName));
            Assert.Equal(new[] { "Anna", "Bert", "Anna", "Anna" }, lines.Select(l => l.CustomerName));
            Assert.Equal(new int?[] { company.Sam.Id, null, company.Sam.Id, company.Sam.Id }, lines.Select(l => l.SalesmanID));
            // Subtotal less cost; the credit invoice gives its cost back.
            Assert.Equal(new decimal?[] { 40m, 200m, 20m, -20m }, lines.Select(l => l.Profit));

            // The filters: services only, one salesman, one customer.
            var filter = Year(company);
            // With ShowServices on and ShowProducts off, only the Repair line is left.
            filter.ShowServices = true;
            Assert.Equal("Repair", Assert.Single(company.Report<SalesReport>(filter).BaseQuerry).ProductName);
            filter = Year(company);
            filter.Salesperson = company.Sam;
            // The salesman's documents are invoices 1 and 3 and the credit invoice numbered "1";
            // invoice 2 has no salesman and the quotation is not counted.
            Assert.Equal(new[] { "1", "3", "1" }, company.Report<SalesBySalesmanReport>(filter).BaseDocuments.Select(d => d.Number));
            filter.Salesperson = null;
            filter.Contractor = company.Bert;
            // Only invoice 2 belongs to that customer, so there is one total of 240.
            Assert.Equal(240m, company.Report<SalesByCustomersReport>(filter).BaseTotals.Single().Total);
        }

        [Fact]
        public void PurchasesAndProfitAndLoss()
        {
            TestAppData.NewCompany();
            var company = new Company();
            var filter = Year(company);

            // One total per purchase, P-1 then P-2: subtotals 250 and 100, payments 300 and none.
            var purchases = company.Report<PurchaseReport>(filter).PurchaseTotals.ToList();
            Assert.Equal(new[] { 250m, 100m }, purchases.Select(p => p.SubTotal));
            Assert.Equal(new[] { 300m, 0m }, purchases.Select(p => p.Payments));
            // Quantities come from the purchase lines: 10 and 4 widgets.
            Assert.Equal(new[] { 10m, 4m }, company.Report<PurchaseReport>(filter).PurchaseQuerry.Select(p => p.ProductsQuantity));

            // Sales' subtotals against purchases' and expenses' subtotals, one row per year.
            var row = Assert.Single(company.Rows<ProfitLossReprot>(filter));
            // Traced: sales subtotal 100 + 200 + 50 − 50 = 300, costs 250 + 100 + 40 = 390, profit
            // 300 − 390 = −90; the row is named by the year.
            Assert.Equal((company.Year.ToString(), 300m, 390m, -90m), (row.RowName, row.SubTotal, row.Amount, row.Profit));
        }
    }
}
