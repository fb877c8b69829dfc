/*
 * Gathers the receipt-specific settings into one screen: its text items, its top and bottom
 * messages, its numbering, its document layout switches and whether receipts count in reports. The
 * constructor builds the child view models from the injected ReceiptSettings. Save then has each
 * child persist its own part.
 */
using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.ViewModel;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class ReceiptSettingsViewModel : ISettingsSave
    {
        #region Fields
        private IReceiptText receiptText;
        private readonly ISettings _settings;
        private ReceiptSettings receiptSettings;
        private bool isPurchaseVisible;
        private NumerationSettingsViewModel numerationSettings;
        private CustomizeSaleDocumentViewModel customizeDocument;
        private bool? includeReceiptInReports = null;

        #endregion

        #region Constructor
        /// <summary>
        /// The two IDocumentMessage parameters are told apart only by their Ninject Named bindings,
        /// "ReceiptTop" and "ReceiptBottom".
        /// </summary>
        public ReceiptSettingsViewModel(ReceiptSettings receiptSettings, IReceiptText invoiceText,
            [Named("ReceiptTop")] IDocumentMessage topMessage,
            [Named("ReceiptBottom")] IDocumentMessage bottomMessage,
            IRepository repository, ISettings settings)
        {
            this.receiptSettings = receiptSettings;
            this.receiptText = invoiceText;
            this.TopMessage = topMessage;
            this.BottomMessage = bottomMessage;
            _settings = settings;

            // Keeps only the text items whose Section is Receipt from the shared text source.
            this.Items = invoiceText.Items.Where(s => s.Section.Equals(Section.Receipt)).ToList();
            numerationSettings = new NumerationSettingsViewModel(receiptSettings, repository);
            // Initialises the numeration view for today's date before the view binds to it.
            numerationSettings.Change(System.DateTime.Today);
            customizeDocument = new CustomizeSaleDocumentViewModel(receiptSettings);
        }
        #endregion

        #region Properties
        public bool IsPurchaseSettings
        {
            // Returns the field's default of false, because nothing in this class assigns it.
            get { return isPurchaseVisible; }
        }

        public string ShowOnDocuments
        {
            get { return Properties.Resources.ShowOnReceipt; }
        }

        public List<TextItem> Items { get; set; }
        public IDocumentMessage TopMessage { get; set; }
        public IDocumentMessage BottomMessage { get; set; }
        public NumerationSettingsViewModel NumerationSettings
        {
            get { return numerationSettings; }
        }

        public CustomizeSaleDocumentViewModel CustomizeDocument
        {
            get { return customizeDocument; }
        }

        public bool IncludeReceiptInReports
        {
            get
            {
                if(!includeReceiptInReports.HasValue)
                {
                    includeReceiptInReports = _settings.Configuration.IncludeReceiptInReports;
                }

                return includeReceiptInReports.Value;
            }
            set
            {
                includeReceiptInReports = value;
            }
        }
        #endregion

        #region ISettings Interface

        public void Save()
        {
            // Reads through the property, so a value that was never read falls back to the
            // stored configuration.
            _settings.Configuration.IncludeReceiptInReports = IncludeReceiptInReports;
            // Each child persists its own data, and the report flag is written to configuration
            // first.
            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
            customizeDocument.Save();
            receiptText.SaveDocumentText();
            numerationSettings.Save();
        }

        #endregion
    }
}
