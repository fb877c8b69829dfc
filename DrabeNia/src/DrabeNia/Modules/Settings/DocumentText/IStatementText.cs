/*
 * Exposes the labels printed on an account statement as TextItem values. They cover the title, the
 * recipient, the date range, the balance, the invoice number text, and the headers of the date,
 * description, invoice date, invoice number, amount, payment and balance columns. An Items list
 * and SaveText go with them.
 */
using System.Collections.Generic;

namespace DrabeNia.Modules.Settings.DocumentText
{
    public interface IStatementText
    {
        /// <summary>
        /// Items is a separate List of TextItem kept beside the named properties.
        /// </summary>
        List<TextItem> Items { get; }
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
