/*
 * Code-behind for a settings control whose Save calls Save on its IConfigSave data context.
 */
using FakturaMVVM.Interfaces;

namespace FakturaMVVM.Config.Views {
  public partial class DocumentsUC1 : IConfigSave {
    public DocumentsUC1() {
      InitializeComponent();
    }

    #region IConfigSave Members

    public void Save() {
      (DataContext as IConfigSave).Save();
    }

    #endregion
  }
}
