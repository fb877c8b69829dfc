/*
 * Backs the credit invoice configuration page. It collects the credit invoice text items, a
 * prefix, a numeration view model and editors for the top and bottom messages, building most of
 * them on first read. The linking setting, as it stands at that first read, decides whether the
 * numeration comes from regular invoices or from credit invoices. Save copies the prefix, the
 * numeration format and the linking flag into document settings, then saves the credit invoice
 * texts and both messages.
 */
using FakturaMVVM.Config.DocumentMessages;
using FakturaMVVM.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using FakturaMVVM.Core;
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;

namespace FakturaMVVM.Config.ViewModels
{
    public class CreditInvoiceVM : BaseViewModel, IConfigSave
    {
        #region Prefix

        private string prefix;
        /// <summary>
        /// Filled only outside design mode; in the designer it stays null.
        /// </summary>
        public List<TextItem> Items { get; set; }
        public string Prefix
        {
            get
            {
                // A null or empty value is re-read from settings on every get, so clearing the
                // prefix makes the getter return the stored one again.
                if (string.IsNullOrEmpty(prefix))
                {
                    prefix = Configuration.DocumentSettings.CreditInvoicePrefix;
                }

                return prefix;
            }
            set
            {
                prefix = value;
                OnPropertyChanged("Prefix");
            }
        }

        #endregion

        #region DataContextCreditInvoice

        private CreditInvoiceNumerationVM dataContextCreditInvoice;
        public CreditInvoiceNumerationVM DataContextCreditInvoice
        {
            get
            {
                if (dataContextCreditInvoice == null)
                {
                    // When credit numbering is linked, today's numeration is taken from regular
                    // invoices, otherwise from credit invoices. The same choice is passed as the
                    // document type. The result is cached, so changing the linking flag later does
                    // not rebuild it during this session.
                    Numeration numeration = Numeration.GetNumeration(DateTime.Today, (Configuration.DocumentSettings.CreditNumerationLinkedToInvoice ? DocumentType.RegularInvoice : DocumentType.CreditInvoice));
                    dataContextCreditInvoice = new CreditInvoiceNumerationVM(numeration,
                        (Configuration.DocumentSettings.CreditNumerationLinkedToInvoice ? DocumentType.RegularInvoice : DocumentType.CreditInvoice))
                    {
                        NumberTextReadOnly = false
                    };

                }
                return dataContextCreditInvoice;
            }
        }

        #endregion

        #region TopMessage

        private DocumentMessage topMessage;
        public DocumentMessage TopMessage
        {
            get
            {
                if (topMessage == null)
                {
                    topMessage = new DocumentMessage(new CreditInvoiceTopMessage());
                }
                return topMessage;
            }
        }

        #endregion

        #region BottomMessage

        private DocumentMessage bottomMessage;
        public DocumentMessage BottomMessage
        {
            get
            {
                if (bottomMessage == null)
                {
                    bottomMessage = new DocumentMessage(new CreditInvoiceBottomMessage());
                }
                return bottomMessage;
            }
        }

        #endregion

        #region Summary Row

        /// <summary>
        /// Plain field-backed flag; Save does not store it.
        /// </summary>
        private bool enableSummaryRow;

        public bool EnableSummaryRow
        {
            get
            {
                return enableSummaryRow;
            }
            set
            {
                enableSummaryRow = value;
            }
        }

        #endregion

        #region Constructor

        public CreditInvoiceVM()
        {
            if (!IsInDesignMode)
            {
                // Keeps only the text items that belong to the credit invoice section.
                Items = Configuration.DocumentText.Items.Where(s => s.Section == Section.CreditInvoice).ToList();
            }
        }

        #endregion

        #region Save

        public void Save()
        {
            // CreditInvoiceNumerationVM's Prefix setter also writes this setting. This line runs
            // last, so the value held by this view model wins. An empty prefix here resolves to
            // the stored value through the getter.
            Configuration.DocumentSettings.CreditInvoicePrefix = Prefix;
            // Reads the property, so the numeration view model is built if
            // DataContextCreditInvoice was never read. The format is stored as its numeric enum
            // value, for example "2".
            Configuration.DocumentSettings.CreditInvoiceNumerationFormat = ((int)DataContextCreditInvoice.SelectedNumeration.Format).ToString();
            // The linking flag reaches settings only at this point.
            Configuration.DocumentSettings.CreditNumerationLinkedToInvoice = DataContextCreditInvoice.CreditNumerationLinkedToInvoice;
            // The texts are saved after the settings fields are assigned, followed by each
            // message's own save.
            Configuration.DocumentText.SaveCreditInvoice();
            TopMessage.saveDocument();
            BottomMessage.saveDocument();
        }

        #endregion
    }
}
