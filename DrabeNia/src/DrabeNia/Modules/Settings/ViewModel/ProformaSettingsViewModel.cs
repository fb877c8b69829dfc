/*
 * Gathers the proforma document options for one settings page and writes them back together. The
 * constructor reads the summary-row flag from configuration and keeps only the text items in the
 * proforma section. It builds the numbering and customization sub-view-models from the same
 * ProformaSettings object, and receives the top and bottom messages by injection name. Edits made
 * through the properties stay in memory until Save pushes the flag back to configuration and then
 * has each part persist itself.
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
    public class ProformaSettingsViewModel : BaseViewModel, ISettingsSave
    {
        private readonly IProformaText documentText;
        private readonly IConfigurationSettings settings;

        private NumerationSettingsViewModel dataContextProforma;
        private CustomizeSaleDocumentViewModel customizeDocument;
        private bool enableSummaryRow;

        public ProformaSettingsViewModel(
            ProformaSettings proformaSettings,
            IProformaText documentText,
            IConfigurationSettings settings,
            [Named("ProformaTop")]
                IDocumentMessage topMessage,
            [Named("ProformaBottom")]
                IDocumentMessage bottomMessage,
            IRepository repository)
        {
            this.documentText = documentText;
            this.settings = settings;

            this.TopMessage = topMessage;
            this.BottomMessage = bottomMessage;

            // Copied into a field so that toggling EnableSummaryRow leaves configuration untouched
            // until Save runs.
            this.enableSummaryRow = settings.EnableSummaryRowForProforma;

            // ToList produces a separate list, so items added to documentText.Items afterwards do
            // not show up here.
            Items = documentText.Items.Where(s => s.Section == Section.Proforma).ToList();

            // Numbering is set up for today's date so the preview shows the next proforma number.
            dataContextProforma = new NumerationSettingsViewModel(proformaSettings, repository);
            dataContextProforma.Change(System.DateTime.Today);
            // Shares the same proformaSettings instance as the numbering view-model above.
            customizeDocument = new CustomizeSaleDocumentViewModel(proformaSettings);
        }

        public List<TextItem> Items { get; set; }

        public IDocumentMessage TopMessage { get; set; }

        public IDocumentMessage BottomMessage { get; set; }

        public NumerationSettingsViewModel NumerationSettings
        {
            get { return dataContextProforma; }
        }

        public CustomizeSaleDocumentViewModel CustomizeDocument
        {
            get { return customizeDocument; }
        }

        public bool EnableSummaryRow
        {
            get { return enableSummaryRow; }
            // Raises no change notification, so the UI is not told when code, rather than a
            // binding, changes this value.
            set { enableSummaryRow = value; }
        }

        public void Save()
        {
            // Steps run one after another with no error handling, so an exception in any step
            // skips every save after it; numbering is saved last.
            settings.EnableSummaryRowForProforma = enableSummaryRow;

            documentText.SaveDocumentText();

            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
            customizeDocument.Save();
            dataContextProforma.Save();
        }
    }
}
