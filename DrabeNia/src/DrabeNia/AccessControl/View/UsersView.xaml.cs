namespace DrabeNia.AccessControl.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UsersView.xaml
    /// </summary>
    public partial class UsersView : UserControl
    {
        public UsersView()
        {
            // Loads the XAML markup; named elements stay null before this call.
            this.InitializeComponent();
        }
    }
}
