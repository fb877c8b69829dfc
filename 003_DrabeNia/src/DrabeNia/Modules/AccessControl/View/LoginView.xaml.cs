using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.AccessControl.View
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
