/*
 * Code-behind for a WPF window whose constructor does nothing but build the window from its XAML
 * markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FakturaMVVM.Import;
using FakturaMVVM.ViewModels;
using Microsoft.Win32;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Bank account edit window
    /// </summary>
    public partial class BankAccountDetailView : Window
    {
        public BankAccountDetailView()
        {
            // Must run first in the constructor, since code that touches named controls or
            // bindings needs the markup loaded.
            InitializeComponent();
        }
    }
}
