using System.Windows;
using System.Windows.Controls;
using DrabeNia.Modules.AccessControl.ViewModel;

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
            // The dialog window closes only when the users' close check allows it.
            Loaded += (s, e) => Window.GetWindow(this).Closing += (w, c) => c.Cancel = !((UsersViewModel)DataContext).CanClose();
        }
    }
}
