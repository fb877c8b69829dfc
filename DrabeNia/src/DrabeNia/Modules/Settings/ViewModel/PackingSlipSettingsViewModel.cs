/*
 * Keeps the packing-slip settings while they are edited, drawing from three sources. Text items
 * filtered to Section.PackingSlip come from IPackingSlipText, the title and message from
 * IDocumentSettings, and six show flags from IConfigurationSettings. The message is copied in the
 * constructor, while the title and each flag are read on their first get and cached in backing
 * fields. Save first asks the text source to save its text, then copies the title, message and
 * every flag back. Flags that were never read are fetched from settings by their getters during
 * Save, so they are written back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Modules.Settings.DocumentText;

namespace DrabeNia.Modules.Settings.ViewModel
{
    /// <summary>
    /// ViewModel for packing slip settings.
    /// </summary>
    public class PackingSlipSettingsViewModel : Core.BaseViewModel, ISettingsSave
    {
        private IDocumentSettings documentSettings;
        private IPackingSlipText packingSlipText;
        private IConfigurationSettings _settings;
        private string packingSlipTitle;
        private string message;
        /// <summary>
        /// Null means the flag has not been read yet; the getter then loads it from settings.
        /// </summary>
        private bool? showRowNumberColumn;
        public bool? showDueDate;
        private bool? showDescriptionColumn;
        private bool? showInvoiceMessage;
        private bool? showPurchaseOrder;
        private bool? showOnPackingSlipTotalRow;

        /// <summary>
        /// ViewModel for packing slip settings.
        /// </summary>
        /// <param name="documentSettings"></param>
        /// <param name="textOnDocument"></param>
        /// <param name="settings"></param>
        public PackingSlipSettingsViewModel(IDocumentSettings documentSettings, IPackingSlipText textOnDocument, IConfigurationSettings settings)
        {
            this.documentSettings = documentSettings;
            this.packingSlipText = textOnDocument;
            this._settings = settings;

            // ToList builds a new list, so adding or removing entries in Items does not change
            // textOnDocument.Items.
            Items = textOnDocument.Items.Where(s => s.Section == Section.PackingSlip).ToList();
            message = documentSettings.PackingSlipMessage;
        }

        /// <summary>
        /// Items to show on packing slips.
        /// </summary>
        public List<DocumentText.TextItem> Items { get; set; }

        /// <summary>
        /// Title of packing slips.
        /// </summary>
        public string PackingSlipTitle
        {
            get
            {
                // An empty title counts as unset, so a title cleared by the user is reloaded from
                // documentSettings on the next get. Save then writes back the stored title rather
                // than an empty one.
                if (string.IsNullOrEmpty(packingSlipTitle))
                {
                    packingSlipTitle = documentSettings.PackingSlipTitle;
                }
                return packingSlipTitle;
            }
            set
            {
                packingSlipTitle = value;
                OnPropertyChanged(nameof(PackingSlipTitle));
            }
        }

        /// <summary>
        /// Message on packing slips.
        /// </summary>
        public string PackingSlipMessage
        {
            get { return message; }
            set
            {
                message = value;
                OnPropertyChanged(nameof(PackingSlipMessage));
            }
        }

        /// <summary>
        /// Show on packing slip row number column.
        /// </summary>
        public bool ShowRowNumberColumn
        {
            get
            {
                // The stored flag is read on the first get only. After that, the cached value or
                // the user's set value is returned until Save.
                if (showRowNumberColumn == null)
                {
                    showRowNumberColumn = _settings.ShowOnPackingSlipRowNumberColumn;
                }
                return showRowNumberColumn.Value;
            }
            set { showRowNumberColumn = value; }
        }

        /// <summary>
        /// Show on the packing slip due date.
        /// </summary>
        public bool ShowDueDate
        {
            get
            {
                if (showDueDate == null)
                {
                    // Same pattern as ShowRowNumberColumn. The field is public, so code outside
                    // this class can also set it back to null to force a reload.
                    showDueDate = _settings.ShowOnPackingSlipDueDate;
                }
                return showDueDate.Value;
            }
            set { showDueDate = value; }
        }

        /// <summary>
        /// Show on the packing slip the description column
        /// </summary>
        public bool ShowDescriptionColumn
        {
            get
            {
                if (showDescriptionColumn == null)
                {
                    // The description-column flag is loaded once from settings and then kept in
                    // the field.
                    showDescriptionColumn = _settings.ShowOnPackingSlipDescriptionColumn;
                }
                return showDescriptionColumn.Value;
            }
            set { showDescriptionColumn = value; }
        }

        /// <summary>
        /// Show on the packing slip the invoice message.
        /// </summary>
        public bool ShowInvoiceMessage
        {
            get
            {
                if (showInvoiceMessage == null)
                {
                    // The invoice-message flag is loaded once from settings and then kept in the
                    // field.
                    showInvoiceMessage = _settings.ShowOnPackingSlipInvoiceMessage;
                }
                return showInvoiceMessage.Value;
            }
            set { showInvoiceMessage = value; }
        }

        /// <summary>
        /// Show on the packing slip the purchase order number.
        /// </summary>
        public bool ShowPurchaseOrder
        {
            get
            {
                if (showPurchaseOrder == null)
                {
                    // The purchase-order flag is loaded once from settings and then kept in the
                    // field.
                    showPurchaseOrder = _settings.ShowOnPackingSlipPurchaseOrder;
                }
                return showPurchaseOrder.Value;
            }
            set { showPurchaseOrder = value; }
        }

        /// <summary>
        /// Show on the packing slip the total row.
        /// </summary>
        public bool ShowOnPackingSlipTotalRow
        {
            get
            {
                if (showOnPackingSlipTotalRow == null)
                {
                    // The total-row flag is loaded once from settings and then kept in the field.
                    showOnPackingSlipTotalRow = _settings.ShowOnPackingSlipTotalRow;
                }
                return showOnPackingSlipTotalRow.Value;
            }
            set { showOnPackingSlipTotalRow = value; }
        }

        /// <summary>
        /// Save setting changes.
        /// </summary>
        public void Save()
        {
            // Changes made to the entries in Items are saved through packingSlipText. Everything
            // after this line is copied property by property.
            packingSlipText.SaveText();
            // Going through the getter means an empty title is replaced by the stored one before
            // it is written.
            documentSettings.PackingSlipTitle = PackingSlipTitle;
            documentSettings.PackingSlipMessage = PackingSlipMessage;
            // Each flag getter either returns the cached value or loads it from the same setting
            // it is about to be written to. An untouched flag therefore round-trips with no
            // change.
            _settings.ShowOnPackingSlipRowNumberColumn = ShowRowNumberColumn;
            _settings.ShowOnPackingSlipDueDate = ShowDueDate;
            _settings.ShowOnPackingSlipDescriptionColumn = ShowDescriptionColumn;
            _settings.ShowOnPackingSlipInvoiceMessage = ShowInvoiceMessage;
            _settings.ShowOnPackingSlipPurchaseOrder = ShowPurchaseOrder;
            _settings.ShowOnPackingSlipTotalRow = ShowOnPackingSlipTotalRow;
        }
    }
}
