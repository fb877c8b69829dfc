/*
 * Supplies the text printed on documents as TextItem entries, with separate save calls for each
 * group. This covers title, number, date and purchase-order labels for invoices, quotations,
 * proformas and credit invoices, shared summary wording, statement wording, and item-table column
 * headers.
 */
using DrabeNia.Config.DocumentText;
using System.Collections.Generic;

namespace DrabeNia.Abstract
{
    public interface ITextOnDocument
    {
        /// <summary>
        /// Looks up a string by resource name instead of through a TextItem property.
        /// </summary>
        string GetString(string resourceName);

        List<TextItem> Items { get; }

        /// <summary>
        /// There is one save call per group, such as a document kind, the statement, the packing
        /// slip or the bank account.
        /// </summary>
        void SaveInvoice();

        void SaveQuotation();

        void SaveProforma();

        void SaveCreditInvoice();

        void SaveTextOnDocuments();

        void SaveStatement();

        void SavePackingSlip();

        void SaveBankAccount();

        TextItem InvoiceTitle { get; }

        TextItem InvoiceNumber { get; }

        TextItem InvoiceDate { get; }

        TextItem InvoicePurchaseOrder { get; }

        TextItem QuotationTitle { get; }

        TextItem QuotationNumber { get; }

        TextItem QuotationDate { get; }

        TextItem QuotationPurchaseOrder { get; }

        TextItem ProformaTitle { get; }

        TextItem ProformaNumber { get; }

        TextItem ProformaDate { get; }

        TextItem ProformaPurchaseOrder { get; }

        TextItem CreditInvoiceTitle { get; }

        TextItem CreditInvoiceNumber { get; }

        TextItem CreditInvoiceDate { get; }

        TextItem CreditInvoicePurchaseOrder { get; }

        /// <summary>
        /// Shared wording for the discount and totals, not tied to one document kind.
        /// </summary>
        TextItem DiscountName { get; }

        TextItem SubtotalSummary { get; }

        TextItem TotalSummary { get; }

        TextItem Paid { get; }

        TextItem BalanceDue { get; }

        /// <summary>
        /// Statement headings and the statement's column headers.
        /// </summary>
        TextItem StatementTitle { get; }

        TextItem StatementBalance { get; }

        TextItem StatementInvoiceNoText { get; }

        TextItem StatementInvoiceDateColumn { get; }

        TextItem StatementInvoiceNumberColumn { get; }

        TextItem StatementAmountColumn { get; }

        TextItem StatementPaymentColumn { get; }

        TextItem StatementBalanceColumn { get; }

        TextItem StatementDateColumn { get; }

        TextItem StatementDescriptionColumn { get; }

        /// <summary>
        /// Column headers of the item table printed on documents.
        /// </summary>
        TextItem RowNumberColumn { get; }

        TextItem ItemsColumn { get; }

        TextItem QuantityColumn { get; }

        TextItem UnitOfMeasureColumn { get; }

        TextItem UnitPriceColumn { get; }

        TextItem DiscountColumn { get; }

        TextItem TaxRateColumn { get; }

        TextItem TaxAmountColumn { get; }

        TextItem TotalAmountColumn { get; }
    }
}
