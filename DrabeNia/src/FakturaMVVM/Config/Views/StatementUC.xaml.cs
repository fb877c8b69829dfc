/*
 * Settings control code-behind, and Save forwards to the data context, which must implement
 * IConfigSave.
 */
using FakturaMVVM.Interfaces;

namespace FakturaMVVM.Config.Views {
  public partial class StatementUC : IConfigSave {
    public StatementUC() {
      InitializeComponent();
    }

    #region IConfigSave Members

    public void Save() {
      (this.DataContext as IConfigSave).Save();
    }

    #endregion
  }
}
