/*
 * Drives a dialog that collects a user name, first and last name, a password with confirmation,
 * and an access type of administrator or normal user. SaveCommand becomes executable once all five
 * text fields hold text. It then runs CheckPassword, which compares the two passwords and enforces
 * a minimum length: on success the window closes, and on failure ErrorMessage and ShowMessage are
 * set. The IDataErrorInfo indexer flags each empty text field. When FakturaModel.Users is empty,
 * the constructor fixes the access type to administrator and locks the choice.
 */
using FakturaMVVM.Model;
using FakturaMVVM.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace FakturaMVVM.ViewModel.AccessControl
{
    public class UserDetailsViewModel : DialogViewModelBase, IDataErrorInfo
    {
        #region Fields
        private string userName;
        private string firstName;
        private string lastName;
        private string password;
        private string confirmPassword;
        private bool isAdmin;
        private string messgae;
        private bool showMessage;
        private ICommand saveCommand;

        #endregion Fields
        #region Properties
        public string UserName
        {
            get
            {
                return this.userName;
            }
            set
            {
                this.userName = value;
                OnPropertyChanged("UserName");
            }
        }
        public string FirstName
        {
            get
            {
                return this.firstName;
            }
            set
            {
                this.firstName = value;
                OnPropertyChanged("FirstName");
            }
        }
        public string LastName
        {
            get
            {
                return this.lastName;
            }
            set
            {
                this.lastName = value;
                OnPropertyChanged("LastName");
            }
        }
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                // Trimmed on store; an edit to either password field hides the current error
                // message.
                this.password = value.Trim();
                this.ShowMessage = false;
                OnPropertyChanged("Password");
            }
        }
        public string ConfirmPassword
        {
            get
            {
                return this.confirmPassword;
            }
            set
            {
                this.confirmPassword = value.Trim();
                this.ShowMessage = false;
                OnPropertyChanged("ConfirmPassword");
            }
        }

        /// <summary>
        /// IsAdmin and IsNormal form an exclusive pair. Any assignment, whatever its value, selects
        /// this option and clears the other. Both notifications are raised so both bound controls
        /// refresh.
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                return this.isAdmin;
            }
            set
            {
                this.isAdmin = true;
                this.isNormal = false;
                OnPropertyChanged("IsAdmin");
                OnPropertyChanged("IsNormal");
            }
        }
        public bool IsNormal
        {
            get
            {
                return this.isNormal;
            }
            set
            {
                this.isNormal = true;
                this.isAdmin = false;
                OnPropertyChanged("IsNormal");
                OnPropertyChanged("IsAdmin");
            }
        }
        public string ErrorMessage
        {
            get
            {
                return this.messgae;
            }
            set
            {
                this.messgae = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
        public bool ShowMessage
        {
            get
            {
                return this.showMessage;
            }
            set
            {
                this.showMessage = value;
                OnPropertyChanged("ShowMessage");
            }
        }
        /// <summary>
        /// Read-only and raises no notification; its value changes only in the constructor.
        /// </summary>
        public bool AccessTypeEnabled
        {
            get
            {
                return this.accessTypeEnabled;
            }
        }
        #endregion Properties

        #region Commands
        /// <summary>
        /// Created once and cached. CanExecute only tests that the five text fields are non-empty;
        /// IsAdmin and IsNormal play no part.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return this.saveCommand ??
                    (this.saveCommand = new RelayCommand(param =>
                    {
                        if (CheckPassword())
                        {
                            CurrentWindowService.CloseWindow();
                        }
                    },
                    param => !string.IsNullOrEmpty(this.userName) 
                    && !string.IsNullOrEmpty(this.firstName) 
                    && !string.IsNullOrEmpty(this.lastName) 
                    && !string.IsNullOrEmpty(this.password) 
                    && !string.IsNullOrEmpty(this.confirmPassword)));
            }
        }


        #endregion Commands

        #region Error Handling

        public string Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Applies the same empty-field rule as the command's CanExecute, reported per bound
        /// property; unknown names yield string.Empty.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "UserName":
                        if (string.IsNullOrEmpty(this.userName))
                        {
                            return "This field can not be empty.";
                        }
                        break;
                    case "Password":
                        if (string.IsNullOrEmpty(this.password))
                        {
                            return "This field can not be empty.";
                        }
                        break;
                    case "ConfirmPassword":
                        if (string.IsNullOrEmpty(this.confirmPassword))
                        {
                            return "This field can not be empty.";
                        }
                        break;
                    case "FirstName":
                        if (string.IsNullOrEmpty(this.firstName))
                        {
                            return "This field can not be empty.";
                        }
                        break;
                    case "LastName":
                        if (string.IsNullOrEmpty(this.lastName))
                        {
                            return "This field can not be empty.";
                        }
                        break;
                }
                return string.Empty;
            }
        }
        #endregion Error Handling

        #region DialogTitle
        /// <summary>
        /// Hides the base DialogTitle with new, as the other dialogs do.
        /// </summary>
        public new string DialogTitle { get; } = Properties.Resources.UserDetails;
        #endregion DialogTitle

        #region Constructor
        /// <summary>
        /// Field initializers run before the constructor body, so a normal user and an enabled
        /// access-type choice are the starting state.
        /// </summary>
        private bool isNormal = true;
        private bool accessTypeEnabled = true;
        public UserDetailsViewModel()
        {
            // With no users yet, the first one is forced to administrator. The choice is disabled
            // and isAdmin is set through the field, so no change notification is raised. An
            // information message explains why, and it is shown while the view model is still
            // being constructed.
            if (!FakturaModel.Users.Collection.Any())
            {
                this.accessTypeEnabled = false;
                this.isAdmin = true;
                ViewModel.AccessControl.Messages.ShowInformationMessage(Properties.MessageResources.FirstUserMustBeAdministrator);
            }
        }
        #endregion Constructor

        /// <summary>
        /// There is no current password to verify here; only the confirmation match and then the
        /// length are checked. Example: "abc" typed twice matches but fails the length test (3 &lt;
        /// 5), while "abcde" typed twice passes.
        /// </summary>
        private bool CheckPassword()
        {
            if (this.password != this.confirmPassword)
            {
                ErrorMessage = Properties.Resources.PasswordsAreNotTheSame;
                ShowMessage = true;
                return false;
            }
            if (this.password.Length < 5)
            {
                ShowMessage = true;
                ErrorMessage = Properties.Resources.PasswordIsTooWeak;
                return false;
            }
            return true;
        }
    }
}
