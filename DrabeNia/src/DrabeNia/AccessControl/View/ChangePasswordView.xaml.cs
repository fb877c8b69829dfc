/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
namespace DrabeNia.AccessControl.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ChangePasswordView.xaml
    /// </summary>
    public partial class ChangePasswordView : UserControl
    {
        public ChangePasswordView()
        {
            this.InitializeComponent();
        }
    }
}
