/*
 * Lists the Configuration.DocumentText items whose Section is Documents, and on Save has
 * Configuration.DocumentText save them through SaveTextOnDocuments. In design mode the settings
 * are not read and Items stays null.
 */
namespace FakturaMVVM.Config.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using FakturaMVVM.Core;
    using FakturaMVVM.Interfaces;

    public class TextOnDocumentsViewModel : BaseViewModel, IConfigSave
    {
        public List<TextItem> Items { get; set; }

        public TextOnDocumentsViewModel()
        {
            if (!this.IsInDesignMode)
            {
                this.Items = Configuration.DocumentText.Items.Where(s => s.Section == Section.Documents)
                    .ToList();
            }
        }

        public void Save()
        {
            Configuration.DocumentText.SaveTextOnDocuments();
        }
    }
}
