/*
 * Holds an editable copy of one user's details for a dialog and writes them back to the User only
 * when the save command succeeds. The constructor that takes a user copies its fields into the
 * bound properties, and edits stay in those fields until Save runs. Save checks that the two
 * password entries from PasswordView match, then copies full name, name, admin flag and the
 * entered password onto CurrentUser and closes the window with DialogResult true. PasswordView
 * must be set before the command is queried, because both its action and its can-execute check
 * read it.
 */
using FakturaMVVM.Core;
using FakturaMVVM.Model;
using System.Windows.Input;
using System.Windows;
using System.Management;
using System.Timers;
using System.Windows.Media;

namespace FakturaMVVM.ViewModel
{
    public class UserViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplies the password and confirmation text straight from the view, outside property
        /// binding.
        /// </summary>
        public IPassword PasswordView { get; set; }
        private ICommand c_saveCommand;
        private User currentUser;
        private string m_fullName;
        private string m_name;
        private string m_password;
        private bool m_isAdmin;
        private Brush errorBrush;
        public User CurrentUser
        {
            get { return currentUser; }
            set { currentUser = value; OnPropertyChanged("CurrentUser"); }
        }

        public string FullName
        {
            get { return m_fullName; }
            set { m_fullName = value; OnPropertyChanged("FullName"); }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; OnPropertyChanged("Name"); }
        }

        public string Password
        {
            get { return m_password; }
            set { m_password = value; OnPropertyChanged("Password"); }
        }

        public bool IsAdmin
        {
            get { return m_isAdmin; }
            set { m_isAdmin = value; OnPropertyChanged("IsAdmin"); }
        }

        public bool IsAdminEnabled
        {
            get
            {
                // False only when the edited user has the same ID as Configuration.CurrentUser, so
                // editing the logged-in account gives false.
                return !(Configuration.CurrentUser.ID == currentUser.ID);
            }
        }

        public Brush ErrorBrush
        {
            get
            {
                return errorBrush;
            }
            set
            {
                errorBrush = value;
                OnPropertyChanged("ErrorBrush");
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // Built once on first read and cached; the setter can replace it.
                if (c_saveCommand == null)
                {
                    c_saveCommand = new RelayCommand(
                        param =>
                        {
                            // On a mismatch CurrentUser is left unchanged, ErrorBrush turns red
                            // and the dialog stays open.
                            if (PasswordView.Password == PasswordView.ConfirmPassword)
                            {
                                CurrentUser.FullName = FullName;
                                CurrentUser.Name = Name;
                                CurrentUser.Admin = IsAdmin;
                                // The stored password comes from PasswordView, not from the
                                // Password property.
                                CurrentUser.Password = PasswordView.Password;
                                (param as Window).DialogResult = true;
                                (param as Window).Close();
                            }
                            else
                                ErrorBrush = Brushes.Red;
                        },
                        param => { return !string.IsNullOrEmpty(FullName) && !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(PasswordView.Password) && !string.IsNullOrEmpty(PasswordView.ConfirmPassword); }
                        );
                }
                // The command parameter must be the hosting Window; the can-execute check passes
                // only when full name, name and both password entries are all non-empty.
                return c_saveCommand;
            }
            set
            {
                c_saveCommand = value;
            }
        }

        public UserViewModel()
        {
            CurrentUser = new User();
        }

        public UserViewModel(User user)
        {
            CurrentUser = user;
            FullName = user.FullName;
            Name = user.Name;
            Password = user.Password;
            IsAdmin = user.Admin;
        }
    }


}
