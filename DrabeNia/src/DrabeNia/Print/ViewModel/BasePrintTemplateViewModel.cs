/*
 * Supplies the data a printed document template binds to: header texts, addresses, date strings,
 * visibility flags, the company's bank details and the rows of the totals summary. The constructor
 * takes settings, the repository and the session's bank account, while Document, CustomizeDocument
 * and DocumentText are set afterwards through public properties and must be in place before most
 * getters are read. Addresses and the amount in words are looked up on first read and kept in
 * fields. Protected helpers build the summary rows for derived templates, formatting amounts with
 * the configured precision and culture. GetPreviousBalance stores the customer's earlier balance,
 * which GetTotalDue then adds, so it has to run first.
 */
using Ninject;
using Nut;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Modules.Settings;
using DrabeNia.Print.View;
using DrabeNia.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace DrabeNia.Print.ViewModel
{
    /// <summary>
    /// Abstract base for the print templates; the virtual Show… and Display… flags default to the
    /// values below, and derived templates can override them.
    /// </summary>
    public abstract class BasePrintTemplateViewModel
    {
        private IPaths paths;

        /// <summary>
        /// Written only by GetPreviousBalance and read by GetTotalDue; it stays 0 until
        /// GetPreviousBalance has run.
        /// </summary>
        private decimal previousBalance;

        /// <summary>
        /// Ninject fills this through property injection after the constructor returns, so the
        /// constructor cannot use it.
        /// </summary>
        [Inject]
        public IDocumentSettings DocumentSettings { get; set; }

        protected ISettings settings;

        protected IRepository repository;

        /// <summary>
        /// Holds the text built by AmountInWords; it stays null while ShowAmountInWords is false.
        /// </summary>
        private string amountInWords;

        /// <summary>
        /// Filled on first read of BillingAddress; a derived class can set it beforehand to skip
        /// the lookup.
        /// </summary>
        protected AddressModel billingAddress;

        /// <summary>
        /// Filled on first read of ShippingAddress while the shipping address is shown.
        /// </summary>
        protected AddressModel shippingAddress;

        public IDocumentMessage BusinessDetails { get; set; }

        public IDocumentMessage TopMessage { get; set; }

        public IDocumentMessage BottomMessage { get; set; }

        public ICustomizeDocument  CustomizeDocument { get; set; }

        public ITextOnDocument  DocumentText { get; set; }

        public IConfigurationSettings Settings { get; set; }

        public  string FullLogoPath { get; set; }

        /// <summary>
        /// Held boxed, so that the view model's logic loads and can be tested where WPF does not
        /// run (a Thickness field needs WPF to lay out the class).
        /// </summary>
        public Thickness Margins { get => (Thickness)(margins ?? new Thickness()); set => margins = value; }

        private object margins;

        public IDocument  Document { get; set; }

        public List<PrintTemplateItem> Items { get; set; }

        public string DocumentTitle { get; set; }
        
        public string BillingAddressName { get; set; }

        public string DocumentNumber { get; set; }
        
        public string DocumentNumberName { get; set; }
        
        public string DocumentDate { get; set; }

        public string DueDateName { get; set; }

        public string PurchaseOrder { get; set; }

        public string PaymentMethod { get; set; }

        public string Salesperson { get; set; }

        public string AmountInWords
        {
            get
            {
                // The text is built once and then reused; an empty or null cached value makes the
                // next read build it again.
                if (ShowAmountInWords && string.IsNullOrEmpty(amountInWords))
                {
                    // Rounds to the configured number of decimal places before the conversion, so
                    // the words match the printed figure.
                    var amount = Math.Round(Document.TotalDue, settings.DecimalPlaces);

                    var option = new Options
                    {
                        MainUnitFirstCharUpper = true,
                        SubUnitFirstCharUpper = true,
                        SubUnitZeroNotDisplayed = settings.Configuration.ZeroNotDisplayed
                    };

                    // The denomination options are set only when the setting asks for them;
                    // otherwise Options keeps its own defaults.
                    if (settings.Configuration.UseDenomination)
                    {
                        option.DenominationInteger = settings.Configuration.DenominationInteger;
                        option.DenominationDecimal = settings.Configuration.DenominationDecimal;
                    }

                    // These are the fallbacks: "usd" when the configured currency code is not
                    // among the supported ones, and "en" when the language is not.
                    var currency = "usd";
                    var language = "en";
                    // Takes the language part (the first two characters) of the language setting, so
                    // the setting must be at least two characters long or Substring throws.
                    var amountLanguage = settings.Configuration.TextOnDocumentsLanguage.Substring(0, 2).ToLower();

                    // The code is lowercased before the comparison, so "EUR" and "eur" both match
                    // a supported "eur".
                    if (Currency.AmountInWordsCurrency.Any(
                        x => x == settings.Configuration.CurrencyISOCode.ToLower()))
                    {
                        currency = settings.Configuration.CurrencyISOCode.ToLower();
                    }

                    if (Currency.AmountInWordsLanguages.Contains(amountLanguage))
                    {
                        language = amountLanguage;
                    }

                    // The IndianStyle setting takes priority over the language picked above.
                    if (settings.Configuration.IndianStyle)
                    {
                        language = "hi";
                    }

                    // Only the size of the amount is written out, so a total due of -42.10 comes
                    // out the same as 42.10.
                    if (amount < 0)
                    {
                        amount *= -1;
                    }

                    // With a null AmountInWords text the result starts with a space, and Trim
                    // removes it.
                    amountInWords = (DocumentText.AmountInWords?.ToString() + " " + amount.ToText(currency, language, option)).Trim();
                }

                return amountInWords;
            }
        }

        public string CustomerTaxNumber { get; set; }

        public string CustomerPhone { get; set; }

        public string CustomerMobile { get; set; }

        public string NameString { get; set; }

        public string BankNameString { get; set; }

        public string SortCode { get; set; }

        public string BankAccoutString { get; set; }

        public string IBAN { get; set; }

        /// <summary>
        /// The element of NumberFormat at index 1 becomes the precision; with 2 there the format is
        /// "C2" (currency symbol) or "N2" (plain number).
        /// </summary>
        private string Format
        {
            get
            {
                return CustomizeDocument.ShowCurrencySymbolInSummary
                    ? $"C{settings.Configuration.NumberFormat[1]}"
                    : $"N{settings.Configuration.NumberFormat[1]}";
            }
        }

        public GridLength ShowUnitsColumn 
        {
            get
            {
                // Shown, the units column takes 0.6 of a star share of the grid's width; hidden,
                // it gets a width of zero pixels.
                return CustomizeDocument.ShowUnitsColumn  ? new GridLength(0.6, GridUnitType.Star) : new GridLength(0, GridUnitType.Pixel);
            }
        }

        public virtual AddressModel BillingAddress 
        {
            get
            {
                // The lookup takes the first address of the Billing type for this document. When
                // none exists the field stays null and every read queries again.
                if (billingAddress == null)
                {
                    billingAddress = repository.AddressRepository.Collection.Where(s => s.DocumentId == Document.Id && s.TypeId == (int)AddressType.Billing).FirstOrDefault();
                }
                    return billingAddress;
            }
        }

        public virtual AddressModel ShippingAddress
        {
            get
            {
                // When the shipping address is not shown, a new empty model is returned each time
                // and nothing is cached.
                if (!CustomizeDocument.ShowShipingAddress)
                {
                    return new AddressModel();
                }

                // As with billing, a missing Delivery address leaves the field null and the query
                // repeats on the next read.
                if (shippingAddress == null)
                {
                    shippingAddress = repository.AddressRepository.Collection.Where(s => s.DocumentId == Document.Id && s.TypeId == (int)AddressType.Delivery).FirstOrDefault();
                }

                return shippingAddress;
            }
        }

        public HorizontalAlignment LogoHorizontalAllignment
        {
            get
            {
                // The numeric setting is cast straight to the WPF enum, so its stored value must
                // match one of HorizontalAlignment's members.
                return (HorizontalAlignment)settings.Configuration.LogoHorizontalAlignment;
            }
        }

        public virtual string DueDateFormat
        {
            get
            {
                // The due date is formatted with the calendar culture, so the names of days and
                // months follow that calendar.
                return Document.DueDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
            }
        }

        public virtual string IssueDateFormat
        {
            get
            {
                return Document.IssueDate.ToString(settings.DocumentSettings.DateFormat, settings.CalendarCultureInfo);
            }
        }

        public virtual string CustomDateFormat
        {
            get
            {
                // The custom date uses CultureInfo rather than CalendarCultureInfo, and gives an
                // empty string when no date is set.
                return Document.CustomDate.HasValue ? Document.CustomDate.Value.ToString(settings.DocumentSettings.DateFormat, settings.CultureInfo) : string.Empty;
            }
        }

        public virtual bool ShowPaymentMethod
        {
            get
            {
                return CustomizeDocument.ShowPaymentMethod;
            }
        }

        public virtual bool DisplayDueDate
        {
            get
            {
                return CustomizeDocument.ShowDueDate;
            }
        }

        public virtual bool ShowDocumentMessage
        {
            get
            {
                // The document message shows only when Document.Message holds text.
                return !string.IsNullOrEmpty(Document.Message);
            }
        }

        public virtual bool ShowPurchaseOrder
        {
            get
            {
                return false;
            }
        }

        private string purchaseOrderTextField;
        public string PurchaseOrderTextField
        {
            get
            {
                return purchaseOrderTextField;
            }
            set
            {
                purchaseOrderTextField = value;
            }
        }

        private string customerTaxNumberTextField;
        public string CustomerTaxNumberTextField
        {
            get
            {
                return customerTaxNumberTextField;
            }
            set
            {
                customerTaxNumberTextField = value;
            }
        }

        private string customerMobileTextField;
        public string CustomerMobileTextField
        {
            get
            {
                return customerMobileTextField;
            }
            set
            {
                customerMobileTextField = value;
            }
        }

        public virtual bool ShowSalesman
        { 
            get
            {
                return CustomizeDocument.ShowSalesman;
            }
        }

        public bool LogoVisibility
        { 
            get
            {
                return settings.Configuration.DisplayLogo;
            }
        }

        public bool ShippingAddressVisibility
        { 
            get
            {
                // The flag is checked first, so while it is off the short-circuit skips the
                // address lookup.
                return CustomizeDocument.ShowShipingAddress && ShippingAddress != null;
            }
        }

        public bool BillingAddressOnTheRightVisibility
        {
            get
            {
                return CustomizeDocument.ShowBillingAddressOnTheRight;
            }
        }

        public bool ShowAmountInWords
        {
            get
            {
                return settings.Configuration.ShowAmountInWordsOnDocuments;
            }
        }

        public virtual bool ShowPaymentTerms
        {
            get
            {
                return false;
            }
        }

        public virtual bool ShowCustomerTaxNumber
        {
            get
            {
                return false;
            }
        }

        public virtual bool ShowCustomerMobile
        {
            get
            {
                return false;
            }
        }

        #region Custom fields
        public virtual bool DisplayCustomDate
        {
            get
            {
                // A custom field appears only when it is both enabled and marked to show on the
                // invoice; either flag alone hides it.
                return settings.Configuration.UseCustomDateField && settings.Configuration.ShowOnInvoiceCustomDateField;
            }
        }

        public virtual bool DisplayCustomTextField1
        {
            get
            {
                return settings.Configuration.UseCustomTextField1 && settings.Configuration.ShowOnInvoiceCustomTextField1;
            }
        }

        public virtual bool DisplayCustomTextField2
        {
            get
            {
                return settings.Configuration.UseCustomTextField2 && settings.Configuration.ShowOnInvoiceCustomTextField2;
            }
        }

        public virtual bool DisplayCustomTextField3
        {
            get
            {
                return settings.Configuration.UseCustomTextField3 && settings.Configuration.ShowOnInvoiceCustomTextField3;
            }
        }

        private string customField1;

        public string CustomField1
        {
            get
            {
                return customField1;
            }
            set
            {
                customField1 = value;
            }
        }

        private string customField2;

        public string CustomField2
        {
            get
            {
                return customField2;
            }
            set
            {
                customField2 = value;
            }
        }
        
        private string customField3;

        public string CustomField3
        {
            get
            {
                return customField3;
            }
            set
            {
                customField3 = value;
            }
        }

        private string customDateField;
        public string CustomDateField
        {
            get
            {
                return customDateField;
            }
            set
            {
                customDateField = value;
            }
        }

        private string customTextField1;
        public string CustomTextField1
        {
            get
            {
                return customTextField1;
            }
            set
            {
                customTextField1 = value;
            }
        }

        private string customTextField2;
        public string CustomTextField2
        {
            get
            {
                return customTextField2;
            }
            set
            {
                customTextField2 = value;
            }
        }

        private string customTextField3;
        public string CustomTextField3
        {
            get
            {
                return customTextField3;
            }
            set
            {
                customTextField3 = value;
            }
        }

        private DateTime? customDate;

        public DateTime? CustomDate
        {
            get 
            { 
                return customDate; 
            }
            set 
            { 
                customDate = value; 
            }
        }
        #endregion

        #region Banking
        /// <summary>
        /// Hidden by default; each line below also needs its own value to be visible once a derived
        /// template turns the bank block on.
        /// </summary>
        public virtual bool BankVisibility
        {
            get
            {
                return false;
            }
        }

        public bool AccountNameVisibility
        {
            get
            {
                // Each bank line is visible only when the constructor found a value for it; with
                // no bank account all of them stay null and hidden.
                return !string.IsNullOrEmpty(NameString);
            }
        }
        
        public bool BankNameVisibility
        {
            get
            {
                return !string.IsNullOrEmpty(BankNameString);
            }
        }

        public bool SortCodeVisibility
        {
            get
            {
                return !string.IsNullOrEmpty(SortCode);
            }
        }

        public bool AccountNumberVisibility
        {
            get
            {
                return !string.IsNullOrEmpty(BankAccoutString);
            }
        }

        public bool IBAN_Visibility 
        {
            get
            {
                return !string.IsNullOrEmpty(IBAN);
            }
        }
        #endregion

        public BasePrintTemplateViewModel(
            ISettings settings,
            IRepository repository,
            IPaths paths,
            ISession session)
        {
            // These fields are the state every getter and summary helper relies on.
            this.settings = settings;
            this.repository = repository;
            this.paths = paths;

            // The company's default account is preferred; if none is marked default, the first
            // account is taken instead.
            var bank = session.CurrentCompany.BankAccounts.FirstOrDefault(s => s.IsDefault);
            if (bank == null)
            {
                bank = session.CurrentCompany.BankAccounts.FirstOrDefault();
            }

            // When the company has no bank account, the bank strings stay null.
            if (bank != null)
            {
                NameString = bank.AccountName;
                BankNameString = bank.BankName;
                SortCode = bank.SortCode;
                BankAccoutString = bank.AccountNumber;
                IBAN = bank.IBAN;
            }

            // Settings exposes the same configuration object to the bindings, and FullLogoPath is
            // read once here.
            Settings = settings.Configuration;
            FullLogoPath = paths.FullLogoPath;
        }

        /// <summary>
        /// Each item's three tax rates with their amounts are collected, then summed into one row
        /// per distinct rate. TaxRate1, TaxRate2 and TaxRate3 must all be set on every item.
        /// </summary>
        protected List<PrintTemplateSummaryItem> GetTaxRates(List<PrintTemplateItem> items)
        {
            var t = new List<PrintTemplateSummaryItem>();
            // Every item adds three entries, one for each rate slot, even when a slot repeats a
            // rate already used in another slot.
            foreach (var i in items)
            {
                t.Add(new PrintTemplateSummaryItem
                    {
                        Id = i.TaxRate1.Id,
                        Name = i.TaxRate1.ToString(),
                        Amount = i.TaxAmount
                    });

                t.Add(new PrintTemplateSummaryItem
                {
                    Id = i.TaxRate2.Id,
                    Name = i.TaxRate2.ToString(),
                    Amount = i.Tax2Amount
                });

                t.Add(new PrintTemplateSummaryItem
                {
                    Id = i.TaxRate3.Id,
                    Name = i.TaxRate3.ToString(),
                    Amount = i.Tax3Amount
                });
            }

            // Entries with Id 1 are dropped. The rest are grouped by Id and name; for example, two
            // entries of rate Id 3 with amounts 5 and 7 become one row formatted as 12. Only
            // AmountFormat is filled, not Amount, and the rows keep the order in which each rate
            // first appears.
            return t.Where(c => c.Id != 1)
                    .GroupBy(c => new { c.Id, c.Name })
                    .Select(g => new PrintTemplateSummaryItem
                    {
                        Id = g.Key.Id,
                        Name = g.Key.Name,
                        AmountFormat = g.Sum(s => s.Amount).ToString(Format, settings.CultureInfo)
                    }).ToList();
        }

        /// <summary>
        /// Items with the same name become one row whose Total is the sum of theirs; for example,
        /// "Shipping" at 10 and at 5 gives 15. The rows are sorted by that sum in ascending order.
        /// </summary>
        protected List<PrintTemplateSummaryItem> GetItems(IEnumerable<PrintTemplateItem> items)
        {
            return items.GroupBy(c => new { c.Name })
                        .Select(d =>
                                new PrintTemplateSummaryItem { 
                                                               Name = d.Key.Name, 
                                                               Amount = d.Sum(s => s.Total),
                                                               AmountFormat = d.Sum(s => s.Total).ToString(Format, settings.CultureInfo)
                    })
                        .OrderBy(s => s.Amount).ToList();
        }

        /// <summary>
        /// The total row is marked as the main total only when the total due is not shown, so this
        /// row and GetTotalDue's row are never marked at the same time.
        /// </summary>
        protected PrintTemplateSummaryItem GetTotal()
        {
            return new PrintTemplateSummaryItem
                {
                    IsTotal = !CustomizeDocument.ShowTotalDue,
                    Name = DocumentText.TotalSummary.ToString(),
                    Amount = Document.Total,
                    AmountFormat = TotalFormat()
                };
        }

        /// <summary>
        /// Shows the document's own outstanding balance, without anything from earlier documents.
        /// </summary>
        protected PrintTemplateSummaryItem GetBalance()
        {
            return new PrintTemplateSummaryItem 
            { 
                Name = DocumentText.BalanceDue.ToString(), 
                Amount = Document.Balance,
                AmountFormat = Document.Balance.ToString(Format, settings.CultureInfo)
            };
        }

        /// <summary>
        /// Shows the payments recorded on this document.
        /// </summary>
        protected PrintTemplateSummaryItem GetPaid()
        {
            return new PrintTemplateSummaryItem
            { 
                Name = DocumentText.Paid.ToString(), 
                Amount = Document.Payments,
                AmountFormat = Document.Payments.ToString(Format, settings.CultureInfo)
            };
        }

        protected PrintTemplateSummaryItem GetTotalDue()
        {
            // Adds the previous balance from the last GetPreviousBalance call; for example, a
            // balance of 80 and an earlier 120 give 200, and without that call it is just 80.
            var totaDue = Document.Balance + previousBalance;

            return new PrintTemplateSummaryItem
            { 
                IsTotal = CustomizeDocument.ShowTotalDue ? true: false,
                Name = DocumentText.TotalDueSummary.ToString(), 
                Amount = totaDue,
                AmountFormat = totaDue.ToString(Format, settings.CultureInfo)
            };
        }

        /// <summary>
        /// The subtotal sums each item's SubTotal, not its Total.
        /// </summary>
        protected PrintTemplateSummaryItem GetSubtotal()
        {
            // Only items with Placement OnTop count toward the subtotal; items with any other
            // placement are left out.
            var subtotal = Items.Where(s => s.Placement == FeePlacementType.OnTop).Sum(s => s.SubTotal);

            return new PrintTemplateSummaryItem
            { 
                Name = DocumentText.SubtotalSummary.ToString(), 
                Amount = subtotal,
                AmountFormat = subtotal.ToString(Format, settings.CultureInfo)
            };
        }

        /// <summary>
        /// Runs the customer balance query on each call and keeps the result for GetTotalDue.
        /// </summary>
        protected PrintTemplateSummaryItem GetPreviousBalance()
        {
            previousBalance = GetCustomerPreviousBalance();

            return new PrintTemplateSummaryItem
                {
                    Name = DocumentText.PreviousBalance.ToString(), 
                    Amount = previousBalance,
                    AmountFormat = previousBalance.ToString(Format, settings.CultureInfo)
                };
        }

        /// <summary>
        /// Uses the same precision rule as Format, applied to Document.Total.
        /// </summary>
        protected virtual string TotalFormat()
        {
            return CustomizeDocument.ShowCurrencySymbolInSummary
                    ? Document.Total.ToString($"C{settings.Configuration.NumberFormat[1]}", settings.CultureInfo)
                    : Document.Total.ToString($"N{settings.Configuration.NumberFormat[1]}", settings.CultureInfo);
        }

        /// <summary>
        /// Works out the customer's earlier balance from the sales and payments repositories, as
        /// described below.
        /// </summary>
        private decimal GetCustomerPreviousBalance()
        {
            // Sums, per earlier sale of this customer, its TotalDue minus the payments dated on or
            // before this document's issue date. The left join via GroupJoin/DefaultIfEmpty keeps
            // sales with no payments; they group to a single null payment, which the null filter
            // drops, so their payments sum to 0. Only invoices, credit and return invoices dated on or
            // before the issue date count, and this document itself is excluded. Example: two
            // earlier invoices of 100 and 50 with 30 paid in time gives 150 - 30 = 120.
            var balances = repository.SaleRepository.Collection
                                                    .GroupJoin(repository.SalePaymentRepository.Collection, 
                                                               d => d.Id,
                                                               p => p.SaleId,
                                                               (d, temp) => new { d, temp })
                                                     .SelectMany(c => c.temp.DefaultIfEmpty(),
                                                                 (c, p) => new { c, p })
                                                     .Where(c => (c.c.d.Type == DocumentType.Invoice
                                                            || c.c.d.Type == DocumentType.CreditInvoice
                                                            || c.c.d.Type == DocumentType.ReturnInvoice) 
                                                            && c.c.d.CustomerId == Document.CustomerId
                                                            && c.c.d.SaleDate <= Document.IssueDate
                                                            && c.c.d.Id != Document.Id)
                                                     .GroupBy(c => new { c.c.d.Id, c.c.d.TotalDue, c.c.d.SaleDate }, c => c.p)
                                                     .Select(g => new { g.Key.TotalDue, Payments = g.Where(s => s != null && s.PaymentDate <= Document.IssueDate).Sum(s => s.Amount) });

            // The balances query is deferred, so each of the two sums below runs the whole join
            // over again.
            var totalPayments = balances.Sum(s => s.Payments);
            var totalInvoices = balances.Sum(s => s.TotalDue);

            // The result can be negative when earlier payments are larger than the TotalDue
            // amounts counted; for example, 150 invoiced and 170 paid gives -20.
            var customerCurrentBalance = totalInvoices - totalPayments;

            return customerCurrentBalance;
        }
    }
}
