/*
 * Prepares everything a printed document template binds to: labels and messages chosen by document
 * type, visibility and column-width switches read from document settings, the line items, and the
 * summary rows under them. Line items are read once from the repository by joining the document's
 * lines with their products and tax rates, then cached. ItemsSource and every summary builder
 * filter that cached list. SummaryItems assembles rows in a fixed order (subtotal and discount,
 * delivery, tax, total, paid, balance), each one included only when its setting or the data calls
 * for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DrabeNia.Abstract;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.ViewModel;
using DrabeNia.Config;

namespace DrabeNia.Print.ViewModel
{
    public class PrintTemplateViewModel : BasePrintTemplateViewModel
    {
        /// <summary>
        /// Cache behind Items; it stays null until the first read with a Document set.
        /// </summary>
        List<PrintTemplateItem> items;

        public PrintTemplateViewModel(DocumentViewModel document, ISettings settings, IRepository repository, IPaths paths, ITextOnDocument textOnDocument,
            IViewModelLocator locator, ISession session)
            : base(settings, repository, paths, textOnDocument, session)
        {
            // Document has to be set before TextOnDocument runs, because that method switches on
            // Document.Type.
            Document = document;
            BankVisibility = settings.DocumentSettings.ShowBankOnInvoice;

            //Titles
            TextOnDocument();

            BusinessDetails = locator.Get<DocumentMessages.BusinessDetails>();

            // Invoices and any type not listed share the invoice top and bottom messages.
            switch (document.Type)
            {
                case DocumentType.Proforma:
                    TopMessage = locator.Get<DocumentMessages.ProformaTopMessage>();
                    BottomMessage = locator.Get<DocumentMessages.ProformaBottomMessage>();
                    break;
                case DocumentType.Quotation:
                    TopMessage = locator.Get<DocumentMessages.QuotationTopMessage>();
                    BottomMessage = locator.Get<DocumentMessages.QuotationBottomMessage>();
                    break;
                case DocumentType.CreditInvoice:
                    TopMessage = locator.Get<DocumentMessages.CreditInvoiceTopMessage>();
                    BottomMessage = locator.Get<DocumentMessages.CreditInvoiceBottomMessage>();
                    break;
                default:
                    TopMessage = locator.Get<DocumentMessages.InvoiceTopMessage>();
                    BottomMessage = locator.Get<DocumentMessages.InvoiceBottomMessage>();
                    break;
            }
        }

        public GridLength ShowUnitsColumn
        {
            get
            {
                // A 0.6 star width shares space with the other star-sized columns. A zero pixel
                // width hides the units column while the grid keeps its column count.
                if (settings.DocumentSettings.ShowUnitsColumn)
                    return new GridLength(0.6, GridUnitType.Star);

                return new GridLength(0, GridUnitType.Pixel);
            }
        }

        public Visibility DescriptionVisibility
        {
            get
            {
                if (settings.DocumentSettings.ShowProductDesription)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public Visibility ShowPaymentMethod
        {
            get
            {
                if (settings.DocumentSettings.ShowPaymentMethod)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public Visibility DisplayDueDate
        {
            get
            {
                if (settings.DocumentSettings.ShowDueDate)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public Visibility ShowDocumentMessage
        {
            get
            {
                // Shown only when the document carries message text; null and empty both collapse
                // it.
                if (string.IsNullOrEmpty(Document.Message))
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public Visibility ShowPaymentTerms
        {
            get
            {
                if (settings.DocumentSettings.ShowPaymentTerms)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public Visibility ShowPurchaseOrder
        {
            get
            {
                if (settings.DocumentSettings.ShowPurchaseOrder)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public Visibility ShowSalesman
        {
            get
            {
                if (settings.DocumentSettings.ShowSalesman)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public string DocumentNumber { get; set; }
        public string DocumentDate { get; set; }
        public string PurchaseOrderText { get; set; }

        public string PaymentDays
        {
            get
            {
                // Subtracting the dates gives a TimeSpan, and TotalDays can be fractional. A due
                // date 30 days and 12 hours after issue prints 30.5, followed by the payment-days
                // label.
                var days = (Document.DueDate - Document.IssueDate).TotalDays;
                return string.Format("{0} {1}", days, settings.DocumentSettings.PaymentDays);
            }
        }

        List<PrintTemplateItem> Items
        {
            get
            {
                // Built once and then reused, so later edits to the document's lines are not seen
                // here. With no Document, the getter returns null.
                if (items == null && Document != null)
                {
                    var count = 0;

                    // These are inner joins, so a line whose product or tax rate is missing from
                    // the repository is dropped. Rows are numbered as ToList walks the query, and
                    // delivery rows get 0 without using up a number: Regular, Delivery, Regular
                    // become 1, 0, 2. Name falls back to the product's name when the line has
                    // none, and a null discount becomes 0.
                    var query = repository
                        .DocumentItems
                        .Collection
                        .Join(repository.Products.Collection, d => d.ProductID, p => p.ID, (d, p) => new { d, p })
                        .Join(repository.TaxRates.Collection, c => c.d.TaxRateID, t => t.ID, (c, t) => new { c, t })
                        .Where(c => c.c.d.DocumentID == Document.ID)
                         .Select(c => new PrintTemplateItem
                         {
                             RowNumber = c.c.p.Type == ProductType.Delivery ? 0 : ++count,
                             Name = string.IsNullOrEmpty(c.c.d.ProductName) ? c.c.p.Name : c.c.d.ProductName,
                             Description = c.c.d.Description,
                             Quantity = c.c.d.Quantity,
                             Units = c.c.d.Units,
                             UnitPrice = c.c.d.UnitPrice,
                             SubTotal = c.c.d.SubTotal,
                             Discount = c.c.d.Discount ?? decimal.Zero,
                             TaxAmount = c.c.d.TaxAmount,
                             TaxRate = c.t,
                             Total = c.c.d.Total,
                             Type = c.c.p.Type
                         });

                    items = query.ToList();
                }
                
                return items;
            }
        }

        public List<PrintTemplateItem> ItemsSource
        {
            get
            {
                // Delivery lines never appear in the body, because they go to the summary.
                // Discount lines are left out only when DiscountInSummary is set, since they then
                // get their own summary row.
                return Items
                    .Where(s => s.Type != ProductType.Delivery &&
                        ((settings.DocumentSettings.DiscountInSummary && s.Type != ProductType.Discount) || !settings.DocumentSettings.DiscountInSummary))
                    .ToList();
            }
        }

        public List<PrintTemplateSummaryItem> SummaryItems
        {
            get
            {
                var list = new List<PrintTemplateSummaryItem>();

                // Example: take a Regular line with SubTotal 100 and a Discount line with SubTotal
                // -10. This branch shows a subtotal of 100 followed by the discount row, and the
                // else branch would show one subtotal of 90. With the setting on but no discount
                // lines, the else branch runs.
                if (settings.DocumentSettings.DiscountInSummary && Items.Any(s => s.Type == ProductType.Discount))
                {
                    if (settings.DocumentSettings.ShowSubtotal)
                        list.Add(GetSubtotalBeforeDiscount());

                    list.Add(GetDiscount());
                }
                else
                {
                    if (settings.DocumentSettings.ShowSubtotal)
                        list.Add(GetSubtotalAfterDiscount());
                }

                // Delivery rows come after the subtotal and discount and before the tax rows.
                if (Items.Any(s => s.Type == ProductType.Delivery))
                    list.AddRange(GetDelivery());
                        
                if (settings.DocumentSettings.ShowTaxTotal)
                    list.AddRange(GetTaxRates());

                if (settings.DocumentSettings.ShowTotal)
                    list.Add(GetTotal());

                if (settings.DocumentSettings.ShowPaid)
                    list.Add(GetPaid());

                if (settings.DocumentSettings.ShowBalanceDue)
                    list.Add(GetBalance());

                return list;
            }
        }

        void TextOnDocument()
        {
            // Only the four listed types set labels. Any other type leaves DocumentNumber,
            // DocumentDate and PurchaseOrderText unset.
            switch (Document.Type)
            {
                case DocumentType.Invoice:
                    DocumentTitle = textOnDocument.InvoiceTitle.ToString();
                    DocumentNumber = textOnDocument.InvoiceNumber.ToString();
                    DocumentDate = textOnDocument.InvoiceDate.ToString();
                    PurchaseOrderText = textOnDocument.InvoicePurchaseOrder.ToString();
                    break;
                case DocumentType.Quotation:
                    DocumentTitle = textOnDocument.QuotationTitle.ToString();
                    DocumentNumber = textOnDocument.QuotationNumber.ToString();
                    DocumentDate = textOnDocument.QuotationDate.ToString();
                    PurchaseOrderText = textOnDocument.QuotationPurchaseOrder.ToString();
                    break;
                case DocumentType.Proforma:
                    DocumentTitle = textOnDocument.ProformaTitle.ToString();
                    DocumentNumber = textOnDocument.ProformaNumber.ToString();
                    DocumentDate = textOnDocument.ProformaDate.ToString();
                    PurchaseOrderText = textOnDocument.ProformaPurchaseOrder.ToString();
                    break;
                case DocumentType.CreditInvoice:
                    DocumentTitle = textOnDocument.CreditInvoiceTitle.ToString();
                    DocumentNumber = textOnDocument.CreditInvoiceNumber.ToString();
                    DocumentDate = textOnDocument.CreditInvoiceDate.ToString();
                    PurchaseOrderText = textOnDocument.CreditInvoicePurchaseOrder.ToString();
                    break;
                default:
                    return;
            }
        }

        List<PrintTemplateSummaryItem> GetDelivery()
        {
            // Delivery lines with the same name merge into one row, summing their Total rather
            // than their SubTotal.
            return Items.Where(c => c.Type == ProductType.Delivery)
                .GroupBy(c => new { c.Name })
                .Select(d => new PrintTemplateSummaryItem
                {
                    Name = d.Key.Name,
                    Value = d.Sum(s => s.Total),
                    ValueFormat = d.Sum(s => s.Total).ToString(format, settings.GetCultureInfo)
                }).ToList();
        }

        PrintTemplateSummaryItem GetDiscount()
        {
            // Adds each discount line's Total, while the subtotal rows add SubTotal.
            var value = Items.Where(s => s.Type == ProductType.Discount).Sum(s => s.Total);
            return new PrintTemplateSummaryItem
            {
                Name = textOnDocument.DiscountName.ToString(),
                Value = value,
                ValueFormat = value.ToString(format, settings.GetCultureInfo)
            };
        }

        PrintTemplateSummaryItem GetSubtotalAfterDiscount()
        {
            // Includes discount lines, so this subtotal already has the discount taken into
            // account. SummaryItems uses it on its else path.
            var value = Items.Where(s => s.Type == ProductType.Regular || s.Type == ProductType.Kit || s.Type == ProductType.Discount)
                             .Sum(s => s.SubTotal);
            return new PrintTemplateSummaryItem
            {
                Name = textOnDocument.SubtotalSummary.ToString(),
                Value = value,
                ValueFormat = value.ToString(format, settings.GetCultureInfo)
            };
        }

        PrintTemplateSummaryItem GetSubtotalBeforeDiscount()
        {
            // Only Regular and Kit lines count, so the discount is left for its own row.
            var value =
                Items.Where(s => s.Type == ProductType.Regular || s.Type == ProductType.Kit).Sum(s => s.SubTotal);
            return new PrintTemplateSummaryItem
            {
                Name = textOnDocument.SubtotalSummary.ToString(),
                Value = value,
                ValueFormat = value.ToString(format, settings.GetCultureInfo)
            };
        }

        List<PrintTemplateSummaryItem> GetTaxRates()
        {
            // Lines whose tax rate has ID 1 are left out. Grouping is by the rate's text, so two
            // rates that print the same are merged. Delivery lines are included, because this
            // reads Items, not ItemsSource.
            var query = Items.Where(c => c.TaxRate.ID != 1)
                    .GroupBy(c => new { Name = c.TaxRate.ToString() })
                    .Select(g => new PrintTemplateSummaryItem
                    {
                        Name = g.Key.Name,
                        Value = g.Sum(s => s.TaxAmount),
                        ValueFormat = g.Sum(s => s.TaxAmount).ToString(format, settings.GetCultureInfo)
                    });

            return query.ToList();
        }

        PrintTemplateSummaryItem GetTotal()
        {
            // Value is the document's stored total, not a sum of the lines. IsTotal marks this row
            // for the template.
            return new PrintTemplateSummaryItem
            {
                IsTotal = true,
                Name = textOnDocument.TotalSummary.ToString(),
                Value = Document.Total,
                ValueFormat = TotalFormat()
            };
        }

        /// <summary>
        /// Paid and balance come from the document's own figures, not from the line items.
        /// </summary>
        PrintTemplateSummaryItem GetPaid()
        {
            return new PrintTemplateSummaryItem
            {
                Name = textOnDocument.Paid.ToString(),
                Value = Document.Payments,
                ValueFormat = Document.Payments.ToString(format, settings.GetCultureInfo)
            };
        }

        PrintTemplateSummaryItem GetBalance()
        {
            return new PrintTemplateSummaryItem
            {
                Name = textOnDocument.BalanceDue.ToString(),
                Value = Document.Balance,
                ValueFormat = Document.Balance.ToString(format, settings.GetCultureInfo)
            };
        }

        /// <summary>
        /// The currency name takes precedence over the symbol when both are enabled. A total of
        /// 1500 in an English culture prints 1,500.00 followed by the currency name. With only the
        /// symbol enabled it uses C2, and otherwise plain N2.
        /// </summary>
        public string TotalFormat()
        {
            if (settings.DocumentSettings.ShowCurrencyName)
                return string.Format("{0} {1}", Document.Total.ToString("N2", settings.GetCultureInfo), settings.Configuration.CurrencyType.Name);

            if (settings.DocumentSettings.ShowCurrencySymbolInSummary)
                return Document.Total.ToString("C2", settings.GetCultureInfo);

            return Document.Total.ToString("N2", settings.GetCultureInfo);
        }
    }
}
