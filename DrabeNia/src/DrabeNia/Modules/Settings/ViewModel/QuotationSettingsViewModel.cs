/*
 * Collects the quotation document options shown on one settings page and saves them as a unit. On
 * construction it copies the quotation summary-row flag from configuration, filters the shared
 * text items down to the quotation section, and creates numbering and customization view-models
 * over a single QuotationSettings object. The top and bottom messages are chosen by injection
 * name. Nothing reaches storage until Save writes the flag to configuration and then calls each
 * component's own save.
 */
using Ninject;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.ViewModel;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class QuotationSettingsViewModel : BaseViewModel, ISettingsSave
    {
        private readonly IQuotationText documentText;
        private readonly IConfigurationSettings settings;

        private NumerationSettingsViewModel dataContextQuotation;
        private CustomizeSaleDocumentViewModel customizeDocument;
        private bool enableSummaryRow;

        public QuotationSettingsViewModel(
            QuotationSettings quotationSettings,
            IQuotationText documentText,
            IConfigurationSettings settings,
            [Named("QuotationTop")]
                IDocumentMessage topMessage,
            [Named("QuotationBottom")]
                IDocumentMessage bottomMessage,
            IRepository repository)
        {
            this.documentText = documentText;
            this.settings = settings;

            this.TopMessage = topMessage;
            this.BottomMessage = bottomMessage;

            // Held locally so that changes made through EnableSummaryRow take effect only when
            // Save writes them back.
            this.enableSummaryRow = settings.EnableSummaryRowForQuotation;

            // The filter result is materialized into its own list, so it does not track later
            // changes to the source collection.
            Items = documentText.Items.Where(s => s.Section == Section.Quotation).ToList();

            // Numbering is set up for today's date so the preview shows the next quotation number.
            dataContextQuotation = new NumerationSettingsViewModel(quotationSettings, repository);
            dataContextQuotation.Change(System.DateTime.Today);
            // Uses the same quotationSettings object that the numbering view-model was given.
            customizeDocument = new CustomizeSaleDocumentViewModel(quotationSettings);
        }

        public List<TextItem> Items { get; set; }

        public IDocumentMessage TopMessage { get; set; }

        public IDocumentMessage BottomMessage { get; set; }

        public NumerationSettingsViewModel NumerationSettings
        {
            get { return dataContextQuotation; }
        }

        public CustomizeSaleDocumentViewModel CustomizeDocument
        {
            get { return customizeDocument; }
        }

        public bool EnableSummaryRow
        {
            get { return enableSummaryRow; }
            // Only stores the value; no property-change event is raised here.
            set { enableSummaryRow = value; }
        }

        public void Save()
        {
            // Each call runs in sequence without a try block, so a failure in one step stops all
            // the later saves; numbering comes last.
            settings.EnableSummaryRowForQuotation = enableSummaryRow;

            documentText.SaveDocumentText();

            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
            customizeDocument.Save();
            dataContextQuotation.Save();
        }
    }
}
