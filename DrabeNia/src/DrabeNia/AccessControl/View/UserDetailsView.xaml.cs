namespace DrabeNia.AccessControl.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UserDetailsView.xaml
    /// </summary>
    public partial class UserDetailsView : UserControl
    {
        public UserDetailsView()
        {
            // Loads the XAML markup; named elements stay null before this call.
            this.InitializeComponent();
        }
    }
}
