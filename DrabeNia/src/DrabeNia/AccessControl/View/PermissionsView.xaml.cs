namespace DrabeNia.AccessControl.View
{
    using System.Windows.Controls;
    
    /// <summary>
    /// Interaction logic for PermissionsView.xaml
    /// </summary>
    public partial class PermissionsView : UserControl
    {
        public PermissionsView()
        {
            // Loads the XAML markup; named elements stay null before this call.
            this.InitializeComponent();
        }
    }
}
