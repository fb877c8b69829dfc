/*
 * Code-behind for the WPF window of the document numeration screen, which builds the window from
 * its XAML.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FakturaMVVM.ViewModels.UserControls.Model;
using FakturaMVVM.Views.UserControls;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Shows document numeration settings
    /// </summary>
    public partial class DocumentNumerationView : Window
    {
        public DocumentNumerationView()
        {
            // Parses the XAML and assigns the named elements, and those fields are null before
            // this call.
            InitializeComponent();
        }
    }
}
