/*
 * Edits what a packing slip shows: its title, a message and the packing-slip text items. Title and
 * message load lazily from IDocumentSettings. Save first asks ITextOnDocument to save the
 * packing-slip items, then writes the title and message back.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Config.DocumentText;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;
using DrabeNia.Resources;

namespace DrabeNia.Config.ViewModel
{
    public class PackingSlipSettingsViewModel : BaseViewModel, ISettingsSave
    {
        IDocumentSettings documentSettings;
        ITextOnDocument textOnDocument;
        string packingSlipTitle;
        string message;

        public List<TextItem> Items { get; set; }

        public string PackingSlipTitle
        {
            get 
            {
                // Because empty counts as not loaded, clearing the title makes the next read
                // return the stored title again, and Save then writes that stored title back.
                if (string.IsNullOrEmpty(packingSlipTitle))
                {
                    packingSlipTitle = documentSettings.PackingSlipTitle;
                }

                return packingSlipTitle; 
            }
            set
            {
                packingSlipTitle = value;
                OnPropertyChanged("PackingSlipTitle");
            }
        }

        public string PackingSlipMessage
        {
            get 
            {
                // Same rule as the title: an empty message is replaced by the stored one on the
                // next read.
                if (string.IsNullOrEmpty(message))
                {
                    message = documentSettings.PackingSlipMessage;
                }
                
                return message;
            }
            set
            {
                message = value;
                OnPropertyChanged("PackingSlipMessage");
            }
        }

        public PackingSlipSettingsViewModel(IDocumentSettings documentSettings, ITextOnDocument textOnDocument)
        {
            this.documentSettings = documentSettings;
            this.textOnDocument = textOnDocument;
            // Only packing-slip entries are kept, filtered once at construction.
            Items = textOnDocument.Items.Where(s => s.Section == Section.PackingSlip).ToList();
        }

        public void Save() 
        {
            textOnDocument.SavePackingSlip();
            this.documentSettings.PackingSlipTitle = this.PackingSlipTitle;
            this.documentSettings.PackingSlipMessage = this.PackingSlipMessage;
        }
    }
}
