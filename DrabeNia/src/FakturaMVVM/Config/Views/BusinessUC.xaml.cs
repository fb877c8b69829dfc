/*
 * Settings control code-behind, and Save forwards to the data context, which must implement
 * IConfigSave.
 */
using FakturaMVVM.Interfaces;

namespace FakturaMVVM.Config.Views {
  public partial class BusinessUC : IConfigSave {
    public BusinessUC() {
      InitializeComponent();
    }

    #region IConfigSave Members

    public void Save() {            
      (DataContext as IConfigSave).Save();
    }

    #endregion
  }
}
