/*
 * Shows the document-section text items for editing, and Save asks the text store to save its
 * document text.
 */
using DrabeNia.Core;
using DrabeNia.Modules.Settings.DocumentText;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNia.Modules.Settings.ViewModel
{
   public class TextOnDocumentsViewModel : BaseViewModel, ISettingsSave
    {
        public TextOnDocumentsViewModel(ITextOnDocument textOnDocument)
        {
            this.textOnDocument = textOnDocument;

            // Only items whose Section is Documents are listed, filtered once at construction.
            this.Items = textOnDocument.Items.Where(s => s.Section == Section.Documents).ToList();

        }

        ITextOnDocument textOnDocument;

        public List<TextItem> Items { get; set; }

        #region SAVE

        public void Save()
        {
            textOnDocument.SaveTextOnDocuments();
        }

        #endregion

    }
}
