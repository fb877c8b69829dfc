/*
 * Gathers the sales invoice settings pages: top and bottom document messages, invoice text items,
 * numbering and document customization. The collaborators arrive through injection, with the two
 * messages chosen by the Ninject names InvoiceTop and InvoiceBottom. Save commits each part in
 * turn.
 */
using DrabeNia.Core;
using System.Collections.Generic;
using DrabeNia.Modules.Settings.DocumentMessages;
using DrabeNia.ViewModel;
using DrabeNia.Properties;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Data;
using System.Linq;
using Ninject;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class InvoiceSettingsViewModel : ISettingsSave
    {
        
        IInvoiceText invoiceText;
        InvoiceSettings invoiceSettings;
        private bool isPurchaseVisible;

        public InvoiceSettingsViewModel(InvoiceSettings invoiceSettings, IInvoiceText invoiceText, [Named("InvoiceTop")] IDocumentMessage topMessage, [Named("InvoiceBottom")]IDocumentMessage bottomMessage, IRepository repository)
        {
            this.invoiceSettings = invoiceSettings;
            this.invoiceText = invoiceText;
            TopMessage = topMessage;
            BottomMessage = bottomMessage;
            // Keeps only entries whose Section is Invoice, in a new list separate from
            // invoiceText.Items.
            this.Items = invoiceText.Items.Where(s => s.Section == Section.Invoice).ToList();
            // The numbering and customization view models are both built from the same
            // invoiceSettings instance, and numbering is given today's date through Change
            // straight away.
            this.numerationSettings = new NumerationSettingsViewModel(invoiceSettings, repository);
            numerationSettings.Change(System.DateTime.Today);
            this.customizeDocument = new Modules.Settings.ViewModel.CustomizeSaleDocumentViewModel(invoiceSettings);
            
        }
        public bool IsPurchaseSettings
        {
            get
            {
                return isPurchaseVisible;
            }
        }

        public string ShowOnDocuments
        {
            get
            {
                return Resources.ShowOnInvoice;
            }
        }

        public IDocumentMessage TopMessage { get; set; }
        public IDocumentMessage BottomMessage { get; set; }
        public List<TextItem> Items { get; set; }


        private NumerationSettingsViewModel numerationSettings;
        public NumerationSettingsViewModel NumerationSettings
        {
            get
            {
                return numerationSettings;
            }
        }

        private CustomizeSaleDocumentViewModel customizeDocument;
        public CustomizeSaleDocumentViewModel CustomizeDocument
        {
            get
            {
                return customizeDocument;
            }
        }

        /// <summary>
        /// Saves the two messages, then the customization, then the text items, then numbering; an
        /// exception in one step stops the later ones.
        /// </summary>
        public void Save()
        {
            TopMessage.SaveDocument();
            BottomMessage.SaveDocument();
            customizeDocument.Save();
            invoiceText.SaveDocumentText();
            numerationSettings.Save();
        }
    }

}
