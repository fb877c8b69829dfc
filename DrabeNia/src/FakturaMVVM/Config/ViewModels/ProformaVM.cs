/*
 * Edits the proforma settings: numbering prefix, numbering format, the proforma text items, and
 * the editable top and bottom messages. Each part is read lazily from Configuration on first
 * access. Save writes the prefix and format back to the document settings, saves the text items,
 * and then saves both message documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using FakturaMVVM.Core;
using FakturaMVVM.Properties;
using FakturaMVVM.Utils.PrintManager;
using Microsoft.Win32;
using FakturaMVVM.Config.DocumentMessages;

namespace FakturaMVVM.Config.ViewModels
{
    public class ProformaVM : BaseViewModel, Interfaces.IConfigSave
    {
        /// <summary>
        /// ToList makes a new list of the same TextItem objects, so edits to an item change the
        /// objects held by Configuration.DocumentText.
        /// </summary>
        public List<TextItem> Items { get; set; }

        private string prefix;
        public string Prefix
        {
            get 
            {
                // A null or empty value falls back to the stored prefix. So if a user clears the
                // field, the next read, including the one in Save, returns the stored prefix
                // again.
                if (String.IsNullOrEmpty(prefix))
                {
                    prefix = Configuration.DocumentSettings.ProformaPrefix;
                }
                return prefix;
            }
            set { prefix = value; OnPropertyChanged("Prefix"); }
        }

        private NumerationVM dataContextProforma;
        public NumerationVM DataContextProforma
        {
            get
            {
                if (dataContextProforma == null)
                {
                    // The numbering is built for today's date and the proforma type, and its
                    // number text is left editable.
                    Utils.Numeration numeration = Utils.Numeration.GetNumeration(DateTime.Today, Model.DocumentType.Proforma);
                    dataContextProforma = new NumerationVM(numeration, Model.DocumentType.Proforma)
                    {
                        NumberTextReadOnly = false
                    };
                }
                return dataContextProforma;
            }
        }

        private DocumentMessage topMessage;
        public DocumentMessage TopMessage
        {
            get
            {
                if (topMessage == null)
                {
                    topMessage = new DocumentMessage(new ProformaTopMessage());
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
                    bottomMessage = new DocumentMessage(new ProformaBottomMessage());
                }
                return bottomMessage;
            }
        }

        public ProformaVM()
        {
            if (!IsInDesignMode)
            {
                Items = Configuration.DocumentText.Items.Where(s => s.Section == Section.Proforma).ToList<TextItem>();
            }
        }

        public void Save()
        {
            Configuration.DocumentSettings.ProformaPrefix = Prefix;
            // The format is saved as its integer value in text; the numbering is built on first use
            // if it has not been read yet.
            Configuration.DocumentSettings.ProformaNumerationFormat = ((int)DataContextProforma.SelectedNumeration.Format).ToString();
            Configuration.DocumentText.SaveProforma();

            // Each saveDocument writes the document last read through its FlowDocument property,
            // so both message editors must have read their content before Save runs.
            TopMessage.saveDocument();
            BottomMessage.saveDocument();
        }
    }
}
