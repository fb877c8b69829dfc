/*
 * Gathers what a printed purchase invoice binds to, on top of the shared print template base. The
 * constructor takes labels and messages from the locator and the purchase text, copies the
 * purchase's own fields and custom values, then loads the lines into Items once. The addresses and
 * the summary rows are read on first access and kept in fields, so they reflect the data at that
 * moment. ItemsSource and SummaryItems both filter the same Items list by fee placement and type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Shared;

namespace DrabeNia.Print.ViewModel
{
    /// <summary>
    /// A purchase invoice for the numbered templates: the purchase invoice settings, labels and
    /// messages, the supplier's address, and the general document text for the summary rows.
    /// </summary>
    public class PrintPurchaseTemplateViewModel : BasePrintTemplateViewModel
    {
        /// <summary>
        /// Same object as CustomizeDocument, held under the purchase interface so
        /// ShowReferenceNumber can be read.
        /// </summary>
        private ICustomizePurchaseDocument _customizePurchaseDocument;

        public PrintPurchaseTemplateViewModel(IPurchaseDocument document, ISettings settings, IRepository repository,
            IPaths paths, IViewModelLocator locator, ISession session, IPurchaseInvoiceText purchaseInvoiceText) : base(settings, repository, paths, session)
        {
            Document = document;
            BusinessDetails = locator.Get<BusinessDetails>();
            TopMessage = locator.Get<PurchaseInvoiceTopMessage>();
            BottomMessage = locator.Get<PurchaseInvoiceBottomMessage>();
            DocumentText = locator.Get<ITextOnDocument>();
            CustomizeDocument = locator.Get<PurchaseInvoiceSettings>();

            // The settings object is used through both interfaces; if the located
            // PurchaseInvoiceSettings does not implement ICustomizePurchaseDocument, this cast
            // throws InvalidCastException and the view model is never built.
            _customizePurchaseDocument = (ICustomizePurchaseDocument)CustomizeDocument;
            DocumentTitle = purchaseInvoiceText.PurchaseInvoiceTitleName.ToString();
            DocumentNumberName = purchaseInvoiceText.PurchaseInvoiceNumber.ToString();
            DocumentDate = purchaseInvoiceText.PurchaseInvoiceDate.ToString();
            PurchaseOrderTextField = purchaseInvoiceText.ReferenceNumber.ToString();
            DueDateName = purchaseInvoiceText.PaymentDueDateName.ToString();
            BillingAddressName = purchaseInvoiceText.SupplierAddressName.ToString();
            DocumentNumber = Document.Number;
            PurchaseOrder = document.ReferenceNumber;
            PaymentMethod = document.PaymentMethod;
            Salesperson = document.SalesmanName;
            // Custom field labels come from the purchase entries of the shared settings and the
            // values from the purchase; the Display properties below decide whether each label and
            // value pair prints.
            CustomTextField1 = Settings.PurchaseCustomTextField1;
            CustomTextField2 = Settings.PurchaseCustomTextField2;
            CustomTextField3 = Settings.PurchaseCustomTextField3;
            CustomDateField = Settings.PurchaseCustomDateField;
            CustomField1 = document.CustomField1;
            CustomField2 = document.CustomField2;
            CustomField3 = document.CustomField3;
            CustomDate = document.CustomDate;

            // Must stay last: the line query reads Document.Id and puts CustomizeDocument on every
            // item, and both are only set above.
            GetPrintTemplaItems();
        }

        /// <summary>
        /// The reference number takes the purchase order's row.
        /// </summary>
        public override bool ShowPurchaseOrder => _customizePurchaseDocument.ShowReferenceNumber;

        /// <summary>
        /// A custom field prints only when it is both in use and marked to show on the invoice;
        /// either flag false hides it.
        /// </summary>
        public override bool DisplayCustomDate => Settings.UsePurchaseCustomDateField && Settings.ShowOnInvoicePurchaseCustomDateField;

        public override bool DisplayCustomTextField1 => Settings.UsePurchaseCustomTextField1 && Settings.ShowOnInvoicePurchaseCustomTextField1;

        public override bool DisplayCustomTextField2 => Settings.UsePurchaseCustomTextField2 && Settings.ShowOnInvoicePurchaseCustomTextField2;

        public override bool DisplayCustomTextField3 => Settings.UsePurchaseCustomTextField3 && Settings.ShowOnInvoicePurchaseCustomTextField3;

        /// <summary>
        /// A purchase stores the supplier's address as its own address.
        /// </summary>
        public override AddressModel BillingAddress
        {
            get
            {
                // If the purchase has no Own address, FirstOrDefault leaves the field null and the
                // repository is searched again on every read.
                if (billingAddress == null)
                {
                    billingAddress = repository.AddressRepository.Collection.Where(s => s.DocumentId == Document.Id && s.TypeId == (int)AddressType.Own).FirstOrDefault();
                }
                return billingAddress;
            }
        }

        public override AddressModel ShippingAddress
        {
            get
            {
                // With the shipping address hidden, a blank AddressModel is returned rather than
                // null, and the cache is left alone, so switching the option on later still loads
                // the stored delivery address.
                if (!CustomizeDocument.ShowShipingAddress)
                {
                    return new AddressModel();
                }

                if (shippingAddress == null)
                {
                    shippingAddress = repository.AddressRepository.Collection.Where(s => s.DocumentId == Document.Id && s.TypeId == (int)AddressType.PurchaseDelivery).FirstOrDefault();
                }

                return shippingAddress;
            }
        }

        /// <summary>
        /// Only lines placed on top appear as item rows. Include and Exclude fees are listed in
        /// SummaryItems instead.
        /// </summary>
        public List<PrintTemplateItem> ItemsSource => Items.Where(s => s.Placement == FeePlacementType.OnTop).ToList();

        private List<PrintTemplateSummaryItem> summaryItems;
        public List<PrintTemplateSummaryItem> SummaryItems
        {
            get
            {
                // Built on first read in the sale document's order, without the previous balance.
                if (this.summaryItems == null)
                {
                    // Built only once; changing a Show flag afterwards does not rebuild the rows.
                    this.summaryItems = new List<PrintTemplateSummaryItem>();

                    if (CustomizeDocument.ShowSubtotal)
                    {
                        this.summaryItems.Add(GetSubtotal());
                    }

                    // Include fees worked out from the subtotal or as a fixed amount go before the
                    // tax rows, while Include fees that are a percentage of the total go after
                    // them, just ahead of the total.
                    this.summaryItems.AddRange(GetItems(this.Items.Where(c => (c.FeeType == FeeType.PercentageOfTheSubtotal || c.FeeType == FeeType.FixedAmunt)
                    && (c.Placement == FeePlacementType.Include))));

                    if (CustomizeDocument.ShowTaxTotal)
                    {
                        this.summaryItems.AddRange(GetTaxRates(this.Items));
                    }

                    this.summaryItems.AddRange(GetItems(this.Items.Where(s => s.FeeType == FeeType.PercentageOfTheTotal && s.Placement == FeePlacementType.Include)));

                    if (CustomizeDocument.ShowTotal)
                    {
                        this.summaryItems.Add(GetTotal());
                    }

                    // Exclude fees are listed after the total row and before the paid, balance and
                    // total due rows.
                    this.summaryItems.AddRange(GetItems(this.Items.Where(s => s.Placement == FeePlacementType.Exclude)));

                    // The last three rows are each added only when their own flag is set; with
                    // every Show flag off only fee rows remain, and the list is empty when there
                    // are no fees.
                    if (CustomizeDocument.ShowPaid)
                    {
                        this.summaryItems.Add(GetPaid());
                    }

                    if (CustomizeDocument.ShowBalanceDue)
                    {
                        this.summaryItems.Add(GetBalance());
                    }

                    if (CustomizeDocument.ShowTotalDue)
                    {
                        this.summaryItems.Add(GetTotalDue());
                    }
                }
                return this.summaryItems;
            }
        }

        /// <summary>
        /// Runs one query over the purchase lines: inner joins to the product and all three tax
        /// rates, so a line whose product or any tax rate id has no match is left out, and a group
        /// join that keeps only the first custom fee of the product, or none.
        /// </summary>
        private void GetPrintTemplaItems()
        {
            // Raised inside the select, so RowNumber follows enumeration order; ToList enumerates
            // once, giving 1, 2, 3 in Index order.
            int count = 0;

            // The same joins as the sale document's lines, over the purchase lines.
            var items = from d in repository.PurchaseDetailRepository.Collection
                        join p in repository.ProductRepository.Collection on d.ProductId equals p.Id
                        join t in repository.TaxRateRepository.Collection on d.TaxRateId equals t.Id
                        join t2 in repository.TaxRateRepository.Collection on d.TaxRate2Id equals t2.Id
                        join t3 in repository.TaxRateRepository.Collection on d.TaxRate3Id equals t3.Id
                        join f in repository.CustomFeeRepository.Collection on p.Id equals f.ProductId into temp4
                        from f in temp4.Take(1).DefaultIfEmpty()
                        where d.PurchaseId == Document.Id
                        orderby d.Index
                        select new PrintTemplateItem
                        {
                            // Name falls back to the product's name when the line's own is null or
                            // empty, a null Discount becomes 0, and a product without a custom fee
                            // gets value 1 for both FeeType and Placement.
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

            // ToList runs the query once; ItemsSource and SummaryItems read this list.
            Items = items.ToList();
        }
    }
}
