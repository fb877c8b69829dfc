/*
 * Shows and edits the application's keyboard shortcuts. The constructor reads each action's stored
 * key and modifier strings from the settings' KeysSettings and converts them into Hotkey values.
 * It wraps each Hotkey in a HotkeyItem with a localized label and collects the twelve items in
 * Items for the view. ResetCommand replaces every item's Hotkey with one built from a newly
 * constructed KeysSettings. Save converts each Hotkey back to key and modifier strings on the
 * injected InputKeysViewModel, then calls Save on the keys settings. Edits live only in the
 * HotkeyItem objects until Save.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Modules.Settings.UserControls;
using DrabeNia.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class KeyboardSettingsViewModel : BaseViewModel, ISettingsSave
    {
        /// <summary>
        /// Taken from settings.KeysSettings once; read in the constructor and saved at the end of
        /// Save.
        /// </summary>
        private IKeysSettings _keysSettings;
        
        private HotkeyItem createNeInvoiceItem;

        private HotkeyItem createNewProformaItem;

        private HotkeyItem createNewQuotationItem;

        private HotkeyItem createNewCreditInvoiceItem;

        private HotkeyItem createNewPurchaseInvoieItem;

        private HotkeyItem createNewExpenseItem;

        private HotkeyItem createSimilarItem;

        private HotkeyItem addItemToInvoice;

        private HotkeyItem deleteItem;

        private HotkeyItem selectItem;

        private HotkeyItem saveItem;

        private HotkeyItem printDialogItem;

        /// <summary>
        /// Receives the string forms of the edited hotkeys in Save.
        /// </summary>
        private InputKeysViewModel viewModel;

        /// <summary>
        /// Holds the same HotkeyItem instances as the fields above. A change made to an item
        /// through the view is therefore seen by Save and ResetCommand, which go through the
        /// fields.
        /// </summary>
        private List<HotkeyItem> items = new List<HotkeyItem>();

        public KeyboardSettingsViewModel(ISettings settings, InputKeysViewModel viewModel)
        {
            this._keysSettings = settings.KeysSettings;
            this.viewModel = viewModel;

            // Each stored pair of key and modifier strings becomes a Hotkey via ConvertToInputKey
            // and ConvertToInputKeyModifier.
            Hotkey createNewInvoiceHotkey = new Hotkey(_keysSettings.CreateNewInvoiceKey.ConvertToInputKey(),
                _keysSettings.CreateNewInvoiceModifier.ConvertToInputKeyModifier());

            Hotkey createNewProformaHotKey = new Hotkey(_keysSettings.CreateNewProformaKey.ConvertToInputKey(),
               _keysSettings.CreateNewProformaModifier.ConvertToInputKeyModifier());

            Hotkey createNewQuotationHotKey = new Hotkey(_keysSettings.CreateNewQuotationKey.ConvertToInputKey(),
               _keysSettings.CreateNewQuotationModifier.ConvertToInputKeyModifier());

            Hotkey createNewCreditInvoiceHotkey = new Hotkey(_keysSettings.CreateNewCreditInvoiceKey.ConvertToInputKey(),
                _keysSettings.CreateNewCreditInvoiceModifier.ConvertToInputKeyModifier());

            Hotkey createNewPurchaseInvoiceHotkey = new Hotkey(_keysSettings.CreateNewPurchaseInvoiceKey.ConvertToInputKey(),
               _keysSettings.CreateNewPurchaseInvoiceModifier.ConvertToInputKeyModifier());

            Hotkey createNewExpenseHotkey = new Hotkey(_keysSettings.CreateNewExpenseKey.ConvertToInputKey(),
                _keysSettings.CreateNewExpenseModifier.ConvertToInputKeyModifier());
            
            Hotkey createSimilarHotkey = new Hotkey(_keysSettings.CreateSimilarKey.ConvertToInputKey(),
                _keysSettings.CreateSimilarModifier.ConvertToInputKeyModifier());

            Hotkey addItemHotkey = new Hotkey(_keysSettings.AddItemKey.ConvertToInputKey(),
               _keysSettings.AddItemModifier.ConvertToInputKeyModifier());

            Hotkey deleteItemHotkey = new Hotkey(_keysSettings.DeleteItemKey.ConvertToInputKey(),
               _keysSettings.DeleteItemModifier.ConvertToInputKeyModifier());

            Hotkey selectHotkey = new Hotkey(_keysSettings.SelectKey.ConvertToInputKey(),
               _keysSettings.SelectModifier.ConvertToInputKeyModifier());

            Hotkey saveHotkey = new Hotkey(_keysSettings.SaveKey.ConvertToInputKey(),
               _keysSettings.SaveModifier.ConvertToInputKeyModifier());

            Hotkey printDialogHotKey = new Hotkey(_keysSettings.PrintDialogKey.ConvertToInputKey(),
               _keysSettings.PrintDialogModifier.ConvertToInputKeyModifier());

            // Command holds the localized display text for the action, not an ICommand. The label
            // comes from MessageResources or Resources depending on the action.
            createNeInvoiceItem = new HotkeyItem { Command = MessageResources.Create_new_Invoice, Hotkey = createNewInvoiceHotkey };
            
            createNewProformaItem = new HotkeyItem { Command = MessageResources.Create_new_Proforma, Hotkey = createNewProformaHotKey };
            
            createNewQuotationItem = new HotkeyItem { Command = MessageResources.Create_new_Quote, Hotkey = createNewQuotationHotKey };

            createNewCreditInvoiceItem = new HotkeyItem { Command = MessageResources.Create_new_Credit_Invoice, Hotkey = createNewCreditInvoiceHotkey };

            createNewPurchaseInvoieItem = new HotkeyItem { Command = MessageResources.Create_new_Purchase_Invoice, Hotkey = createNewPurchaseInvoiceHotkey };

            createNewExpenseItem = new HotkeyItem { Command = MessageResources.Create_new_Expense, Hotkey = createNewExpenseHotkey };

            createSimilarItem = new HotkeyItem { Command = Resources.CreateSimilar, Hotkey = createSimilarHotkey };

            addItemToInvoice = new HotkeyItem { Command = MessageResources.AddItemToInvoice, Hotkey = addItemHotkey };

            deleteItem = new HotkeyItem { Command = Resources.DeleteItem, Hotkey = deleteItemHotkey };

            selectItem = new HotkeyItem { Command = Resources.Select, Hotkey = selectHotkey };

            saveItem = new HotkeyItem { Command = Resources.Save, Hotkey = saveHotkey };

            printDialogItem = new HotkeyItem { Command = Resources.Print, Hotkey = printDialogHotKey };

            // The order of these calls sets the row order in Items. Save and ResetCommand address
            // items through the fields, so this order does not affect them.
            items.Add(createNeInvoiceItem);
            items.Add(createNewProformaItem);
            items.Add(createNewQuotationItem);
            items.Add(createNewCreditInvoiceItem);
            items.Add(createNewPurchaseInvoieItem);
            items.Add(createNewExpenseItem);
            items.Add(createSimilarItem);
            items.Add(addItemToInvoice);
            items.Add(deleteItem);
            items.Add(selectItem);
            items.Add(saveItem);
            items.Add(printDialogItem);
        }

        /// <summary>
        /// Returns the same list instance every time. A plain List raises no collection
        /// notifications, so only per-item Hotkey changes reach the view, through HotkeyItem.
        /// </summary>
        public List<HotkeyItem> Items
        {
            get { return items; }
        }

        private ICommand resetCommand;

        public ICommand ResetCommand
        {
            get 
            {
                return resetCommand ?? (resetCommand = new RelayCommand(param =>
                    {
                        // A new KeysSettings supplies the values its own constructor sets, and
                        // those serve as the reset values. The stored keys settings are not
                        // changed until Save.
                        KeysSettings keysSettings = new KeysSettings();

                        // Assigning a new Hotkey goes through the HotkeyItem setter, which raises
                        // the change notification that refreshes the row.
                        createNeInvoiceItem.Hotkey = new Hotkey(keysSettings.CreateNewInvoiceKey.ConvertToInputKey(),
                        keysSettings.CreateNewInvoiceModifier.ConvertToInputKeyModifier());

                        createNewQuotationItem.Hotkey = new Hotkey(keysSettings.CreateNewQuotationKey.ConvertToInputKey(),
                               keysSettings.CreateNewQuotationModifier.ConvertToInputKeyModifier());

                        createNewProformaItem.Hotkey = new Hotkey(keysSettings.CreateNewProformaKey.ConvertToInputKey(),
                           keysSettings.CreateNewProformaModifier.ConvertToInputKeyModifier());

                        createNewCreditInvoiceItem.Hotkey = new Hotkey(keysSettings.CreateNewCreditInvoiceKey.ConvertToInputKey(),
                        keysSettings.CreateNewCreditInvoiceModifier.ConvertToInputKeyModifier());

                        createNewPurchaseInvoieItem.Hotkey = new Hotkey(keysSettings.CreateNewPurchaseInvoiceKey.ConvertToInputKey(),
                        keysSettings.CreateNewPurchaseInvoiceModifier.ConvertToInputKeyModifier());

                        createNewExpenseItem.Hotkey = new Hotkey(keysSettings.CreateNewExpenseKey.ConvertToInputKey(),
                        keysSettings.CreateNewExpenseModifier.ConvertToInputKeyModifier());

                        createSimilarItem.Hotkey = new Hotkey(keysSettings.CreateSimilarKey.ConvertToInputKey(),
                        keysSettings.CreateSimilarModifier.ConvertToInputKeyModifier());

                        addItemToInvoice.Hotkey = new Hotkey(keysSettings.AddItemKey.ConvertToInputKey(),
                        keysSettings.AddItemModifier.ConvertToInputKeyModifier());

                        deleteItem.Hotkey = new Hotkey(keysSettings.DeleteItemKey.ConvertToInputKey(),
                        keysSettings.DeleteItemModifier.ConvertToInputKeyModifier());

                        selectItem.Hotkey = new Hotkey(keysSettings.SelectKey.ConvertToInputKey(),
                        keysSettings.SelectModifier.ConvertToInputKeyModifier());

                        saveItem.Hotkey = new Hotkey(keysSettings.SaveKey.ConvertToInputKey(),
                        keysSettings.SaveModifier.ConvertToInputKeyModifier());

                        printDialogItem.Hotkey = new Hotkey(keysSettings.PrintDialogKey.ConvertToInputKey(),
                        keysSettings.PrintDialogModifier.ConvertToInputKeyModifier());
                    }
                    ));
            }
        }
                
        public void Save()
        {
            // Key and Modifiers are turned back into text with ToString, the reverse of the
            // ConvertToInputKey and ConvertToInputKeyModifier calls in the constructor. Each
            // action's pair must keep going to the property names it was read from.
            viewModel.CreateNewInvoiceKey = createNeInvoiceItem.Hotkey.Key.ToString();
            viewModel.CreateNewInvoiceModifier = createNeInvoiceItem.Hotkey.Modifiers.ToString();

            viewModel.CreateNewProformaKey = createNewProformaItem.Hotkey.Key.ToString();
            viewModel.CreateNewProformaModifier = createNewProformaItem.Hotkey.Modifiers.ToString();

            viewModel.CreateNewQuotationKey = createNewQuotationItem.Hotkey.Key.ToString();
            viewModel.CreateNewQuotationModifier = createNewQuotationItem.Hotkey.Modifiers.ToString();

            viewModel.CreateNewCreditInvoiceKey = createNewCreditInvoiceItem.Hotkey.Key.ToString();
            viewModel.CreateNewCreditInvoiceModifier = createNewCreditInvoiceItem.Hotkey.Modifiers.ToString();

            viewModel.CreateNewPurchaseInvoiceKey = createNewPurchaseInvoieItem.Hotkey.Key.ToString();
            viewModel.CreateNewPurchaseInvoiceModifier = createNewPurchaseInvoieItem.Hotkey.Modifiers.ToString();

            viewModel.CreateNewExpenseKey = createNewExpenseItem.Hotkey.Key.ToString();
            viewModel.CreateNewExpenseModifier = createNewExpenseItem.Hotkey.Modifiers.ToString();

            viewModel.CreateSimilarKey = createSimilarItem.Hotkey.Key.ToString();
            viewModel.CreateSimilarModifier = createSimilarItem.Hotkey.Modifiers.ToString();

            viewModel.AddItemKey = addItemToInvoice.Hotkey.Key.ToString();
            viewModel.AddItemModifier = addItemToInvoice.Hotkey.Modifiers.ToString();

            viewModel.DeleteItemKey = deleteItem.Hotkey.Key.ToString();
            viewModel.DeleteItemModifier = deleteItem.Hotkey.Modifiers.ToString();

            viewModel.SelectKey = selectItem.Hotkey.Key.ToString();
            viewModel.SelectModifier = selectItem.Hotkey.Modifiers.ToString();

            viewModel.SaveKey = saveItem.Hotkey.Key.ToString();
            viewModel.SaveModifier = saveItem.Hotkey.Modifiers.ToString();

            viewModel.PrintDialogKey = printDialogItem.Hotkey.Key.ToString();
            viewModel.PrintDialogModifier = printDialogItem.Hotkey.Modifiers.ToString();

            // Called only after all twelve pairs have been assigned on viewModel.
            _keysSettings.Save();
        }
    }

    /// <summary>
    /// One row of the shortcut list: a label plus a Hotkey whose setter notifies the view, which is
    /// how the replacements made by ResetCommand appear on screen.
    /// </summary>
    public class HotkeyItem : BaseViewModel
    {
        private Hotkey hotkey;

        public string Command { get; set; }

        public Hotkey Hotkey
        {
            get { return hotkey; }
            set
            {
                hotkey = value;
                OnPropertyChanged(nameof(Hotkey));
            }
        }
    }
}
