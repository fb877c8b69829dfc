/*
 * Contract for the full set of printable document labels: item-table column headers, summary lines
 * such as subtotal, total, balance due and previous balance, payment and address captions, and
 * customer details. It also carries header and bank labels with the same names as those in
 * IDocumentText and IBankAccountText. Each label is a TextItem; GetString looks up a string by
 * resource name, and SaveTextOnDocuments saves the set.
 */
using System.Collections.Generic;

namespace DrabeNia.Config.DocumentText
{
    public interface ITextOnDocument
    {
        /// <summary>
        /// Items is declared apart from the named labels, and nothing here says whether it holds
        /// them.
        /// </summary>
        System.Collections.Generic.List<TextItem> Items { get; }
        TextItem AmountColumn { get; }
        TextItem AmountInWords { get; }
        TextItem BalanceDue { get; }
        TextItem PreviousBalance { get; }
        TextItem BillingAddress { get; }
        TextItem DiscountColumn { get; }
        TextItem DueDate { get; }
        TextItem ItemsColumn { get; }
        TextItem Paid { get; }
        TextItem PaymentDays { get; }
        TextItem PaymentMethod { get; }
        TextItem PaymentTerm { get; }
        TextItem QuantityColumn { get; }
        TextItem RowNumberColumn { get; }
        TextItem CodeColumn { get; }
        TextItem Salesperson { get; }
        TextItem ShippingAddress { get; }
        TextItem SubtotalColumn { get; }
        TextItem SubtotalSummary { get; }
        TextItem TaxAmountColumn { get; }
        TextItem TaxRateColumn { get; }
        TextItem Tax2Column { get; }
        TextItem Tax3Column { get; }
        TextItem TotalAmountColumn { get; }
        TextItem TotalDueSummary { get; }
        TextItem TotalSummary { get; }
        TextItem UnitOfMeasureColumn { get; }
        TextItem UnitPriceColumn { get; }
        TextItem PercentColumn { get; }
        TextItem CustomerTaxNumber { get; }
        TextItem CustomerMobile { get; }
        TextItem DocumentDate { get; }
        TextItem DocumentNumber { get; }
        TextItem DocumentTitle { get; }
        TextItem PurchaseOrder { get; }
        TextItem BankAccountName { get; }
        TextItem BankAccountNumber { get; }
        TextItem BankMessage { get; }
        TextItem BankName { get; }
        TextItem SortCode { get; }

        string GetString(string resourceName);

        void SaveTextOnDocuments();
    }
}
