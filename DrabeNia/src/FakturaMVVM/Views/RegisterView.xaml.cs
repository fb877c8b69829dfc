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
    /// Register window
    /// </summary>
    public partial class RegisterView : Window
    {
        public RegisterView()
        {
            // Builds the declared controls, so code that uses them belongs after this line.
            InitializeComponent();
        }
    }
}
