/*
 * Contract for editable bank-account labels on documents: named TextItem entries, an Items list
 * and a method that saves them.
 */
namespace DrabeNia.Config.DocumentText
{
    public interface IBankAccountText
    {
        TextItem BankAccountName { get; }
        TextItem BankAccountNumber { get; }
        TextItem BankMessage { get; }
        TextItem BankName { get; }
        System.Collections.Generic.List<TextItem> Items { get; }
        TextItem SortCode { get; }

        void SaveBankAccountText();
    }
}
