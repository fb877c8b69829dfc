using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.AccessControl.View
{
    /// <summary>
    /// Interaction logic for UsersView.xaml
    /// </summary>
    public partial class UsersView : UserControl
    {
        public UsersView()
        {
            InitializeComponent();
        }
    }
}
