/*
 * Code-behind for a WPF user control whose constructor only loads the content defined in its XAML.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Settings.UserControls
{
    /// <summary>
    /// Interaction logic for CustomizeDocumentView.xaml
    /// </summary>
    public partial class CustomizeDocumentView : UserControl
    {
        public CustomizeDocumentView()
        {
            InitializeComponent();
        }
    }
}
