/*
 * User editing window implementing IPassword, mapping Password and ConfirmPassword onto two
 * separate password boxes so code holding the IPassword interface can read or reset both entries.
 */
using FakturaMVVM.ViewModel;
using System.Windows;
using System.Windows.Controls;
namespace FakturaMVVM.Views
{
	/// <summary>
	/// Interaction logic for UserView.xaml
	/// </summary>
	public partial class UserView : Window, IPassword
	{
		public UserView()
		{
			this.InitializeComponent();
		}
        
        /// <summary>
        /// Backed by the second box, txtConfirmPassword, rather than by a stored value as in
        /// LoginView.
        /// </summary>
        public string ConfirmPassword
        {
            get 
            {
                return txtConfirmPassword.Password;
            }
            set
            {
                txtConfirmPassword.Password = value;
            }
        }

        public string Password
        {
            get 
            {
                return txtPassword.Password;
            }
            set 
            {
                txtPassword.Password = value;
            }
        }
    }
}
