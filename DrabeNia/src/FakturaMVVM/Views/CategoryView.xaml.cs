/*
 * Code-behind for a WPF window whose only work is loading its XAML-declared layout.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Category edit window
    /// </summary>
    public partial class CategoryView : Window
    {
        public CategoryView()
        {
            // Builds the element tree from the markup and links named fields to their controls.
            InitializeComponent();
        }
    }
}
