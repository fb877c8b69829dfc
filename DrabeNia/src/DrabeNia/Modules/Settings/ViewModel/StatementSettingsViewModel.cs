/*
 * Settings page for statements. It keeps a title and a show-bank flag, both loaded lazily from
 * IDocumentSettings, plus the statement-section text items. Save writes the two values back and
 * then asks the text store to save its text.
 */
using DrabeNia.Core;
using DrabeNia.Modules.Settings.DocumentText;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class StatementSettingsViewModel : BaseViewModel, ISettingsSave 
	{ 
		public StatementSettingsViewModel(IDocumentSettings documentSettings, IStatementText textOnDocument)
		{
            this.documentSettings = documentSettings;
            this.textOnDocument = textOnDocument;

            // Items holds only the entries whose Section is Statement, filtered once at
            // construction.
            Items = textOnDocument.Items.Where(s => s.Section == Section.Statement).ToList();
        }

        private IDocumentSettings documentSettings;
        private IStatementText textOnDocument;

        public List<TextItem> Items { get; set; } 

        private string statementTitle;
        public string StatementTitle
        {
            get
            {
                // Unlike the null checks elsewhere, an empty title also reloads from settings, so
                // setting it to "" is undone on the next read.
                if (string.IsNullOrEmpty(statementTitle))
                    statementTitle = documentSettings.StatementTitle;

                return statementTitle;
            }
            set
            {
                statementTitle = value;
                OnPropertyChanged("StatementTitle");
            }
        }

        private bool? showBank;
        public bool ShowBank
        {
            get
            {
                if (showBank == null)
                    showBank = documentSettings.ShowBankOnStatement;

                return showBank.Value;
            }
            set { showBank = value; }
        }

        #region SAVE

        public void Save()
        {
            documentSettings.StatementTitle = StatementTitle;
            documentSettings.ShowBankOnStatement = ShowBank;
            textOnDocument.SaveText();
        }

        #endregion
    }
}
