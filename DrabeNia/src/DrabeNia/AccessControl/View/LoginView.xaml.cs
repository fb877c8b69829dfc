namespace DrabeNia.AccessControl.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            // Loads the XAML markup; named elements stay null before this call.
            this.InitializeComponent();
        }
    }
}
