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
    /// Settings page for quotations, built the same way as the proforma page but with the Quote
    /// numeration and messages.
    /// </summary>
    public class QuotationSettingsViewModel : BaseViewModel, ISettingsSave
    {
        private readonly IViewModelLocator locator;
        private readonly IDocumentSettings documentSettings;
        private readonly INumeration numeration;
        private readonly ITextOnDocument documentText;
        private readonly IConfigurationSettings settings;

        private NumerationViewModel dataContextQuotation;
        private bool enableSummaryRow;

        public QuotationSettingsViewModel(
            IViewModelLocator locator,
            IDocumentSettings documentSettings,
            ITextOnDocument documentText,
            [Named("Quote")]
                INumeration numeration,
            IConfigurationSettings settings,
            [Named("QuotationTop")]
                IDocumentMessage topMessage,
            [Named("QuotationBottom")]
                IDocumentMessage bottomMessage)
        {
            this.locator = locator;
            this.numeration = numeration;
            this.documentSettings = documentSettings;
            this.documentText = documentText;
            this.settings = settings;

            this.TopMessage = topMessage;
            this.BottomMessage = bottomMessage;

            // Copied once and written back only by Save. The setter raises no change notification.
            this.enableSummaryRow = settings.EnableSummaryRowForQuotation;

            // Keeps only the texts in the Quote section, as a snapshot list.
            Items = documentText.Items.Where(s => s.Section == Section.Quote).ToList();
        }

        public List<TextItem> Items { get; set; }

        public IDocumentMessage TopMessage { get; set; }

        public IDocumentMessage BottomMessage { get; set; }

        public NumerationViewModel DataContextQuotation
        {
            get
            {
                if (dataContextQuotation == null)
                {
                    // Created on first read and bound to the Quote numeration.
                    dataContextQuotation = locator.Get<NumerationViewModel>("numeration", numeration);
                }
                return dataContextQuotation;
            }
        }

        public bool EnableSummaryRow
        {
            get { return enableSummaryRow; }
            set { enableSummaryRow = value; }
        }

        public void Save()
        {
            // Reads the field directly, so Save throws if DataContextQuotation was never read.
            documentSettings.QuotePrefix = dataContextQuotation.Prefix;
            // Stores the integer value of the format enum as text.
            documentSettings.QuoteNumerationFormat = ((int)dataContextQuotation.SelectedFormat.Format).ToString();

            settings.EnableSummaryRowForQuotation = enableSummaryRow;

            documentText.SaveQuotation();

            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
        }
    }
}
