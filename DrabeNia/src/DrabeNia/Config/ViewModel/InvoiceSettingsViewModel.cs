/*
 * Gathers the invoice part of the settings: invoice numbering, invoice text items and the messages
 * printed above and below invoices. Ninject supplies the invoice-specific INumeration and the two
 * IDocumentMessage instances by their binding names. The numbering view model is created on demand
 * through the locator. Save copies its prefix and format into IDocumentSettings, then asks the
 * text and message objects to save themselves.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Config.DocumentMessages;
using DrabeNia.Config.DocumentText;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Resources;
using Ninject;

namespace DrabeNia.Config.ViewModel
{
    public class InvoiceSettingsViewModel : ISettingsSave
    {
        private IViewModelLocator locator;
        IDocumentSettings documentSettings;
        INumeration numeration;
        ITextOnDocument documentText;
        NumerationViewModel dataContextInvoice;

        public List<TextItem> Items { get; set; }

        public IDocumentMessage TopMessage { get; set; }

        public IDocumentMessage BottomMessage { get; set; }

        public InvoiceSettingsViewModel(IViewModelLocator locator, IDocumentSettings documentSettings, ITextOnDocument documentText, [Named("Invoice")]INumeration numeration, [Named("InvoiceTop")]IDocumentMessage topMessage, [Named("InvoiceBottom")]IDocumentMessage bottomMessage)
        {
            this.locator = locator;
            this.numeration = numeration;
            this.documentSettings = documentSettings;
            this.documentText = documentText;
            this.TopMessage = topMessage;
            this.BottomMessage = bottomMessage;

            // Filtering happens once here, so Items keeps only the invoice-section entries present
            // at construction.
            Items = documentText.Items.Where(s => s.Section == Section.Invoice).ToList();
        }

        public NumerationViewModel DataContextInvoice
        {
            get
            {
                if (dataContextInvoice == null)
                {
                    // Created on first read and reused afterwards, so the edits made through this
                    // instance are the ones Save reads.
                    dataContextInvoice = locator.Get<NumerationViewModel>("numeration", numeration);
                }

                return dataContextInvoice;
            }
        }

        /// <summary>
        /// Reads through DataContextInvoice, which creates the numeration view model if needed.
        /// The format is stored as the integer value of the enum, not
        /// as its name.
        /// </summary>
        public void Save()
        {
            documentSettings.InvoicePrefix = DataContextInvoice.Prefix;
            documentSettings.InvoiceNumerationFormat = ((int)DataContextInvoice.SelectedFormat.Format).ToString();
            documentText.SaveInvoice();
            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
        }
    }
}
