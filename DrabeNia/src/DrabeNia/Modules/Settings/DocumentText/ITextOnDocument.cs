/*
 * Gathers the labels used on sales documents into one contract. These include the item table
 * column headers, summary lines such as subtotal, total, paid and balance due, customer and
 * payment fields, the document header fields and the bank account details. Several names repeat
 * labels that IDocumentText and IBankAccountText expose separately. GetString fetches a text by
 * resource name, and SaveTextOnDocuments persists the set.
 */
using System.Collections.Generic;

namespace DrabeNia.Modules.Settings.DocumentText
{
    public interface ITextOnDocument
    {
        /// <summary>
        /// Items is a List of TextItem held next to the named properties.
        /// </summary>
        List<TextItem> Items { get; }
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
        /// <summary>
        /// The second and third tax columns have their own labels, matching the three tax rates in
        /// the configuration settings.
        /// </summary>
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

        /// <summary>
        /// Looks up a text by resource name rather than through one of the typed properties.
        /// </summary>
        string GetString(string resourceName);

        void SaveTextOnDocuments();
    }

}
