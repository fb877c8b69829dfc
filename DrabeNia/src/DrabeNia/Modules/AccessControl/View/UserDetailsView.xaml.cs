using System.Windows;
using System.Windows.Controls;
using DrabeNia.Modules.AccessControl.ViewModel;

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

        /// <summary>
        /// PasswordBox.Password cannot be bound, so each change is passed to the view model.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((UserDetailsViewModel)DataContext).Password = ((PasswordBox)sender).Password;
        }

        private void ConfirmPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((UserDetailsViewModel)DataContext).ConfirmPassword = ((PasswordBox)sender).Password;
        }
    }
}
