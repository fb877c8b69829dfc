/*
 * Backs the credit invoice settings. It holds the CreditInvoice-section text items, a top and a
 * bottom document message, and a numeration view model. The CreditNumerationLinkedToInvoice flag
 * in documentSettings decides whether that view model is built over the invoice numeration or the
 * credit invoice numeration. Changing the flag writes it to documentSettings at once and rebuilds
 * the view model. Save copies the prefix and format only when credit numbering is separate, then
 * saves the text items and both messages.
 */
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
    public class CreditInvoiceSettingsViewModel : BaseViewModel, ISettingsSave
    {
        IViewModelLocator locator;
        IDocumentSettings documentSettings;
        INumeration creditNumeration;
        INumeration invoiceNumeration;
        ITextOnDocument documentText;
        IConfigurationSettings settings;

        public CreditInvoiceSettingsViewModel(IViewModelLocator locator, IDocumentSettings documentSettings, ITextOnDocument documentText, [Named("CreditInvoiceNumeration")] INumeration creditNumeration, [Named("Invoice")] INumeration invoiceNumeration, IConfigurationSettings settings, [Named("CreditInvoiceTop")] IDocumentMessage topMessage, [Named("CreditInvoiceBottom")] IDocumentMessage bottomMessage)
        {
            this.locator = locator;
            this.creditNumeration = creditNumeration;
            this.invoiceNumeration = invoiceNumeration;
            this.documentSettings = documentSettings;
            this.documentText = documentText;
            this.settings = settings;

            TopMessage = topMessage;
            BottomMessage = bottomMessage;
            Items = documentText.Items.Where(s => s.Section == Section.CreditInvoice).ToList();

            // The numeration view model is set up during construction, so DataContextCreditInvoice
            // is never null afterwards. This call also loads the cached flag from
            // documentSettings.
            ChangeNumeration();
        }

        public List<TextItem> Items { get; set; }
        public IDocumentMessage TopMessage { get; set; }
        public IDocumentMessage BottomMessage { get; set; }

        private NumerationViewModel dataContextCreditInvoice;
        public NumerationViewModel DataContextCreditInvoice
        {
            get { return dataContextCreditInvoice; }
            set
            {
                dataContextCreditInvoice = value;
                OnPropertyChanged("DataContextCreditInvoice");
            }
        }

        private void ChangeNumeration()
        {
            if (CreditNumerationLinkedToInvoice)
            {
                // The chosen numeration is passed to the locator as the "numeration" argument, and
                // a new view model is obtained over it.
                DataContextCreditInvoice = locator.Get<NumerationViewModel>("numeration", invoiceNumeration);
            }
            else
            {
                DataContextCreditInvoice = locator.Get<NumerationViewModel>("numeration", creditNumeration);
            }
        }

        /// <summary>
        /// A null value means the flag has not been read yet; the getter fills it from
        /// documentSettings on first read.
        /// </summary>
        private bool? creditNumerationLinkedToInvoice;
        public bool CreditNumerationLinkedToInvoice
        {
            get
            {
                if (!creditNumerationLinkedToInvoice.HasValue)
                {
                    creditNumerationLinkedToInvoice = documentSettings.CreditNumerationLinkedToInvoice;
                }
                return creditNumerationLinkedToInvoice.Value;
            }
            set
            {
                // The cache and documentSettings are updated before the view model is rebuilt,
                // because ChangeNumeration reads the flag through the getter.
                creditNumerationLinkedToInvoice = value;
                documentSettings.CreditNumerationLinkedToInvoice = value;
                ChangeNumeration();
                OnPropertyChanged("CreditNumerationLinkedToInvoice");
            }
        }

        #region ISettingsSave implemenation
        public void Save()
        {
            // When credit numbering is linked, the view model is built over the invoice
            // numeration, so its prefix and format are not copied into the credit invoice
            // settings.
            if (!CreditNumerationLinkedToInvoice)
            {
                documentSettings.CreditInvoicePrefix = dataContextCreditInvoice.Prefix;
                // The format is stored as the enum's integer value in text; for example, a value
                // of 2 is stored as "2". If SelectedFormat is null, this line throws
                // NullReferenceException.
                documentSettings.CreditInvoiceNumerationFormat = ((int)dataContextCreditInvoice.SelectedFormat.Format).ToString();
            }

            // The text items and both document messages are saved whether or not numbering is
            // linked.
            documentText.SaveCreditInvoice();
            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
        }
        #endregion
    }
}
