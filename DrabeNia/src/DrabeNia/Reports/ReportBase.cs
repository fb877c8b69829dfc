/*
 * Builds WPF FlowDocument reports from the sales, payments and purchases held in the repository;
 * subclasses supply the title, the filter and the CreateReport delegate. The query properties
 * (BaseDocuments, BasePaymentsCash, BasePurchases and everything built on them) are deferred LINQ
 * that reads the filter field when enumerated, so filter must be assigned before any of them runs.
 * GenerateReport builds the title, passes it to CreateReport on a worker task, saves the result as
 * a base64 XamlPackage string, then reloads it after the await and hands it to ReportLoaded. The
 * Flowdocument property rebuilds a new document from that same string on every read, and
 * PerformStep and ResetProgress report progress through the Progress delegate.
 */
using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Properties;
using DrabeNia.Reports.Columns;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DrabeNia.Reports
{
    public abstract class ReportBase : BaseViewModel
    {
        public abstract string ReportTitle { get; }
        public abstract void LoadReport(IReportsFilter filter);
        /// <summary>
        /// Both SaveDocument and LoadDocument use this one format, so a saved string always loads
        /// with the format it was written in.
        /// </summary>
        private readonly string dataFormat = DataFormats.XamlPackage;
        /// <summary>
        /// Base64 form of the last generated report; it is set only by GenerateReport, and the
        /// Flowdocument getter reads it.
        /// </summary>
        private string flowDocumentString;

        protected IRepository _repository;
        protected ITextOnDocument documentText;
        /// <summary>
        /// When true, CreateReportTitle adds a "from ... to ..." line under the title.
        /// </summary>
        protected bool addDateRangeToReport = true;
        /// <summary>
        /// Takes the title document from CreateReportTitle and returns the finished report; it must
        /// be assigned before GenerateReport runs, since the worker task calls it directly.
        /// </summary>
        protected Func<FlowDocument, FlowDocument> CreateReport;
        protected IReportsFilter filter;
        /// <summary>
        /// Null leaves the stock-control clause in BaseQuerry and PurchaseQuerry open to every
        /// product; true keeps only products whose StockControl is true.
        /// </summary>
        protected bool? stockControl = null;
        /// <summary>
        /// When true, CreateReportTitle appends the current date as a separate line.
        /// </summary>
        protected bool addReportDate = false;
        protected ISettings settings;
        /// <summary>
        /// StepValue is added to CurrentProgress on each PerformStep, and the sum is what gets
        /// reported.
        /// </summary>
        public float StepsQuantity = 0;
        public float StepValue = 0;
        public float CurrentProgress = 0;
        /// <summary>
        /// Called directly, not null-checked, by PerformStep, ResetProgress and GenerateReport, so
        /// it has to be assigned before any of them runs.
        /// </summary>
        public Action<int> Progress = null;
        /// <summary>
        /// Receives the reloaded document once GenerateReport finishes; when it is null the
        /// document is still built and saved but nobody gets it.
        /// </summary>
        public Action<FlowDocument> ReportLoaded = null;

        private ReportColumn selectedColumn = null;        

        private bool displayUnpaid = false;
        private bool displayPaid = false;
        private FlowDocument flowDocument = null;

        public ReportBase(IRepository repository, ISettings settings, ITextOnDocument documentText)
        {
            this._repository = repository;
            this.settings = settings;
            this.documentText = documentText;
        }

        /// <summary>
        /// With grid lines on, each cell gets a 1-unit right and bottom edge so neighbouring cells
        /// form a grid; with them off, cells have no border.
        /// </summary>
        protected Thickness ItemBorder
        {
            get
            {
                if (settings.ApplicationSettings.ShowReportGridLines)
                {
                    return new Thickness(0, 0, 1, 1);
                }
                else
                {
                    return new Thickness(0);
                }
            }
        }

        /// <summary>
        /// The reverse of ItemBorder: with grid lines on, the cells already draw the lines, so the
        /// summary gets none; with them off, a 1-unit top edge alone separates the summary from the
        /// rows above.
        /// </summary>
        protected Thickness SummaryBorder
        {
            get
            {
                if (settings.ApplicationSettings.ShowReportGridLines)
                {
                    return new Thickness(0);
                }
                else
                {
                    return new Thickness(0, 1, 0, 0);
                }
            }
        }

        /// <summary>
        /// Builds a standard .NET numeric format string: "C" for currency or "N" for a plain
        /// number, followed by the element at index 1 of NumberFormat as precision, so an element
        /// of 2 yields "N2", two decimal places.
        /// </summary>
        protected string Format
        {
            get
            {
                if (Properties.Settings.Default.ShowCurrencySymbolInReports)
                {
                    return String.Format("C{0}", settings.Configuration.NumberFormat[1]);
                }
                else
                {
                    return String.Format("N{0}", settings.Configuration.NumberFormat[1]);
                }
            }
        }

        protected string QuantityFormat
        {
            get
            {
                return settings.Configuration.QuantityNumberFormat;
            }
        }

        public ReportColumn SelectedColumn
        {
            get
            {
                return selectedColumn;
            }
            set
            {
                selectedColumn = value;
            }
        }

        public bool Descending { get; set; }

        public virtual bool DisplayIncludeTexes { get { return false; } }

        public virtual bool DisplayAccountingMethod { get { return false; } }

        public virtual bool DisplayProductOrService { get { return false; } }

        public virtual bool DisplayThresholds { get { return false; } }

        public bool DisplayUnpaid
        {
            get
            {
                return displayUnpaid;
            }
            set
            {
                displayUnpaid = value;
            }
        }

        public bool DisplayPaid
        {
            get
            {
                return displayPaid;
            }
            set
            {
                displayPaid = value;
            }
        }

        public virtual bool DetailReportVisible { get { return false; } }

        /// <summary>
        /// Each read parses flowDocumentString again and returns a new FlowDocument, so
        /// GenerateReport must have finished first. The very wide ColumnWidth keeps the content in
        /// one column instead of splitting it across the page.
        /// </summary>
        public FlowDocument Flowdocument
        {
            get
            {
                flowDocument = LoadDocument(flowDocumentString);                

                flowDocument.ColumnWidth = 99999;
                flowDocument.PageHeight = 1024;
                flowDocument.PageWidth = 793.96;

                return flowDocument;
            }
        }

        /// <summary>
        /// Sales included in reports: invoices, return and credit invoices, and receipts only when
        /// IncludeReceiptInReports is set. Both date bounds are inclusive, and each unset filter
        /// field drops its clause. With neither DisplayPaid nor DisplayUnpaid set every document
        /// passes; with only DisplayPaid set, only paid ones pass. Results are ordered by SaleDate.
        /// </summary>
        public IEnumerable<SaleModel> BaseDocuments
        {
            get
            {
                return from d in _repository.SaleRepository.Collection
                       where (d.Type == DocumentType.Invoice ||
                              d.Type == DocumentType.ReturnInvoice ||
                              d.Type == DocumentType.CreditInvoice ||
                              (settings.Configuration.IncludeReceiptInReports && d.Type == DocumentType.Receipt))
                             && (!filter.DateFrom.HasValue ||
                                 d.SaleDate.CompareTo(filter.DateFrom.Value) >= 0)
                             && (!filter.DateTo.HasValue ||
                                 d.SaleDate.CompareTo(filter.DateTo.Value) <= 0)
                             && (filter.Contractor == null ||
                                 d.CustomerId == filter.Contractor.Id)
                             && (filter.Salesperson == null ||
                                 d.SalesmanId == filter.Salesperson.Id)
                             && ((!DisplayPaid && !DisplayUnpaid)
                                 || (DisplayPaid && d.Paid)
                                 || (DisplayUnpaid && !d.Paid))
                       orderby d.SaleDate
                       select d;
            }
        }

        /// <summary>
        /// Payments are joined to their sale so the sale's type and customer can be filtered, but
        /// the date range is tested against PaymentDate, not SaleDate. Unlike BaseDocuments,
        /// neither the salesperson nor the paid flags apply. Only the payment half of each pair is
        /// returned, ordered by payment date.
        /// </summary>
        public IEnumerable<SalePaymentModel> BasePaymentsCash
        {
            get
            {
                var temp = from p in _repository.SalePaymentRepository.Collection
                           join d in _repository.SaleRepository.Collection on p.SaleId equals d.Id
                           where (d.Type == DocumentType.Invoice ||
                                  d.Type == DocumentType.ReturnInvoice ||
                                  d.Type == DocumentType.CreditInvoice ||
                                  (settings.Configuration.IncludeReceiptInReports && d.Type == DocumentType.Receipt))
                                 && (!filter.DateFrom.HasValue ||
                                      p.PaymentDate.CompareTo(filter.DateFrom.Value) >= 0)
                                 && (!filter.DateTo.HasValue ||
                                      p.PaymentDate.CompareTo(filter.DateTo.Value) <= 0)
                                 && (filter.Contractor == null ||
                                     d.CustomerId == filter.Contractor.Id)
                           orderby p.PaymentDate
                           select new { p, d };

                return from c in temp
                       select c.p;
            }
        }

        /// <summary>
        /// Purchases inside the inclusive date range; the filter's Contractor is matched against
        /// SupplierId and its Salesperson against UserId. No document type filter or ordering is
        /// applied.
        /// </summary>
        public IEnumerable<PurchaseModel> BasePurchases
        {
            get
            {
                return from d in _repository.PurchaseRepository.Collection
                       where (!filter.DateFrom.HasValue || d.PurchaseDate.CompareTo(filter.DateFrom.Value) >= 0)
                             && (!filter.DateTo.HasValue || d.PurchaseDate.CompareTo(filter.DateTo.Value) <= 0)
                             && (filter.Contractor == null || d.SupplierId == filter.Contractor.Id)
                             && (filter.Salesperson == null || d.UserId == filter.Salesperson.Id)                             
                       select d;
            }
        }

        /// <summary>
        /// One row per sale line of the filtered documents. The joins are inner joins, so a line
        /// whose product or customer is not found is left out. With neither ShowProducts nor
        /// ShowServices set, both product types pass. Cost is unit cost times quantity and stays
        /// null when the line has no cost, while Profit counts a missing cost as zero.
        /// </summary>
        public IEnumerable<BaseQuerryItem> BaseQuerry
        {
            get
            {
                var query = from d in BaseDocuments
                            join t in _repository.SaleDetailRepository.Collection on d.Id equals t.SaleId
                            join p in _repository.ProductRepository.Collection on t.ProductId equals p.Id
                            join c in _repository.CustomerRepository.Collection on d.CustomerId equals c.Id
                            where (!filter.ShowProducts && !filter.ShowServices || filter.ShowProducts && p.Type == ProductType.Product || filter.ShowServices && p.Type == ProductType.Service)
                            && (!stockControl.HasValue || (stockControl.Value && p.StockControl.Value))
                            && (filter.Product == null || p.Id == filter.Product.Id)
                            select new BaseQuerryItem()
                            {
                                DocumentID = d.Id,
                                TypeID = d.TypeId,
                                InvoiceDate = d.SaleDate,
                                Subtotal = t.SubTotal,
                                Tax = t.TaxAmount,
                                Tax2 = t.Tax2Amount,
                                Tax3 = t.Tax3Amount,
                                Total = t.Total,
                                Paid = d.Paid,
                                ProductCode = p.Code,
                                ProductName = t.ProductName,
                                ProductType = p.TypeId,
                                ProductsQuantity = t.Quantity,
                                CustomerName = c.Name,
                                InvoiceNumber = d.Number.ConvertToNumber(),
                                Price = t.UnitPrice,
                                Cost = t.Cost * t.Quantity,
                                Profit = Profit(d, t, p),
                                SalesmanID = d.SalesmanId,                                
                            };

                return query;
            }
        }

        /// <summary>
        /// Same shape as BaseQuerry but for purchase lines; the supplier name is looked up in the
        /// customer repository through SupplierId, the number is copied unconverted, and Cost and
        /// Profit are not filled.
        /// </summary>
        public IEnumerable<BaseQuerryItem> PurchaseQuerry
        {
            get
            {
                var query = from d in BasePurchases
                            join t in _repository.PurchaseDetailRepository.Collection on d.Id equals t.PurchaseId
                            join p in _repository.ProductRepository.Collection on t.ProductId equals p.Id
                            join c in _repository.CustomerRepository.Collection on d.SupplierId equals c.Id
                            where (!filter.ShowProducts && !filter.ShowServices || filter.ShowProducts && p.Type == ProductType.Product || filter.ShowServices && p.Type == ProductType.Service)
                            && (!stockControl.HasValue || (stockControl.Value && p.StockControl.Value))
                            && (filter.Product == null || p.Id == filter.Product.Id)
                            select new BaseQuerryItem()
                            {
                                DocumentID = d.Id,
                                TypeID = d.TypeId,
                                InvoiceDate = d.PurchaseDate,
                                Subtotal = t.SubTotal,
                                Tax = t.TaxAmount,
                                Tax2 = t.Tax2Amount,
                                Tax3 = t.Tax3Amount,
                                Total = t.Total,
                                Paid = d.Paid,
                                ProductCode = p.Code,
                                ProductName = t.ProductName,
                                ProductType = p.TypeId,
                                ProductsQuantity = t.Quantity,
                                CustomerName = c.Name,
                                InvoiceNumber = d.Number,
                                Price = t.UnitPrice,
                                SalesmanID = d.UserId,
                            };

                return query;
            }
        }

        /// <summary>
        /// Profit summed over documents joined to their lines and products; only lines whose
        /// document and product are both present count. Sum over nullable decimals skips nulls and
        /// gives 0 for an empty sequence.
        /// </summary>
        protected decimal? TotalProfit(IEnumerable<SaleModel> documents, IEnumerable<SaleDetailModel> items, IEnumerable<ProductModel> products)
        {
            var query = from d in documents
                        join i in items on d.Id equals i.SaleId
                        join p in products on i.ProductId equals p.Id
                        select new { Profit = Profit(d, i, p) };

            return query.Sum(s => s.Profit);
        }

        /// <summary>
        /// Profit per line is subtotal minus cost times quantity, with a missing cost counted as 0.
        /// For example, subtotal 100, cost 30, quantity 2 gives 100 - 60 = 40. Credit invoices and
        /// return invoices add the cost term instead of subtracting it.
        /// </summary>
        protected decimal? Profit(SaleModel d, SaleDetailModel t, ProductModel p)
        {
            if (d.Type == DocumentType.CreditInvoice || d.Type == DocumentType.ReturnInvoice)
            {
                return t.SubTotal + (t.Cost.GetValueOrDefault() * t.Quantity);
            }
            else
            {
                return t.SubTotal - (t.Cost.GetValueOrDefault() * t.Quantity);
            }
        }

        /// <summary>
        /// Cash method gives one row per date, pairing sales with payments made that day; accrual
        /// gives one row per sale document with all of its payments.
        /// </summary>
        public IEnumerable<TotalItem> BaseTotals
        {
            get
            {
                if (filter.ShowCashAccountingMethod)
                {
                    return CashMethodTotalItems();
                }
                else
                {
                    return AccrualMethodTotalItems();
                }
            }
        }

        /// <summary>
        /// First sums each purchase's lines, so a purchase with lines of 40 and 60 gets Total 100.
        /// It then left-joins payments, so a purchase without payments still appears with Payments
        /// 0; the null entries from DefaultIfEmpty are dropped before summing, and payments of 30
        /// and 20 give Payments 50. A purchase with no lines drops out at the first join.
        /// </summary>
        public IEnumerable<PurchaseTotalItem> PurchaseTotals
        {
            get
            {
                var temp = from d in BasePurchases
                           join t in _repository.PurchaseDetailRepository.Collection on d.Id equals t.PurchaseId
                           group t by new { PurchaseID = d.Id, Purchase = d, d.Total } into g
                           select new
                           {
                               PurchaseID = g.Key.PurchaseID,
                               Purchase = g.Key.Purchase,
                               Total = g.Sum(s => s.Total),
                               Subtotal = g.Sum(s => s.SubTotal),
                               TaxAmount = g.Sum(s => s.TaxAmount),
                               Tax2Amount = g.Sum(s => s.Tax2Amount),
                               Tax3Amount = g.Sum(s => s.Tax3Amount)
                           };

                var query = from d in temp
                            join p in _repository.PurchasePaymentRepository.Collection on d.PurchaseID equals p.PurchaseId
                            into gr
                            from subgr in gr.DefaultIfEmpty()
                            group subgr by new { d.Purchase, d.Total, d.Subtotal, d.TaxAmount, d.Tax2Amount, d.Tax3Amount } into g
                            select new PurchaseTotalItem()
                            {
                                Purchase = g.Key.Purchase,
                                Total = g.Key.Total,
                                Payments = g.Where(s => s != null).Sum(s => s.Amount),
                                SubTotal = g.Key.Subtotal,
                                Tax = g.Key.TaxAmount,
                                Tax2 = g.Key.Tax2Amount,
                                Tax3 = g.Key.Tax3Amount
                            };

                return query;
            }
        }

        /// <summary>
        /// Groups by month number only, so the same month in different years becomes a single
        /// entry.
        /// </summary>
        public List<ItemDate> Months
        {
            get
            {
                return BaseDocuments.GroupBy(c => new { c.SaleDate.Month }).Select(g => new ItemDate() { Month = g.Key.Month }).ToList();
            }
        }

        public List<ItemDate> PurchaseMonths
        {
            get
            {
                return BasePurchases.GroupBy(c => new { c.PurchaseDate.Month }).Select(g => new ItemDate() { Month = g.Key.Month }).ToList();
            }
        }

        /// <summary>
        /// One entry per distinct sale year, in first-seen order, which follows BaseDocuments' date
        /// ordering.
        /// </summary>
        public List<ItemDate> Years
        {
            get
            {
                return BaseDocuments.GroupBy(c => new { c.SaleDate.Year }).Select(g => new ItemDate() { Year = g.Key.Year }).ToList();
            }
        }

        public List<ItemDate> PurchaseYears
        {
            get
            {
                return BasePurchases.GroupBy(c => new { c.PurchaseDate.Year }).Select(g => new ItemDate() { Year = g.Key.Year }).ToList();
            }
        }

        protected List<ReportColumn> columns;

        /// <summary>
        /// The setter raises a change notification so bound column lists refresh.
        /// </summary>
        public List<ReportColumn> Columns
        {
            get
            {
                return columns;
            }
            set
            {
                columns = value;
                OnPropertyChanged("Columns");
            }
        }

        /// <summary>
        /// Per document: line amounts are summed, then all of that document's payments are
        /// left-joined regardless of payment date. Count is always 1, and a document with no
        /// payments gets Payments 0 because Sum over an empty sequence is 0.
        /// </summary>
        private IEnumerable<TotalItem> AccrualMethodTotalItems()
        {
            var temp = from d in BaseDocuments
                       join t in _repository.SaleDetailRepository.Collection on d.Id equals t.SaleId
                       group t by new { DocumentID = d.Id, Document = d, d.Total } into g
                       select new
                       {
                           DocumentID = g.Key.DocumentID,
                           Document = g.Key.Document,
                           Total = g.Sum(s => s.Total),
                           Subtotal = g.Sum(s => s.SubTotal),
                           TaxAmount = g.Sum(s => s.TaxAmount),
                           Tax2Amount = g.Sum(s => s.Tax2Amount),
                           Tax3Amount = g.Sum(s => s.Tax3Amount),
                       };

            var query = from d in temp
                        join p in _repository.SalePaymentRepository.Collection on d.DocumentID equals p.SaleId
                        into gr
                        from subgr in gr.DefaultIfEmpty()
                        select new
                        {
                            d,
                            p = subgr,
                        };

            var query2 = query
                        .GroupBy(c => new { c.d.Document, c.d.DocumentID, c.d.Total, c.d.Subtotal, c.d.TaxAmount, c.d.Tax2Amount, c.d.Tax3Amount }, c => c.p)
                        .Select(g => new TotalItem()
                        {
                            IssueDate = g.Key.Document.SaleDate,
                            Count = 1,
                            Document = g.Key.Document,
                            Total = g.Key.Total,
                            Payments = g.Where(s => s != null).Sum(s => s.Amount),
                            SubTotal = g.Key.Subtotal,
                            Tax = g.Key.TaxAmount,
                            Tax2 = g.Key.Tax2Amount,
                            Tax3 = g.Key.Tax3Amount
                        });

            return query2;
        }

        /// <summary>
        /// Pairs each sale line with every payment whose date equals the sale date, whichever sale
        /// the payment belongs to, then groups the rows by that date.
        /// </summary>
        private IEnumerable<TotalItem> CashMethodTotalItems()
        {
            IEnumerable<TotalItem> query = null;

            // A date with one sale of 2 lines and 3 payments yields 6 rows, so lines and payments
            // are made distinct before summing; Count is the number of distinct sale ids for that
            // date.
            var temp = (from d in BaseDocuments
                        join t in _repository.SaleDetailRepository.Collection on d.Id equals t.SaleId
                        join p in BasePaymentsCash on d.SaleDate equals p.PaymentDate
                        into gr
                        from subgr in gr.DefaultIfEmpty()
                        select new
                        {
                            d,
                            p = subgr,
                            i = t
                        }).GroupBy(c => new { c.d.SaleDate })
                        .Select(g => new TotalItem()
                        {
                            IssueDate = g.Key.SaleDate,
                            Count = g.Select(s => s.i.SaleId).Distinct().Count(),
                            Total = g.Select(s => s.i).Distinct().Sum(s => s.Total),
                            SubTotal = g.Select(s => s.i).Distinct().Sum(s => s.SubTotal),
                            Tax = g.Select(s => s.i).Distinct().Sum(s => s.TaxAmount),
                            Tax2 = g.Select(s => s.i).Distinct().Sum(s => s.Tax2Amount),
                            Tax3 = g.Select(s => s.i).Distinct().Sum(s => s.Tax3Amount),
                            Payments = g.Select(s => s.p).Distinct().Sum(s => s != null ? s.Amount : decimal.Zero)
                        });

            // Payment dates that have no matching sale date in temp produce rows with zero sale
            // totals, so those payments still show up.
            var temp2 = (from p in BasePaymentsCash
                         join d in temp on p.PaymentDate equals d.IssueDate
                         into gr
                         from subgr in gr.DefaultIfEmpty()
                         where subgr == null
                         select
                             new
                             {
                                 p = p,
                                 d = subgr
                             }).GroupBy(c => new { c.p.PaymentDate }, c => c.p).Select(g => new TotalItem
                             {
                                 Count = 0,
                                 IssueDate = g.Key.PaymentDate,
                                 Total = decimal.Zero,
                                 SubTotal = decimal.Zero,
                                 Tax = decimal.Zero,
                                 Tax2 = decimal.Zero,
                                 Tax3 = decimal.Zero,
                                 Payments = g.Sum(s => s.Amount)
                             });

            // Both sets are combined and ordered by date, so the report has one timeline of sale
            // days and payment-only days.
            query = temp.Union(temp2);

            return query.OrderBy(s => s.IssueDate);
        }

        /// <summary>
        /// Descending reverses the incoming order instead of sorting, so callers must pass items
        /// already ordered ascending.
        /// </summary>
        protected List<ReportItem> GetOrderedItems(IEnumerable<ReportItem> items)
        {
            if (Descending)
            {
                return items.Reverse().ToList();
            }
            else
            {
                return items.ToList();
            }
        }

        /// <summary>
        /// With no selected column, items are sorted ascending by the first column's property,
        /// found by name through reflection, and Descending is not applied. Property values are
        /// compared with the default comparer, so they must be comparable to one another.
        /// </summary>
        protected List<DetailItem> GetOrderedDetailItems(IEnumerable<DetailItem> items)
        {
            if (selectedColumn == null)
            {
                return items.OrderBy(s => s.GetType().GetProperty(Columns[0].RowItemName).GetValue(s, null)).ToList();
            }

            // The Month column is recognized by its localized caption and sorted by the Month
            // property directly rather than through reflection.
            if (SelectedColumn.Caption.Name == documentText.GetString("Month"))
            {
                if (Descending == false)
                {
                    return items.OrderBy(s => s.Month).ToList();
                }
                else
                {
                    return items.OrderByDescending(s => s.Month).ToList();
                }
            }

            if (SelectedColumn == null)
            {
                return items.ToList();
            }
            else
            {
                if (Descending == false)
                {
                    return items.OrderBy(s => s.GetType().GetProperty(SelectedColumn.RowItemName).GetValue(s, null)).ToList();
                }
                else
                {
                    return items.OrderByDescending(s => s.GetType().GetProperty(SelectedColumn.RowItemName).GetValue(s, null)).ToList();
                }
            }
        }



        /// <summary>
        /// Quarter gives year, the localized word for quarter, and the quarter number; Month gives
        /// the month name in the document language followed by the year; any other grouping gives
        /// just the year.
        /// </summary>
        protected string GetMonthOrQuarter(DateTime date)
        {
            if (filter.GroupBy == GroupByReport.Quarter)
            {
                return String.Format("{0} {1} {2}", date.Year, DrabeNia.Properties.Resources.ResourceManager.GetString("Quarter", CultureInfo.GetCultureInfo(settings.Configuration.TextOnDocumentsLanguage)), date.GetQuarter());
            }
            else if (filter.GroupBy == GroupByReport.Month)
            {
                return String.Format("{0} {1}", date.ToString("MMMM", CultureInfo.GetCultureInfo(settings.Configuration.TextOnDocumentsLanguage)), date.Year);
            }
            else
            {
                return date.Year.ToString();
            }
        }

        /// <summary>
        /// Empty hooks that subclasses can override to build their summary and detail variants.
        /// </summary>
        public virtual void SimpleReport()
        {
        }
        public virtual void DetailReport()
        {
        }

        /// <summary>
        /// Convert.ToInt16 rounds halves to even: with StepValue 12.5 the reported values run 12,
        /// 25, 38, 50.
        /// </summary>
        public void PerformStep()
        {
            CurrentProgress += StepValue;
            Progress.Invoke(Convert.ToInt16(CurrentProgress));
        }

        public void ResetProgress()
        {
            CurrentProgress = 0;
            Progress.Invoke(Convert.ToInt16(CurrentProgress));
        }

        /// <summary>
        /// Starts every report: a new document in Arial 12 with one title paragraph, to which the
        /// contractor name, date range and report date are added as the flags and filter ask.
        /// </summary>
        protected FlowDocument CreateReportTitle()
        {
            FlowDocument document = new FlowDocument();
            document.FontFamily = new FontFamily("Arial");
            document.FontSize = 12;
            document.FlowDirection = settings.FlowDirection;

            Paragraph paragraph = new Paragraph();
            paragraph.FontFamily = new FontFamily("Segoe UI");
            paragraph.FontSize = 16;
            paragraph.FontWeight = FontWeights.SemiBold;
            paragraph.FlowDirection = settings.FlowDirection;
            Run run = new Run(ReportTitle);
            paragraph.Inlines.Add(run);

            if (filter.Contractor != null)
            {
                String forText = DrabeNia.Properties.Resources.ResourceManager.GetString("For", CultureInfo.GetCultureInfo(settings.Configuration.TextOnDocumentsLanguage));
                Run run2 = new Run(String.Format(" {0}: {1}", forText, filter.Contractor.Name));
                paragraph.Inlines.Add(run2);
            }

            if (addDateRangeToReport)
            {
                AddDateRangeToReport(paragraph);
            }

            if (addReportDate)
            {
                AddReportDate(paragraph);
            }

            document.Blocks.Add(paragraph);

            return document;
        }

        /// <summary>
        /// A missing bound is filled from the earliest or latest InvoiceDate in BaseQuerry; when
        /// that query is empty too, the bound stays an empty string.
        /// </summary>
        private void AddDateRangeToReport(Paragraph paragraph)
        {
            var dateFrom = string.Empty;
            var dateTo = string.Empty;

            if (filter.DateFrom.HasValue)
            {
                dateFrom = filter.DateFrom.Value.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
            }
            else
            {
                if (BaseQuerry.Any())
                {
                    // BaseQuerry is a deferred query, so each of these calls runs the joins again.
                    dateFrom = BaseQuerry.OrderBy(s => s.InvoiceDate).First().InvoiceDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
                }
            }

            if (filter.DateTo.HasValue)
            {
                dateTo = filter.DateTo.Value.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
            }
            else
            {
                if (BaseQuerry.Any())
                {
                    dateTo = BaseQuerry.OrderByDescending(s => s.InvoiceDate).First().InvoiceDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
                }
            }

            Run run = new Run($"{documentText.GetString("DateRangeFrom")}: {dateFrom} {documentText.GetString("To")} {dateTo}")
            {
                FontSize = 12,
                FontFamily = new FontFamily("Arial"),
                FontWeight = FontWeights.Normal,
            };

            // The line break puts the range on its own line under the title in the same paragraph.
            paragraph.Inlines.Add(new LineBreak());
            paragraph.Inlines.Add(run);
        }

        private void AddReportDate(Paragraph paragraph)
        {
            // Uses the local time when the title is built, in the configured date format and
            // calendar culture.
            var reportDate = DateTime.Now.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);

            Run reportDateRun = new Run($"{documentText.GetString("Date")}: {reportDate}")
            {
                FontSize = 12,
                FontFamily = new FontFamily("Arial"),
                FontWeight = FontWeights.Normal
            };

            paragraph.Inlines.Add(new LineBreak());
            paragraph.Inlines.Add(reportDateRun);
        }

        /// <summary>
        /// Holds the running or finished generation task; its Result is the saved report string.
        /// </summary>
        private Task<String> reportTask;

        /// <summary>
        /// A FlowDocument belongs to the thread that created it, so the one built on the worker
        /// task cannot be used here. It is saved to a string inside the task and reloaded after the
        /// await, on the caller's context. Progress is reset only after the reload.
        /// </summary>
        public async void GenerateReport()
        {
            reportTask = Task<String>.Factory.StartNew(() =>
            {
                var document = CreateReportTitle();
                var report = CreateReport(document);
                return SaveDocument(report);

            });

            await reportTask;

            flowDocumentString = reportTask.Result;

            FlowDocument loadedDocument = LoadDocument(flowDocumentString);
            ResetProgress();
            ReportLoaded?.Invoke(loadedDocument);
        }

        /// <summary>
        /// Reverses SaveDocument: decodes the base64 text and loads it into an empty document over
        /// a range covering the whole content.
        /// </summary>
        private FlowDocument LoadDocument(string data)
        {
            FlowDocument doc = new FlowDocument();

            MemoryStream ms = new MemoryStream(Convert.FromBase64String(data));
            ms.Position = 0;

            TextRange tr = new TextRange(doc.ContentStart, doc.ContentEnd);
            tr.Load(ms, dataFormat);

            return doc;
        }

        /// <summary>
        /// Saves the whole content range in dataFormat and returns it base64-encoded, so the report
        /// can be passed between threads as a plain string.
        /// </summary>
        private string SaveDocument(FlowDocument document)
        {
            MemoryStream ms = new MemoryStream();

            TextRange tr = new TextRange(document.ContentStart, document.ContentEnd);
            tr.Save(ms, dataFormat);
            ms.Position = 0;

            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
