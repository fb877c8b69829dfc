/*
 * Declares the keyboard shortcut settings. Each action has a Key string and a Modifier string,
 * both readable and writable, and Save persists the current values.
 */
using System;

namespace DrabeNia.Modules
{
    public interface IKeysSettings
    {
        /// <summary>
        /// Each Key property pairs with the Modifier property that follows it. Both are plain
        /// strings, so nothing here checks that they name a real key or modifier.
        /// </summary>
        String AddItemKey { get; set; }
        String AddItemModifier { get; set; }
        String DeleteItemKey { get; set; }
        String DeleteItemModifier { get; set; }
        String CreateNewExpenseKey { get; set; }
        String CreateNewExpenseModifier { get; set; }
        String CreateNewPurchaseInvoiceKey { get; set; }
        String CreateNewPurchaseInvoiceModifier { get; set; }
        String CreateNewCreditInvoiceKey { get; set; }
        String CreateNewCreditInvoiceModifier { get; set; }
        String CreateNewInvoiceKey { get; set; }
        String CreateNewInvoiceModifier { get; set; }
        String CreateNewProformaKey { get; set; }
        String CreateNewProformaModifier { get; set; }
        String CreateNewQuotationKey { get; set; }
        String CreateNewQuotationModifier { get; set; }
        String CreateSimilarKey { get; set; }
        String CreateSimilarModifier { get; set; }
        String PrintDialogKey { get; set; }
        String PrintDialogModifier { get; set; }
        String SaveKey { get; set; }
        String SaveModifier { get; set; }
        String SelectKey { get; set; }
        String SelectModifier { get; set; }

        /// <summary>
        /// Setting a property and persisting it are separate steps: callers change the properties
        /// and then call Save.
        /// </summary>
        void Save();
    }
}
