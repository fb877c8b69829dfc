/*
 * Builds the data for a printed customer statement from sales documents and their payments,
 * narrowed by the statement filter's customer and optional date range. The constructor resolves
 * the texts, business details and top and bottom messages shown on the document, and takes the
 * customer from the filter. The date properties show either the filter's dates or the customer's
 * first and last sale date, formatted with the document date format and calendar culture.
 * ItemsSource picks one of two row layouts: one line per invoice with its summed payments and
 * remaining balance, or a date-ordered ledger of documents and payments with a running balance.
 * Both layouts return StatementItem rows, filling different fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Shared;

namespace DrabeNia.Print.ViewModel
{
    public class StatementTemplateViewModel : BasePrintTemplateViewModel
    {
        private IStatementFilter filter;

        public StatementTemplateViewModel(ISettings settings, IRepository repository, IPaths paths, IStatementText statementText, IViewModelLocator locator, ISession session, IStatementFilter filter)
            : base(settings, repository, paths, session)
        {
            this.filter = filter;

            StatementText = statementText;

            // Most queries below match sales on Customer.Id, while the payment and opening-balance
            // queries read filter.Contractor.Id; both come from the same filter object here.
            Customer = filter.Contractor;

            DocumentText = locator.Get<ITextOnDocument>();
            BusinessDetails = locator.Get<BusinessDetails>();
            TopMessage = locator.Get<StatementTopMessage>();
            BottomMessage = locator.Get<StatementBottomMessage>();

            DocumentTitle = statementText.StatementTitle.ToString();
        }

        public IStatementText StatementText { get; set; }

        private CustomerModel Customer;
        /// <summary>
        /// An empty string means the value is not worked out yet; DateFrom fills it on first read
        /// and keeps it after that.
        /// </summary>
        public string dateFrom = string.Empty;

        private string dateTo = string.Empty;

        #region View

        /// <summary>
        /// The filter's start date wins. Without one, this is the customer's earliest sale date. If
        /// the customer has no sales it stays empty, so the lookup runs again on the next read.
        /// </summary>
        public string DateFrom
        {
            get
            {
                if (String.IsNullOrEmpty(dateFrom))
                {
                    if (filter.DateFrom.HasValue)
                    {
                        dateFrom = filter.DateFrom.Value.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
                    }
                    else
                    {
                        if (repository.SaleRepository.Collection.Where(s => s.CustomerId == this.Customer.Id).Any())
                        {
                            // Sorting ascending and taking the first item gives the oldest sale.
                            // The Any check just above keeps First from throwing when the customer
                            // has no sales.
                            dateFrom = repository.SaleRepository.Collection.Where(s => s.CustomerId == this.Customer.Id).OrderBy(s => s.SaleDate).First().SaleDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
                        }
                    }
                }
                return dateFrom;
            }
        }

        /// <summary>
        /// Mirrors DateFrom. It uses the filter's end date, or else the customer's latest sale
        /// date, found by sorting descending.
        /// </summary>
        public string DateTo
        {
            get
            {
                if (String.IsNullOrEmpty(dateTo))
                {
                    if (filter.DateTo.HasValue)
                    {
                        dateTo = filter.DateTo.Value.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
                    }
                    else
                    {
                        if (repository.SaleRepository.Collection.Where(s => s.CustomerId == this.Customer.Id).Any())
                        {
                            dateTo = repository.SaleRepository.Collection.Where(s => s.CustomerId == this.Customer.Id).OrderByDescending(s => s.SaleDate).First().SaleDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
                        }
                    }
                }
                return dateTo;
            }
        }

        public string StatementAddress
        {
            get
            {
                return Customer.GetAddress();
            }
        }

        public string StatementAddressName
        {
            get
            {
                return this.Customer.Name;
            }
        }

        /// <summary>
        /// The filter's ShowAllTransactions flag picks the layout. True gives the dated ledger with
        /// a running balance; false gives one summary row per invoice.
        /// </summary>
        public List<StatementItem> ItemsSource
        {
            get
            {
                if (filter.ShowAllTransactions)
                {
                    return GetPaymentDate();
                }
                else
                {
                    return GetGroupedPaymentsNEW();
                }
            }
        }

        /// <summary>
        /// Takes the place of the base class's bank visibility with the statement-specific setting.
        /// </summary>
        public override bool BankVisibility
        {
            get { return settings.DocumentSettings.ShowBankOnStatement; }
        }

        #endregion
        /// <summary>
        /// Produces one row per invoice: its total due, the sum of its payments, and what is left.
        /// Invoice, credit invoice and return invoice types are included.
        /// </summary>
        private List<StatementItem> GetGroupedPaymentsNEW()
        {
            // A left outer join keeps invoices with no payments, giving them a single pair whose
            // payments value is null. The sums below count that null as 0.
            var SalesPayments = from d in repository.SaleRepository.Collection
                                join p in repository.SalePaymentRepository.Collection
                                on d.Id equals p.SaleId into groupedPayments
                                from payments in groupedPayments.DefaultIfEmpty()
                                select new { d, payments };

            // The ShowOnlyUnpaid setting drops documents already marked paid. The SelectAllDue
            // setting ignores the filter's date range entirely. Each end of the range is inclusive
            // and applies only when set.
            var SalesPaymentsFiltered = SalesPayments.Where(c => c.d.CustomerId == Customer.Id && (c.d.Type == DocumentType.Invoice || c.d.Type == DocumentType.CreditInvoice || c.d.Type == DocumentType.ReturnInvoice) &&
                                       ((!c.d.Paid && Properties.Settings.Default.ShowOnlyUnpaid) || (!Properties.Settings.Default.ShowOnlyUnpaid)) &&
                                       (Properties.Settings.Default.SelectAllDue ||
                                       ((!filter.DateFrom.HasValue || c.d.SaleDate.CompareTo(filter.DateFrom.Value) >= 0)
                                       && (!filter.DateTo.HasValue || c.d.SaleDate.CompareTo(filter.DateTo.Value) <= 0)))
                                             ).Select(c => new { SaleDate = c.d.SaleDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo), InvoiceNumber = c.d.Number.ConvertToNumber(), Amount = c.d.TotalDue, payments = c.payments });
            // Rows are grouped by formatted date, converted number and total, which folds one
            // invoice's joined payment rows back into a single line. For example, a 100 invoice
            // with payments of 30 and 20 gives Payments 50 and Balance 50.
            var result = SalesPaymentsFiltered.GroupBy(g => new { g.SaleDate, g.InvoiceNumber, g.Amount }).Select(g => new StatementItem
            {
                IssueDate = g.Key.SaleDate,
                InvoiceNumber = g.Key.InvoiceNumber,
                Amount = g.Key.Amount,
                Payments = g.Sum(s => s.payments != null ? s.payments.Amount : 0),
                Balance = g.Key.Amount - g.Sum(s => s.payments != null ? s.payments.Amount : 0),
            });
            return result.ToList();
        }

        /// <summary>
        /// Gives the same per-invoice totals with a subquery sum per sale instead of a join. Rows
        /// are ordered by sale date, then by converted number.
        /// </summary>
        private List<StatementItem> GetGroupedPayments()
        {
            var aggregateResults = from d in repository.SaleRepository.Collection
                                   let nx = repository.SalePaymentRepository.Collection.Where(s => s.SaleId == d.Id).Select(s => s.Amount).Sum()
                                   select new { d, nx };

            var result1 = aggregateResults.Where(c => c.d.CustomerId == Customer.Id && (c.d.Type == DocumentType.Invoice || c.d.Type == DocumentType.CreditInvoice || c.d.Type == DocumentType.ReturnInvoice) &&
                                                      ((!c.d.Paid && Properties.Settings.Default.ShowOnlyUnpaid) || (!Properties.Settings.Default.ShowOnlyUnpaid)) &&
                                                      (Properties.Settings.Default.SelectAllDue ||
                                                      ((!filter.DateFrom.HasValue || c.d.SaleDate.CompareTo(filter.DateFrom.Value) >= 0)
                                                            && (!filter.DateTo.HasValue || c.d.SaleDate.CompareTo(filter.DateTo.Value) <= 0))))
                          .OrderBy(c => c.d.SaleDate)
                          .ThenBy(c => c.d.Number.ConvertToNumber())
                          .Select(c => new StatementItem
                          {
                              IssueDate = c.d.SaleDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo),
                              InvoiceNumber = c.d.Number.ConvertToNumber(),
                              Amount = c.d.TotalDue,
                              Payments = c.nx,
                              Balance = c.d.TotalDue - c.nx
                          });

            return result1.ToList();
        }
        /// <summary>
        /// Builds the ledger layout. Documents are filtered by sale date and payments by their own
        /// payment date. A payment in range can therefore list an invoice whose date is outside the
        /// range.
        /// </summary>
        private List<StatementItem> GetPaymentDate()
        {
            var customerInvoices = repository.SaleRepository.Collection
                .Where(d =>
                    d.CustomerId == Customer.Id &&
                    (d.Type == DocumentType.Invoice ||
                    d.Type == DocumentType.CreditInvoice ||
                    d.Type == DocumentType.ReturnInvoice) &&
                    (!filter.DateFrom.HasValue || d.SaleDate.CompareTo(filter.DateFrom.Value) >= 0) &&
                    (!filter.DateTo.HasValue || d.SaleDate.CompareTo(filter.DateTo.Value) <= 0))
                .Select(d => new StatementItem
                {
                    IssueDate = d.SaleDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo),
                    Description = string.Format("{0} {1}", d.Type.DocumentName(), d.Number),
                    Date = d.SaleDate,
                    Amount = d.TotalDue,
                    Payments = null,
                    Type = StatementItemType.Document
                }).ToList();

            // With no documents in range it returns an empty list at once, even if payments fall
            // in the range, and no opening balance is computed.
            if (customerInvoices.Count < 1)
            {
                return new List<StatementItem>();
            }

            // Payments count only when they are tied to one of this customer's invoice-type
            // documents. Amount stays null on these rows, so the running balance reads Payments
            // instead.
            var customerPayments = repository.SalePaymentRepository.Collection.Join(repository.SaleRepository.Collection, p => p.SaleId, d => d.Id, (p, d) => new { p, d })
                .Where(c => c.d.Type == DocumentType.Invoice || c.d.Type == DocumentType.CreditInvoice || c.d.Type == DocumentType.ReturnInvoice)
                .Where(c => c.d.CustomerId == filter.Contractor.Id)
                .Where(c =>
                    (!filter.DateFrom.HasValue || c.p.PaymentDate.CompareTo(filter.DateFrom.Value) >= 0) &&
                    (!filter.DateTo.HasValue || c.p.PaymentDate.CompareTo(filter.DateTo.Value) <= 0))
                .Select(c => new StatementItem
                {
                    IssueDate = c.p.PaymentDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo),
                    Date = c.p.PaymentDate,
                    Description = string.Format("{0}{1} {2}", string.IsNullOrEmpty(c.p.Note) ? string.Empty : string.Format("{0} | ", c.p.Note), StatementText.StatementInvoiceNoText, c.d.Number),
                    Amount = null,
                    Payments = c.p.Amount,
                    Type = StatementItemType.Payment
                }).ToList();

            // The opening balance is everything owed before the earliest document or payment in
            // range: documents dated earlier minus payments dated earlier. For example, 500
            // invoiced and 200 paid before the first listed item gives a starting balance of 300.
            Decimal? balance = GetCustomerBalance(customerInvoices.Concat(customerPayments).OrderBy(s => s.Date).First().Date);

            // Enumerable.OrderBy is stable and documents are added before payments, so on the same
            // date a document comes before a payment.
            var result = customerInvoices.Concat(customerPayments).OrderBy(s => s.Date).ToList();
            foreach (var item in result)
            {
                // Documents add their amount and payments subtract theirs. For example, an opening
                // 300, then a 100 invoice, then a 150 payment gives balances of 400 and then 250.
                if (item.Type == StatementItemType.Document)
                {
                    balance = (item.Amount + balance);
                    item.Balance = balance;
                }
                else
                {
                    balance = (balance - item.Payments);
                    item.Balance = balance;
                }
            }

            return result;
        }

        /// <summary>
        /// Sums this customer's invoice-type totals dated strictly before the given date, minus
        /// payments dated strictly before it. The strict comparison keeps items on the first ledger
        /// date from being counted twice, once here and again in the ledger. An empty set sums to
        /// 0.
        /// </summary>
        private Decimal GetCustomerBalance(DateTime date)
        {
            Decimal amount = repository.SaleRepository.Collection.Where(d =>
                d.CustomerId == filter.Contractor.Id &&
                (d.Type == DocumentType.Invoice ||
                d.Type == DocumentType.CreditInvoice ||
                d.Type == DocumentType.ReturnInvoice) &&
                d.SaleDate < date)
            .Select(s => s.TotalDue).Sum();

            Decimal payment = repository.SalePaymentRepository.Collection.Join(repository.SaleRepository.Collection, p => p.SaleId, d => d.Id, (p, d) => new { p, d })
                .Where(c => c.d.Type == DocumentType.Invoice || c.d.Type == DocumentType.CreditInvoice || c.d.Type == DocumentType.ReturnInvoice)
                .Where(c => c.d.CustomerId == filter.Contractor.Id && c.p.PaymentDate < date)
                .Select(c => new { payment = c.p.Amount }).Sum(s => s.payment);

            return amount - payment;
        }
    }

    /// <summary>
    /// One printed statement row. The grouped layout sets InvoiceNumber, Amount, Payments and
    /// Balance. The ledger layout sets Type, Date and Description, and only one of Amount or
    /// Payments, the other left null.
    /// </summary>
    public class StatementItem
    {
        public StatementItemType Type { get; set; }
        public string IssueDate { get; set; }
        /// <summary>
        /// Unformatted date kept so the ledger can sort rows and find the opening-balance cutoff.
        /// IssueDate holds the printed text.
        /// </summary>
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public string InvoiceNumber { get; set; }
        public Decimal? Amount { get; set; }
        public Decimal? Payments { get; set; }
        public Decimal? Balance { get; set; }
    }
}
