/*
 * Builds the data a packing slip print template binds to for a sale document. The constructor
 * copies the title, number, address label and purchase order from the document and text settings,
 * then picks the text and customization settings that match the document type. ItemsSource lazily
 * lists the sale's product lines, leaving out products that have a custom fee. The overridden
 * flags let packing-slip settings decide which header parts appear.
 */
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Modules.Sales;
using DrabeNia.Shared;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNia.Print.ViewModel
{
    public class PackingSlipTemplateViewModel : BasePrintTemplateViewModel
    {
        private IPackingSlipText packingSlipText;
        /// <summary>
        /// Cached result of ItemsSource; stays null until it is first read while a Document is set.
        /// </summary>
        private List<PrintTemplateItem> items;

        public PackingSlipTemplateViewModel(ISaleDocument document, ISettings settings, IRepository repository,
            IPaths paths,
            IPackingSlipText packingSlipText, ISession session, IViewModelLocator locator,
            ITextOnDocument textOnDocument) : base(settings, repository, paths, session)
        {
            Document = document;
            this.packingSlipText = packingSlipText;
            DocumentTitle = packingSlipText.PackingSlipTitle.ToString();
            DocumentNumber = Document.Number;
            BillingAddressName = textOnDocument.BillingAddress.ToString();
            PurchaseOrder = document.PurchaseOrder;
            DocumentText = locator.Get<IInvoiceText>();
            // The purchase-order label is read from the invoice text before DocumentText is
            // replaced by type below, so it comes from the invoice text for every document type.
            PurchaseOrderTextField = DocumentText.PurchaseOrder.ToString();
            BusinessDetails = locator.Get<BusinessDetails>();
            
            // Proforma, quotation, credit invoice and receipt each get their own text and
            // settings; any other type falls back to the invoice text and settings.
            if (document.DocumentType == DocumentType.Proforma)
            {
                DocumentText = locator.Get<IProformaText>();
                CustomizeDocument = locator.Get<ProformaSettings>();
            }
            else if (document.DocumentType == DocumentType.Quotation)
            {
                DocumentText = locator.Get<IQuotationText>();
                CustomizeDocument = locator.Get<QuotationSettings>();
            }
            else if (document.DocumentType == DocumentType.CreditInvoice)
            {
                DocumentText = locator.Get<ICreditInvoiceText>();
                CustomizeDocument = locator.Get<CreditInvoiceSettings>();
            }
            else if (document.DocumentType == DocumentType.Receipt)
            {
                DocumentText = locator.Get<IReceiptText>();
                CustomizeDocument = locator.Get<ReceiptSettings>();
            }
            else
            {
                DocumentText = locator.Get<IInvoiceText>();
                CustomizeDocument = locator.Get<InvoiceSettings>();
            }
        }

        public List<PrintTemplateItem> ItemsSource
        {
            get
            {
                // The list is built only once. While Document is null it returns null and tries
                // again on the next read, and later repository changes are not picked up.
                if (items == null && Document != null)
                {
                    int i = 0;
                    // This left outer join matches sale lines to custom fees on ProductId, and the
                    // filter keeps this sale's lines whose product has no fee (f == null). The
                    // counter numbers rows in output order, so lines A, B (has a fee) and C become
                    // A=1 and C=2.
                    items = repository.SaleDetailRepository.Collection.GroupJoin(repository.CustomFeeRepository.Collection,
                        d => d.ProductId,
                        f => f.ProductId,
                        (d, temp) => new { d, temp })
                        .SelectMany(c => c.temp.DefaultIfEmpty(),
                        (c, f) => new { c, f })
                        .Where(c => c.c.d.SaleId == Document.Id && c.f == null)
                        .Select(c => new PrintTemplateItem
                        {
                            RowNumber = ++i,
                            Name = c.c.d.ProductName,
                            Description = c.c.d.Description,
                            Quantity = c.c.d.Quantity
                        })
                        .ToList();
                }

                return items;
            }
        }

        /// <summary>
        /// The base value is replaced by the packing-slip due-date setting.
        /// </summary>
        public override bool DisplayDueDate
        {
            get
            {
                return Settings.ShowOnPackingSlipDueDate;
            }
        }

        public override bool ShowDocumentMessage
        {
            get
            {
                // The message shows only when the base rule allows it and the packing-slip setting
                // also enables it.
                if (base.ShowDocumentMessage && Settings.ShowOnPackingSlipInvoiceMessage)
                {
                    return true;
                }

                return false;
            }
        }

        public override bool ShowPurchaseOrder
        {
            get
            {
                return Settings.ShowOnPackingSlipPurchaseOrder;
            }
        }
    }
}
