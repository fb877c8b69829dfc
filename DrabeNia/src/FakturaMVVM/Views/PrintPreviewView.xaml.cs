/*
 * Code-behind for a WPF user control, so it is placed inside another element instead of opening as
 * a window.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Print Preview view
    /// </summary>
    public partial class PrintPreviewView : UserControl
    {
        public PrintPreviewView()
        {
            // Loads the control's XAML content, and named child elements are unset until it
            // returns.
            InitializeComponent();
        }
    }
}
