/*
 * Code-behind for a settings user control whose Save just passes the call on to its data context.
 */
using System.Windows.Controls;
using FakturaMVVM.Interfaces;

namespace FakturaMVVM.Config.Views {
  public partial class BankAccountsUC : UserControl, IConfigSave {
    public BankAccountsUC() {
      InitializeComponent();
    }

    #region IConfigSave Members

    public void Save() {
      (DataContext as IConfigSave).Save();
    }

    #endregion
  }
}
