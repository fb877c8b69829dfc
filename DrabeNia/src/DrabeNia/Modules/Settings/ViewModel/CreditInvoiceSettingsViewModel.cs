/*
 * Gathers the credit invoice settings screen: the document text, the top and bottom messages, the
 * layout options and the numbering. Numbering comes either from the invoice settings or from the
 * credit invoice settings, depending on whether credit numbering is linked to invoices. Toggling
 * that link rebuilds the numbering view model and tells the view to rebind. Save asks each part to
 * save itself in turn.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Properties;
using DrabeNia.ViewModel;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class CreditInvoiceSettingsViewModel : BaseViewModel, ISettingsSave
    {
        private readonly CreditInvoiceSettings creditInvoiceSettings;
        private readonly InvoiceSettings invoiceSettings;
        private readonly ICreditInvoiceText creditInvoiceText;
        private readonly IRepository repository;
        private readonly bool isPurchaseVisible;
        private NumerationSettingsViewModel numerationSettings;
        private readonly CustomizeSaleDocumentViewModel customizeDocumentViewModel;
        private bool? creditNumerationLinkedToInvoice;

        public CreditInvoiceSettingsViewModel(ICreditInvoiceText documentText, CreditInvoiceSettings creditInvoiceSettings, InvoiceSettings invoiceSettings, ISettings settings, [Ninject.Named("CreditInvoiceTop")] IDocumentMessage topMessage, [Ninject.Named("CreditInvoiceBottom")] IDocumentMessage bottomMessage,
            IRepository repository)
        {
            this.creditInvoiceSettings = creditInvoiceSettings;
            this.invoiceSettings = invoiceSettings;
            this.creditInvoiceText = documentText;
            TopMessage = topMessage;
            BottomMessage = bottomMessage;
            this.repository = repository;

            // Only text items in the credit invoice section are exposed, out of all the items the
            // text service provides.
            Items = documentText.Items.Where(s => s.Section == Section.CreditInvoice).ToList();

            customizeDocumentViewModel = new CustomizeSaleDocumentViewModel(creditInvoiceSettings);
            // Runs after creditInvoiceSettings is assigned, because the linked flag it reads is
            // loaded from those settings.
            ChangeNumeration();
        }

        public bool IsPurchaseSettings
        {
            get { return isPurchaseVisible; }
        }

        public string ShowOnDocuments
        {
            get { return Resources.ShowOnCreditInvoice; }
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
            get { return customizeDocumentViewModel; }
        }

        private void ChangeNumeration()
        {
            // When linked, credit invoices use the invoice numbering settings. Otherwise they use
            // their own.
            if (CreditNumerationLinkedToInvoice)
            {
                numerationSettings =
                    new NumerationSettingsViewModel(invoiceSettings, repository);
            }
            else
            {
                numerationSettings =
                    new NumerationSettingsViewModel(creditInvoiceSettings, repository);
            }

            // The numbering view model is given today's date after each rebuild, so both branches
            // start from the same date.
            numerationSettings.Change(System.DateTime.Today);
        }

        public bool CreditNumerationLinkedToInvoice
        {
            get
            {
                // The flag is read from the settings on first access, and the cached value is used
                // after that.
                if (!creditNumerationLinkedToInvoice.HasValue)
                    creditNumerationLinkedToInvoice = creditInvoiceSettings.CreditNumerationLinkedToInvoice;

                return creditNumerationLinkedToInvoice.Value;
            }
            set
            {
                // The cache and the settings object are both updated before the rebuild, because
                // ChangeNumeration reads the flag through this property.
                creditNumerationLinkedToInvoice = value;
                creditInvoiceSettings.CreditNumerationLinkedToInvoice = value;
                ChangeNumeration();
                // NumerationSettings now returns a new instance, so the view must be told to
                // rebind to it.
                OnPropertyChanged("NumerationSettings");
                OnPropertyChanged("CreditNumerationLinkedToInvoice");
            }
        }

        public void Save()
        {
            // The numbering is saved against whichever settings object it was last built on, then
            // the invoice settings are also saved.
            creditInvoiceText.SaveDocumentText();
            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
            customizeDocumentViewModel.Save();
            numerationSettings.Save();
            invoiceSettings.Save();
        }
    }
}
