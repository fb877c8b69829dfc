/*
 * Code-behind for a WPF window whose constructor only loads the window's XAML markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Contractor edit window
    /// </summary>
    public partial class ContractorView : Window
    {
        public ContractorView()
        {
            // Later constructor code must follow this call, because the controls do not exist
            // before it.
            InitializeComponent();
        }
    }
}
