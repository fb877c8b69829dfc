/*
 * Edits the quote settings, which are prefix, numbering format, the quote text items, and the top
 * and bottom messages. It mirrors the proforma settings model, with quote types and settings in
 * place of proforma ones. Values are read lazily from Configuration, and Save writes them back in
 * a fixed order ending with the two message files.
 */
using FakturaMVVM.Config.DocumentMessages;
using FakturaMVVM.Core;
using FakturaMVVM.Utils.PrintManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FakturaMVVM.Config.ViewModels
{
    public class QuoteVM : BaseViewModel, Interfaces.IConfigSave
    {
        /// <summary>
        /// The list holds only items whose section is Quote. Its entries are the same objects kept
        /// in Configuration.DocumentText.
        /// </summary>
        public List<TextItem> Items { get; set; }

        private string prefix;
        public string Prefix
        {
            get
            {
                // An empty or null prefix is replaced by the stored quote prefix on the next read,
                // so a cleared field cannot be saved as empty.
                if (String.IsNullOrEmpty(prefix))
                {
                    prefix = Configuration.DocumentSettings.QuotePrefix;
                }
                return prefix;
            }
            set { prefix = value; OnPropertyChanged("Prefix"); }
        }

        private NumerationVM dataContextQuote;
        public NumerationVM DataContextQuote
        {
            get
            {
                if (dataContextQuote == null)
                {
                    // The numbering uses today's date and the quote type, and its number text can
                    // be edited.
                    Utils.Numeration numeration = Utils.Numeration.GetNumeration(DateTime.Today, Model.DocumentType.Quote);
                    dataContextQuote = new NumerationVM(numeration, Model.DocumentType.Quote)
                    {
                        NumberTextReadOnly = false
                    };
                }
                return dataContextQuote;
            }
        }

        private DocumentMessage topMessage;
        public DocumentMessage TopMessage
        {
            get
            {
                if (topMessage == null)
                {
                    topMessage = new DocumentMessage(new QuoteTopMessage());
                }
                return topMessage;
            }
        }

        private DocumentMessage bottomMessage;
        public DocumentMessage BottomMessage
        {
            get
            {
                if (bottomMessage == null)
                {
                    bottomMessage = new DocumentMessage(new QuoteBottomMessage());
                }
                return bottomMessage;
            }
        }

        public QuoteVM()
        {
            if (!IsInDesignMode)
            {
                Items = Configuration.DocumentText.Items.Where(s => s.Section == Section.Quote).ToList<TextItem>();
            }
        }

        public void Save()
        {
            Configuration.DocumentSettings.QuotePrefix = Prefix;
            // The numbering is read through the lazy getter, so it exists even if never shown.
            Configuration.DocumentSettings.QuoteNumerationFormat = ((int)DataContextQuote.SelectedNumeration.Format).ToString();
            Configuration.DocumentText.SaveQuote();

            // These saves write the documents last read through each message's FlowDocument
            // property, so those properties must have been read first.
            TopMessage.saveDocument();
            BottomMessage.saveDocument();
        }
    }
}
