/*
 * Contract for account-statement labels: the title, recipient, date range and balance, the
 * invoice-number text, and column headers for dates, descriptions, invoice numbers, amounts,
 * payments and balances. Each is a TextItem, Items is a separate list, and SaveText saves them.
 */
namespace DrabeNia.Config.DocumentText
{
    public interface IStatementText
    {
        System.Collections.Generic.List<TextItem> Items { get; }
        TextItem StatementAmountColumn { get; }
        TextItem StatementBalance { get; }
        TextItem StatementBalanceColumn { get; }
        TextItem StatementDateColumn { get; }
        TextItem StatementDateFrom { get; }
        TextItem StatementDateTo { get; }
        TextItem StatementDescriptionColumn { get; }
        TextItem StatementInvoiceDateColumn { get; }
        TextItem StatementInvoiceNoText { get; }
        TextItem StatementInvoiceNumberColumn { get; }
        TextItem StatementPaymentColumn { get; }
        TextItem StatementTitle { get; }
        TextItem StatementTo { get; }

        void SaveText();
    }
}
