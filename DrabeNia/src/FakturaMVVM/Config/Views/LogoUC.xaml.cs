/*
 * Settings control whose Save delegates to its data context, so a null or non-IConfigSave context
 * throws NullReferenceException.
 */
using System.Windows.Controls;
using FakturaMVVM.Interfaces;

namespace FakturaMVVM.Config.Views {
  public partial class LogoUC : UserControl, IConfigSave {
    public LogoUC() {
      InitializeComponent();
    }

    #region IConfigSave Members

    public void Save() {
      (DataContext as IConfigSave).Save();
    }

    #endregion
  }
}
