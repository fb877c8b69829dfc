/*
 * Code-behind for a WPF window whose layout and behavior are declared in its XAML markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FakturaMVVM.Views.UserControls;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Add Shipping View window
    /// </summary>
    public partial class AddShippingView : Window
    {
        public AddShippingView()
        {
            // Loads the XAML, and named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
