/*
 * Builds the printable view of a sale document. The constructor chooses the messages, labels and
 * customization settings from the document's TypeId and copies header labels and values from them,
 * from Settings and from the document. It loads the customer only when a customer field is shown,
 * then runs GetPrintTemplaItems to fill Items. ItemsSource and SummaryItems are both read from
 * Items. SummaryItems builds the summary block on first read and uses the CustomizeDocument flags
 * to decide which lines it contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Sales;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Shared;

namespace DrabeNia.Print.ViewModel
{
    /// <summary>
    /// The Show overrides and BankVisibility take their values from the sale-specific settings, not
    /// from the base class.
    /// </summary>
    public class PrintSaleTemplateViewModel : BasePrintTemplateViewModel
    {
        /// <summary>
        /// Holds the same object as CustomizeDocument, cast to the sale interface so that sale-only
        /// flags such as ShowPreviousBalance can be read.
        /// </summary>
        private ICustomizeSaleDocument _customizeSaleDocument;

        /// <summary>
        /// The steps run in a set order: Document and CustomizeDocument are assigned before the
        /// item query runs, because that query reads both.
        /// </summary>
        public PrintSaleTemplateViewModel(ISaleDocument document, ISettings settings, IRepository repository,
            IPaths paths, IViewModelLocator locator, ISession session) : base(settings, repository, paths, session)
        {
            Document = document;
            BusinessDetails = locator.Get<BusinessDetails>();

            // Any TypeId other than the four tested here uses the invoice branch, including values
            // that match no DocumentType.
            if (document.TypeId == (int)DocumentType.Proforma)
            {
                TopMessage = locator.Get<ProformaTopMessage>();
                BottomMessage = locator.Get<ProformaBottomMessage>();
                DocumentText = locator.Get<IProformaText>();
                CustomizeDocument = locator.Get<ProformaSettings>();
            }
            else if (document.TypeId == (int)DocumentType.Quotation)
            {
                TopMessage = locator.Get<QuotationTopMessage>();
                BottomMessage = locator.Get<QuotationBottomMessage>();
                DocumentText = locator.Get<IQuotationText>();
                CustomizeDocument = locator.Get<QuotationSettings>();
            }
            else if (document.TypeId == (int)DocumentType.CreditInvoice)
            {
                TopMessage = locator.Get<CreditInvoiceTopMessage>();
                BottomMessage = locator.Get<CreditInvoiceBottomMessage>();
                DocumentText = locator.Get<ICreditInvoiceText>();
                CustomizeDocument = locator.Get<CreditInvoiceSettings>();
            }
            else if (document.TypeId == (int)DocumentType.Receipt)
            {
                TopMessage = locator.Get<ReceiptTopMessage>();
                BottomMessage = locator.Get<ReceiptBottomMessage>();
                DocumentText = locator.Get<IReceiptText>();
                CustomizeDocument = locator.Get<ReceiptSettings>();
            }
            else
            {
                TopMessage = locator.Get<InvoiceTopMessage>();
                BottomMessage = locator.Get<InvoiceBottomMessage>();
                DocumentText = locator.Get<IInvoiceText>();
                CustomizeDocument = locator.Get<InvoiceSettings>();
            }

            // This is a direct cast, so it throws InvalidCastException if the located settings
            // object does not implement ICustomizeSaleDocument.
            _customizeSaleDocument = (ICustomizeSaleDocument)CustomizeDocument;
            // Labels such as the title and the due date caption come from DocumentText. The
            // matching values come from the document or from Settings.
            DocumentTitle = DocumentText.DocumentTitle.ToString();
            DocumentNumberName = DocumentText.DocumentNumber.ToString();
            DocumentDate = DocumentText.DocumentDate.ToString();
            PurchaseOrderTextField = DocumentText.PurchaseOrder.ToString();
            CustomerTaxNumberTextField = DocumentText.CustomerTaxNumber.ToString();
            CustomerMobileTextField = DocumentText.CustomerMobile.ToString();
            DueDateName = DocumentText.DueDate.ToString();
            BillingAddressName = DocumentText.BillingAddress.ToString();
            DocumentNumber = Document.Number;
            PurchaseOrder = document.PurchaseOrder;
            PaymentMethod = document.PaymentMethod;
            Salesperson = document.SalesmanName;
            CustomTextField1 = Settings.CustomTextField1;
            CustomTextField2 = Settings.CustomTextField2;
            CustomTextField3 = Settings.CustomTextField3;
            CustomDateField = Settings.CustomDateField;
            CustomField1 = document.CustomField1;
            CustomField2 = document.CustomField2;
            CustomField3 = document.CustomField3;
            CustomDate = document.CustomDate;

            // The customer is queried only if the tax number or the mobile is shown. First throws
            // InvalidOperationException if no customer has document.CustomerId. CustomerPhone is
            // filled in this branch too, although no flag of its own controls it.
            if (_customizeSaleDocument.ShowCustomerTaxNumber || _customizeSaleDocument.ShowCustomerMobile)
            {
                var customer = repository.CustomerRepository.Collection.Where(c => c.Id == document.CustomerId).First();
                CustomerPhone = customer.Phone;
                CustomerTaxNumber = customer.TaxNumber;
                CustomerMobile = customer.Mobile;
            }


            // Runs last because the query filters on Document.Id and gives each row
            // CustomizeDocument.
            GetPrintTemplaItems();
        }

        public string PaymentDays
        {
            get
            {
                // Subtracting the two dates gives a TimeSpan, and TotalDays is a double. Dates 30
                // days apart at the same time of day print "30" followed by the PaymentDays text.
                // A 12-hour difference adds ".5".
                var timespan = Document.DueDate - Document.IssueDate;
                var paymentDays = timespan.TotalDays;
                return $"{paymentDays} {DocumentText.PaymentDays}";
            }
        }

        public override bool ShowCustomerTaxNumber => _customizeSaleDocument.ShowCustomerTaxNumber;

        public override bool ShowCustomerMobile => _customizeSaleDocument.ShowCustomerMobile;

        public override bool ShowPaymentTerms => _customizeSaleDocument.ShowPaymentTerms;

        public override bool ShowPurchaseOrder => _customizeSaleDocument.ShowPurchaseOrder;

        /// <summary>
        /// Bank details follow ShowBankAccountOnInvoice for every sale type, not only for invoices.
        /// </summary>
        public override bool BankVisibility => _customizeSaleDocument.ShowBankAccountOnInvoice;

        /// <summary>
        /// Only lines placed on top appear as item rows. Include and Exclude fees are listed in
        /// SummaryItems instead.
        /// </summary>
        public List<PrintTemplateItem> ItemsSource => Items.Where(s => s.Placement == FeePlacementType.OnTop).ToList();

        /// <summary>
        /// Stays null until SummaryItems is first read. After that the list is cached, so later
        /// changes to Items or to settings flags do not rebuild it.
        /// </summary>
        private List<PrintTemplateSummaryItem> summaryItems;
        public List<PrintTemplateSummaryItem> SummaryItems
        {
            get
            {
                if (this.summaryItems == null)
                {
                    // The lines are added in a fixed order: subtotal, included subtotal-based and
                    // fixed fees, taxes, included total-based fees, total, excluded fees, paid,
                    // balance, previous balance, total due.
                    this.summaryItems = new List<PrintTemplateSummaryItem>();

                    if (CustomizeDocument.ShowSubtotal)
                    {
                        this.summaryItems.Add(GetSubtotal());
                    }

                    // Included fees that are fixed or a percentage of the subtotal go between the
                    // subtotal and the tax lines. This fits fees that are charged before tax.
                    this.summaryItems.AddRange(GetItems(this.Items.Where(c => (c.FeeType == FeeType.PercentageOfTheSubtotal || c.FeeType == FeeType.FixedAmunt)
                    && (c.Placement == FeePlacementType.Include))));

                    if (CustomizeDocument.ShowTaxTotal)
                    {
                        this.summaryItems.AddRange(GetTaxRates(this.Items));
                    }

                    // Included fees that are a percentage of the total go after the tax lines and
                    // before the total.
                    this.summaryItems.AddRange(GetItems(this.Items.Where(s => s.FeeType == FeeType.PercentageOfTheTotal && s.Placement == FeePlacementType.Include)));

                    if (CustomizeDocument.ShowTotal)
                    {
                        this.summaryItems.Add(GetTotal());
                    }

                    // Excluded fees of every FeeType are listed after the total, and the ShowTotal
                    // flag does not affect them.
                    this.summaryItems.AddRange(GetItems(this.Items.Where(s => s.Placement == FeePlacementType.Exclude)));

                    if (CustomizeDocument.ShowPaid)
                    {
                        this.summaryItems.Add(GetPaid());
                    }

                    if (CustomizeDocument.ShowBalanceDue)
                    {
                        this.summaryItems.Add(GetBalance());
                    }

                    // This flag comes from the sale-specific interface because the base
                    // CustomizeDocument has no previous-balance option.
                    if (_customizeSaleDocument.ShowPreviousBalance)
                    {
                        this.summaryItems.Add(GetPreviousBalance());
                    }

                    if (CustomizeDocument.ShowTotalDue)
                    {
                        this.summaryItems.Add(GetTotalDue());
                    }
                }
                return this.summaryItems;
            }
        }

        private void GetPrintTemplaItems()
        {
            // The query's select captures count and increments it as each row is produced. When
            // ToList runs, the rows, sorted by d.Index, get RowNumber 1, 2, 3 and so on.
            int count = 0;

            // Inner joins on the three tax rate ids drop any sale line whose TaxRateId, TaxRate2Id
            // or TaxRate3Id matches no tax rate. The custom fee join is a left join: a product
            // with no fee still gives one row, and a product with several fees gives one row,
            // using the first fee.
            var items = from d in repository.SaleDetailRepository.Collection
                        join p in repository.ProductRepository.Collection on d.ProductId equals p.Id
                        join t in repository.TaxRateRepository.Collection on d.TaxRateId equals t.Id
                        join t2 in repository.TaxRateRepository.Collection on d.TaxRate2Id equals t2.Id
                        join t3 in repository.TaxRateRepository.Collection on d.TaxRate3Id equals t3.Id
                        join f in repository.CustomFeeRepository.Collection on p.Id equals f.ProductId into temp4
                        from f in temp4.Take(1).DefaultIfEmpty()
                        where d.SaleId == Document.Id
                        orderby d.Index
                        select new PrintTemplateItem
                        {
                            // Every row shares the same CustomizeDocument. When a product has no
                            // custom fee, f is null and both FeeType and Placement are cast from 1
                            // instead of from the fee's columns.
                            CustomizeDocument = CustomizeDocument,
                            RowNumber = ++count,
                            Name = String.IsNullOrEmpty(d.ProductName) ? p.Name : d.ProductName,
                            Description = d.Description,
                            Code = p.Code,
                            Quantity = d.Quantity,
                            Units = d.Units,
                            UnitPrice = d.UnitPrice,
                            SubTotal = d.SubTotal,
                            Discount = d.Discount ?? 0,
                            TaxAmount = d.TaxAmount,
                            Tax2Amount = d.Tax2Amount,
                            Tax3Amount = d.Tax3Amount,
                            TaxRate1 = t,
                            TaxRate2 = t2,
                            TaxRate3 = t3,
                            Total = d.Total,
                            Type = p.Type,
                            FeeType = (FeeType)(f == null ? 1 : f.TypeId),
                            Placement = (FeePlacementType)(f == null ? 1 : f.PlacementId)
                        };

            // ToList runs the query once, which fixes the row numbers. The resulting Items list is
            // the source for ItemsSource and SummaryItems.
            Items = items.ToList();
        }
    }
}
