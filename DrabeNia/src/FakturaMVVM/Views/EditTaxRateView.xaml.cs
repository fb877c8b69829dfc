/*
 * Code-behind for a WPF window whose constructor only loads the window's XAML-defined layout.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Tax Rate edit window
    /// </summary>
    public partial class EditTaxRateView : Window
    {
        public EditTaxRateView()
        {
            // Creates the controls declared in markup so that bindings and named elements are
            // available afterwards.
            InitializeComponent();
        }
    }
}
