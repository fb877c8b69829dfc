/*
 * Code-behind that only loads its XAML layout; it adds no handlers, so all behavior comes from the
 * XAML and its data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.AccessControl.View
{
    /// <summary>
    /// Interaction logic for PermissionsView.xaml
    /// </summary>
    public partial class PermissionsView : UserControl
    {
        public PermissionsView()
        {
            InitializeComponent();
        }
    }
}
