using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.AccessControl.View
{
    /// <summary>
    /// Interaction logic for UserDetailsView.xaml
    /// </summary>
    public partial class UserDetailsView : UserControl
    {
        public UserDetailsView()
        {
            InitializeComponent();
        }
    }
}
