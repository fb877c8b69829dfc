/*
 * Holds the view models that print layouts bind to, plus the row and option types they display.
 * PrintTemplateBase gathers shared data at construction: the default bank account, page margins
 * and configuration objects. Its address properties look up the document's addresses lazily in
 * FakturaModel. PackingSlipTemplateViewModel lists a document's items without prices, while
 * StatementTemplateViewModel lists a customer's invoices using the date range in an IFilter and
 * the application settings. The Visibility properties collapse layout parts whose data is empty or
 * switched off in configuration.
 */
using FakturaMVVM.Infrastructure;
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Globalization;
using FakturaMVVM.Config;
using FakturaMVVM.Config.DocumentMessages;
using FakturaMVVM.Model.DataXML;
using FakturaMVVM.Interfaces;

namespace FakturaMVVM.Print
{
    /// <summary>
    /// Pairs a template value with its display name; ToString returns Name so that lists such as
    /// combo boxes show it directly.
    /// </summary>
    public class TemplateName
    {
        public PrintTemplate Template { get; set; }
        public string Name { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }

    public class PackingSlipTemplateViewModel : PrintTemplateBase
    {
        private List<PrintTemplateItem> items;

        public List<PrintTemplateItem> ItemsSource
        {
            get
            {
                // The list is built once on first read and then cached; it stays null while
                // Document is null.
                if (items == null && Document != null)
                {
                    // Only name, description and quantity are copied, so the slip carries no
                    // prices or totals.
                    items = FakturaModel.DocumentItems.Collection.Where(d => d.DocumentID == Document.ID).Select(d => new PrintTemplateItem()
                    {
                        Name = d.ProductName,
                        Description = d.Description,
                        Quantity = d.Quantity,
                    }).ToList();
                }
                
                return items;
            }
        }
        
        /// <summary>
        /// The base constructor runs first and fills in bank details, margins and settings.
        /// </summary>
        public PackingSlipTemplateViewModel(Document document)
            : base()
        {
            this.Document = document;
        }
    }

    public abstract class PrintTemplateBase
    {
        /// <summary>
        /// Cached lookups; a null result is not remembered, so the search repeats on the next read.
        /// </summary>
        private Address billingAddress;
        private Address shippingAddress;
        /// <summary>
        /// Stays at its default, Visibility.Visible (enum value 0), unless a subclass sets it.
        /// </summary>
        private Visibility bankVisibility;

        public DocumentMessage BusinessDetails { get; set; }
        public DocumentMessage TopMessage { get; set; }
        public DocumentMessage BottomMessage { get; set; }
        public DocumentSettings DocumentSettings { get; set; }
        public DocumentText DocumentText { get; set; }
        public Config.Settings Settings { get; set; }
        public string FullLogoPath { get; set; }
        public Thickness Margins { get; set; }
        public Document Document { get; set; }
        public string DocumentTitle { get; set; }
        public string NameString { get; set; }
        public string BankNameString { get; set; }
        public string SortCode { get; set; }
        public string BankAccoutString { get; set; }
        public string IBAN { get; set; }
        public string Message { get; set; }
        public Address BillingAddress
        {
            get
            {
                if (billingAddress == null)
                {
                    // Takes the first bill address linked to the document; the result is null when
                    // none exists.
                    billingAddress = FakturaModel.Addresses.Collection.Where(s => s.DocumentID == Document.ID && s.Type == AddressType.BillAddress).FirstOrDefault();
                }
                // An empty name is filled from Document.CustomerName on the cached object itself,
                // so the change persists for later reads.
                if (billingAddress != null && String.IsNullOrEmpty(billingAddress.Name))
                {
                    billingAddress.Name = Document.CustomerName;
                }
                return billingAddress;
            }
        }
        public Address ShippingAddress
        {
            get
            {
                // With the setting off, a new empty Address is returned on each read and nothing
                // is cached.
                if (!Configuration.DocumentSettings.ShowShipingAddress)
                    return new Address();

                if (shippingAddress == null)
                {
                    // Null when the document has no shipping address; ShippingAddressVisibility
                    // then collapses the block.
                    shippingAddress = FakturaModel.Addresses.Collection.Where(s => s.DocumentID == Document.ID && s.Type == AddressType.ShippingAddress).FirstOrDefault();
                }
                return shippingAddress;
            }
        }
        public HorizontalAlignment LogoHorizontalAllignment
        {
            get
            {
                // The stored integer is cast directly to the WPF enum, so it must hold one of that
                // enum's values.
                return (HorizontalAlignment)Configuration.Settings.LogoHorizontalAlignment;
            }
        }
        public string DueDateFormat
        {
            get
            {
                // Uses the configured date pattern with the culture named by
                // TextOnDocumentsLanguage, so a pattern such as "dd MMMM yyyy" prints the month
                // name in the document language. An unknown culture name makes GetCultureInfo
                // throw.
                return Document.DueDate.ToString(Configuration.DocumentSettings.DateFormat, CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));
            }
        }
        public string IssueDateFormat
        {
            get
            {
                return Document.IssueDate.ToString(Configuration.DocumentSettings.DateFormat, CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));
            }
        }
        public Visibility BankVisibility
        {
            get { return bankVisibility; }
            set { bankVisibility = value; }
        }
        public Visibility AccountNameVisibility
        {
            get
            {
                // Each bank line collapses when its text is null or empty, so missing bank details
                // leave no empty labelled rows.
                if (!String.IsNullOrEmpty(NameString))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility BankNameVisibility
        {
            get
            {
                if (!String.IsNullOrEmpty(BankNameString))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility SortCodeVisibility
        {
            get
            {
                if (!String.IsNullOrEmpty(SortCode))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility AccountNumberVisibility
        {
            get
            {
                if (!String.IsNullOrEmpty(BankAccoutString))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility IBAN_Visibility
        {
            get
            {
                if (!String.IsNullOrEmpty(IBAN))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility LogoVisibility
        {
            get
            {
                if (Configuration.Settings.DisplayLogo)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility ShippingAddressVisibility
        {
            get
            {
                // With the setting on, this read triggers the address lookup, and the block shows
                // only when an address was found.
                if (Configuration.DocumentSettings.ShowShipingAddress && ShippingAddress != null)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        public Visibility PaidVisibility
        {
            get
            {
                if (Configuration.DocumentSettings.ShowPaid)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The field initializer runs for each instance before the constructor body. "C2" formats
        /// sums as currency with two decimals in the current culture, while "N2" gives a plain
        /// number with group separators; for example, 1234.5 becomes "1,234.50" under an English
        /// culture.
        /// </summary>
        public String format = Configuration.DocumentSettings.ShowCurrencySymbolInSummary ? "C2" : "N2";

        public PrintTemplateBase()
        {
            // Prefers the account flagged IsDefault, otherwise takes the first account; with no
            // accounts the bank strings stay null and their rows collapse.
            BankAccount ba = Configuration.CurrentCompany.BankAccounts.FirstOrDefault(s => s.IsDefault);
            if (ba == null)
                ba = Configuration.CurrentCompany.BankAccounts.FirstOrDefault();

            if (ba != null)
            {
                NameString = ba.Name;
                BankNameString = ba.BankName;
                SortCode = ba.SortCode;
                BankAccoutString = ba.AccountNumber;
                IBAN = ba.IBAN;
            }

            // Left, right and bottom margins come from the application's user settings; the top
            // margin drops to 0 when ShowTopMargin is off.
            Margins = new Thickness(Properties.Settings.Default.PageMarginLeft, Configuration.DocumentSettings.ShowTopMargin ? Properties.Settings.Default.PageMarginTop : 0, Properties.Settings.Default.PageMarginRight, Properties.Settings.Default.PageMarginBottom);
            DocumentSettings = Configuration.DocumentSettings;
            Settings = Configuration.Settings;
            FullLogoPath = Configuration.FullLogoPath;
            DocumentText = Configuration.DocumentText;
            BusinessDetails = new DocumentMessage(new BusinessDetails());
        }

        /// <summary>
        /// Builds a multi-line block: the street line, then "City, State, PostCode" on one line,
        /// then the country and the tax number each on a line of their own, skipping empty parts.
        /// For example, Address "Street 1", City "Town", PostCode "11-222" and Country "Land" give
        /// three lines: "Street 1", "Town, 11-222" and "Land".
        /// </summary>
        protected String GetAddressFromCustomer(Contractor customer)
        {
            StringBuilder customerAddressBuilder = new StringBuilder();

            if (!String.IsNullOrEmpty(customer.Address))
                customerAddressBuilder.Append(customer.Address).AppendLine();

            if (!String.IsNullOrEmpty(customer.City))
                customerAddressBuilder.Append(String.Format("{0}, ", customer.City));

            if (!String.IsNullOrEmpty(customer.State))
                customerAddressBuilder.Append(String.Format("{0}, ", customer.State));

            if (!String.IsNullOrEmpty(customer.PostCode))
                customerAddressBuilder.Append(String.Format("{0}", customer.PostCode));

            if (!String.IsNullOrEmpty(customer.Country))
            {
                customerAddressBuilder.AppendLine();
                customerAddressBuilder.Append(customer.Country);
            }

            if (!string.IsNullOrEmpty(customer.TaxNumber))
            {
                customerAddressBuilder.AppendLine();
                customerAddressBuilder.Append(customer.TaxNumber);
            }

            return customerAddressBuilder.ToString();
        }
    }

    /// <summary>
    /// One printed item row; the packing slip fills only Name, Description and Quantity.
    /// </summary>
    public class PrintTemplateItem
    {
        public int RowNumber { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public string Units { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Discount { get; set; }
        public decimal TaxAmount { get; set; }
        public TaxRate TaxRate { get; set; }
        public decimal Total { get; set; }
        public ProductType Type { get; set; }
    }

    /// <summary>
    /// A labelled summary line, carrying the format string to use for its value.
    /// </summary>
    public class PrintTemplateSummaryItem
    {
        public bool IsTotal { get; set; }
        public String Name { get; set; }
        public decimal Value { get; set; }
        public String ValueFormat { get; set; }
    }

    public class StatementTemplateViewModel : PrintTemplateBase
    {
        private IFilter filter;
        /// <summary>
        /// Formatted date strings, cached once they are non-empty.
        /// </summary>
        public String dateFrom = String.Empty;
        private String dateTo = String.Empty;
        private Contractor Customer;

        public String DateFrom
        {
            get
            {
                if (String.IsNullOrEmpty(dateFrom))
                {
                    // An explicit filter start date wins; otherwise the earliest issue date among
                    // all of the customer's documents, of any type, is used. With no date and no
                    // documents the value stays empty and is recomputed on each read.
                    if (filter.DateFrom != null)
                    {
                        dateFrom = filter.DateFrom.Value.ToString(Configuration.DocumentSettings.DateFormat, CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));
                    }
                    else if (FakturaModel.Documents.Collection.Where(s => s.ContractorID == Customer.ID).Any())
                    {
                        dateFrom = FakturaModel.Documents.Collection.Where(s => s.ContractorID == Customer.ID).OrderBy(s => s.IssueDate).First().IssueDate.ToString(Configuration.DocumentSettings.DateFormat, CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));
                    }
                }
                return dateFrom;
            }
        }
        public String DateTo
        {
            get
            {
                if (String.IsNullOrEmpty(dateTo))
                {
                    // Mirrors DateFrom but takes the latest issue date when the filter has no end
                    // date.
                    if (filter.DateTo != null)
                    {
                        dateTo = filter.DateTo.Value.ToString(Configuration.DocumentSettings.DateFormat, CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));
                    }
                    else if (FakturaModel.Documents.Collection.Where(s => s.ContractorID == Customer.ID).Any())
                    {
                        dateTo = FakturaModel.Documents.Collection.Where(s => s.ContractorID == Customer.ID).OrderByDescending(s => s.IssueDate).First().IssueDate.ToString(Configuration.DocumentSettings.DateFormat, CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));
                    }
                }
                return dateTo;
            }
        }
        public String StatementAddress
        {
            get
            {
                // Requires Customer to be set, since its fields are read without a null check.
                return GetAddressFromCustomer(Customer);
            }
        }
        public String StatementAddressName
        {
            get
            {
                return Customer.Name;
            }
        }
        public List<StatementItem> ItemsSource
        {
            get
            {
                // Rebuilt on every read and limited to the customer's invoices. When
                // ShowOnlyUnpaid is true only unpaid invoices remain, and when SelectAllDue is
                // true the date range is ignored. Otherwise both bounds are inclusive and a null
                // bound is open; for example, with DateFrom of 1 March at midnight and no DateTo,
                // an invoice issued at that moment is kept. Rows sort by issue date, then by
                // number as text.
                return (from d in FakturaModel.Documents.Collection
                                where d.ContractorID == Customer.ID && d.Type == DocumentType.Invoice &&
                                    (!d.Paid && Properties.Settings.Default.ShowOnlyUnpaid || !Properties.Settings.Default.ShowOnlyUnpaid) &&
                                    (Properties.Settings.Default.SelectAllDue || (filter.DateFrom == null || d.IssueDate.CompareTo(filter.DateFrom.Value) >= 0) && (filter.DateTo == null || d.IssueDate.CompareTo(filter.DateTo.Value) <= 0)) 
                                orderby d.IssueDate, d.NumberFormatted
                                select new StatementItem
                                {
                                    // Only the date is preformatted; Amount, Payments and Balance
                                    // stay decimals for the layout to format.
                                    InvoiceDate = d.IssueDate.ToString(Configuration.DocumentSettings.DateFormat, CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage)),
                                    InvoiceNumber = d.NumberFormatted,
                                    Amount = d.Total,
                                    Payments = d.Payments,
                                    Balance = d.Balance
                                }).ToList();
            }
        }
        
        public StatementTemplateViewModel(IFilter filter)            
        {
            this.filter = filter;
            // The customer is read from the filter once, and the address, name and invoice queries
            // all depend on it.
            this.Customer = filter.Customer;
            // Statements show the bank block only when ShowBankOnStatement is on.
            this.BankVisibility = Configuration.DocumentSettings.ShowBankOnStatement ? Visibility.Visible : Visibility.Collapsed;
            this.TopMessage = new DocumentMessage(new StatementTopMessage());
            this.BottomMessage = new DocumentMessage(new StatementBottomMessage());
            this.DocumentTitle = Configuration.DocumentText.StatementTitle.ToString();
        }
    }

    /// <summary>
    /// One statement row: an invoice with its total, the payments made and the remaining balance.
    /// </summary>
    public class StatementItem
    {
        public String InvoiceDate { get; set; }
        public String InvoiceNumber { get; set; }
        public decimal Amount { get; set; }
        public decimal Payments { get; set; }
        public decimal Balance { get; set; }
    }
}
