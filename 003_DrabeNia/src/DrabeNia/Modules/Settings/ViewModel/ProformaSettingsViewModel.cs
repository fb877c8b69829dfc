using Ninject;
using DrabeNia.Abstract;
using DrabeNia.Config.DocumentMessages;
using DrabeNia.Config.DocumentText;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNia.Config.ViewModel
{
    /// <summary>
    /// Settings page for proformas: numbering, document texts, top and bottom messages and the
    /// summary-row flag.
    /// </summary>
    public class ProformaSettingsViewModel : BaseViewModel, ISettingsSave
    {
        private readonly IViewModelLocator locator;
        private readonly IDocumentSettings documentSettings;
        private readonly INumeration numeration;
        private readonly ITextOnDocument documentText;
        private readonly IConfigurationSettings settings;

        private NumerationViewModel dataContextProforma;
        private bool enableSummaryRow;

        public ProformaSettingsViewModel(
            IViewModelLocator locator,
            IDocumentSettings documentSettings,
            ITextOnDocument documentText,
            [Named("Proforma")]
                INumeration numeration,
            IConfigurationSettings settings,
            [Named("ProformaTop")]
                IDocumentMessage topMessage,
            [Named("ProformaBottom")]
                IDocumentMessage bottomMessage)
        {
            this.locator = locator;
            this.numeration = numeration;
            this.documentSettings = documentSettings;
            this.documentText = documentText;
            this.settings = settings;

            this.TopMessage = topMessage;
            this.BottomMessage = bottomMessage;

            // The flag is copied once here and written back only by Save, and because the setter
            // raises no change notification, bindings are not refreshed if the value is changed
            // from code.
            this.enableSummaryRow = settings.EnableSummaryRowForProforma;

            // Keeps only the texts in the Proforma section. ToList takes a snapshot, so items
            // added to documentText later are not shown.
            Items = documentText.Items.Where(s => s.Section == Section.Proforma).ToList();
        }

        public List<TextItem> Items { get; set; }

        public IDocumentMessage TopMessage { get; set; }

        public IDocumentMessage BottomMessage { get; set; }

        public NumerationViewModel DataContextProforma
        {
            get
            {
                if (dataContextProforma == null)
                {
                    // Created on first read through the locator and passed the proforma
                    // numeration.
                    dataContextProforma = locator.Get<NumerationViewModel>("numeration", numeration);
                }
                return dataContextProforma;
            }
        }

        public bool EnableSummaryRow
        {
            get { return enableSummaryRow; }
            set { enableSummaryRow = value; }
        }

        public void Save()
        {
            // Uses the field and not the property, so Save throws if DataContextProforma was never
            // read, for example if its view was never bound.
            documentSettings.ProformaPrefix = dataContextProforma.Prefix;
            // The format enum is stored as its integer value in text form.
            documentSettings.ProformaNumerationFormat = ((int)dataContextProforma.SelectedFormat.Format).ToString();

            settings.EnableSummaryRowForProforma = enableSummaryRow;

            documentText.SaveProforma();

            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
        }
    }
}
