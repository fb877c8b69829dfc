/*
 * Login window implementing IPassword, so code holding the IPassword interface can read or set
 * what is typed into its txtPassword box.
 */
using FakturaMVVM.ViewModel;
using System.Windows;
using System.Windows.Controls;
namespace FakturaMVVM.Views
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : Window, IPassword
    {
        public LoginView()
        {
            InitializeComponent();
        }        
        
        /// <summary>
        /// Plain stored value that is not linked to any input box in this class.
        /// </summary>
        public string ConfirmPassword { get; set; }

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
    }//end of class 
}
