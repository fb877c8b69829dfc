/*
 * Backs the invoice settings page: invoice numbering, the invoice-section text items, and the top
 * and bottom messages. The numbering view model and both messages are created lazily on first
 * read. Save writes the chosen numbering format into Configuration.DocumentSettings, has
 * Configuration.DocumentText save invoice text, then saves the top and bottom messages, in that
 * order.
 */
namespace FakturaMVVM.Config.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using FakturaMVVM.Config.DocumentMessages;
    using FakturaMVVM.Core;
    using FakturaMVVM.Interfaces;
    using FakturaMVVM.Model;
    using FakturaMVVM.Utils;

    public class InvoiceVM : BaseViewModel, IConfigSave
    {
        private NumerationVM dataContextInvoice;

        public List<TextItem> Items { get; set; }

        public NumerationVM DataContextInvoice
        {
            get
            {
                if (this.dataContextInvoice == null)
                {
                    // The current invoice number is taken for today's date. NumberTextReadOnly is
                    // switched off so the number can be edited on this page.
                    var invoiceNumber = Numeration.GetNumeration(DateTime.Today, DocumentType.Invoice);
                    this.dataContextInvoice = new NumerationVM(invoiceNumber, DocumentType.Invoice)
                                                  {
                                                      NumberTextReadOnly = false
                                                  };
                }

                return this.dataContextInvoice;
            }
        }

        private DocumentMessage topMessage;

        public DocumentMessage TopMessage
        {
            get
            {
                if (this.topMessage == null)
                {
                    this.topMessage = new DocumentMessage(new InvoiceTopMessage());
                }

                return this.topMessage;
            }
        }

        private DocumentMessage bottomMessage;

        public DocumentMessage BottomMessage
        {
            get
            {
                if (this.bottomMessage == null)
                {
                    this.bottomMessage = new DocumentMessage(new InvoiceBottomMessage());
                }
                
                return this.bottomMessage;
            }
        }

        /// <summary>
        /// Always Hidden, in line with NumerationVM hiding its own prefix for invoices.
        /// </summary>
        public Visibility ShowPrefix
        {
            get
            {
                return Visibility.Hidden;
            }
        }

        public InvoiceVM()
        {
            // In design mode the settings are not read and Items stays null.
            if (!this.IsInDesignMode)
            {
                this.Items = Configuration.DocumentText.Items.Where(s => s.Section == Section.Invoice)
                    .ToList();
            }
        }

        public void Save()
        {
            // Reads the field, not the lazy property, so DataContextInvoice must have been read
            // before Save is called. The format enum is stored as its numeric value in decimal
            // text.
            Configuration.DocumentSettings.InvoiceNumerationFormat = ((int)this.dataContextInvoice.SelectedNumeration.Format).ToString();
            Configuration.DocumentText.SaveInvoice();
            this.TopMessage.saveDocument();
            this.BottomMessage.saveDocument();
        }
    }
}
