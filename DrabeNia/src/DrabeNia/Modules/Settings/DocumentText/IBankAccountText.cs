/*
 * Exposes the bank account labels used on documents as TextItem values, an Items list of TextItem
 * entries, and one call that saves them.
 */
using System.Collections.Generic;

namespace DrabeNia.Modules.Settings.DocumentText
{
    public interface IBankAccountText
    {
        TextItem BankAccountName { get; }
        TextItem BankAccountNumber { get; }
        TextItem BankMessage { get; }
        TextItem BankName { get; }
        List<TextItem> Items { get; }
        TextItem SortCode { get; }

        void SaveBankAccountText();
    }
}
