/*
 * Code-behind for a window that only loads its XAML-defined content.
 */
using System.Windows;

namespace FakturaMVVM.Config.Views {
  public partial class EditPaymentMethodView : Window {
    public EditPaymentMethodView() {
      InitializeComponent();
    }
  }
}
