/*
 * Backs the dialog for adding or editing a user. It holds the typed name, password and access
 * type, flags empty fields through IDataErrorInfo, and SaveCommand closes the window only after
 * the password and its confirmation pass CheckPassword. UsersViewModel creates it, presets it for
 * editing, shows it and reads the values back afterwards. When the user repository holds no users,
 * the constructor forces the administrator type and locks the choice, so the first account can
 * only be an administrator.
 */
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Properties;
using DrabeNia.Services;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace DrabeNia.Modules.AccessControl.ViewModel
{
    public class UserDetailsViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        public override string DialogTitle { get; set; } = Resources.UserDetails;

        /// <summary>
        /// Collection.Any() is checked once, at construction; the lock is set on the fields
        /// directly, before any binding reads them.
        /// </summary>
        public UserDetailsViewModel(IRepository<UserModel> userRepository, IMessageService messageService)
        {
            if (!userRepository.Collection.Any())
            {
                accessTypeEnabled = false;
                isAdmin = true;

                messageService.ShowInformationMessage(MessageResources.FirstUserMustBeAdministrator);
            }
        }

        #region Properties

        private string userName, firstName, lastName, password, confirmPassword, messgae;
        /// <summary>
        /// isNormal starts true, so a new user gets the normal access type unless the constructor
        /// switches it.
        /// </summary>
        private bool isAdmin, isNormal = true, showMessage;

        public string UserName
        {
            get => userName;
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }

        public string FirstName
        {
            get => firstName;
            set
            {
                firstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get => lastName;
            set
            {
                lastName = value;
                OnPropertyChanged("LastName");
            }
        }

        public string Password
        {
            get => password;
            set
            {
                // Unlike the name fields, passwords are trimmed, so surrounding spaces never reach
                // CheckPassword or the stored user.
                password = value.Trim();
                ShowMessage = false;
                OnPropertyChanged("Password");
            }
        }

        public string ConfirmPassword
        {
            get => confirmPassword;
            set
            {
                confirmPassword = value.Trim();
                ShowMessage = false;
                OnPropertyChanged("ConfirmPassword");
            }
        }

        public bool IsAdmin
        {
            get => isAdmin;
            set
            {
                // The assigned value is ignored: any assignment selects administrator and clears
                // isNormal, and both notifications fire so the two options act as a radio pair.
                isAdmin = true;
                isNormal = false;
                OnPropertyChanged("IsAdmin");
                OnPropertyChanged("IsNormal");
            }
        }

        public bool IsNormal
        {
            get => isNormal;
            set
            {
                // Likewise, any assignment selects the normal type and clears isAdmin.
                isNormal = true;
                isAdmin = false;
                OnPropertyChanged("IsNormal");
                OnPropertyChanged("IsAdmin");
            }
        }

        public string ErrorMessage
        {
            get => messgae;
            set
            {
                messgae = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public bool ShowMessage
        {
            get => showMessage;
            set
            {
                showMessage = value;
                OnPropertyChanged("ShowMessage");
            }
        }

        private bool accessTypeEnabled = true;

        /// <summary>
        /// Raises no change notification, so it has to be set before the view reads it, as the
        /// constructor and UsersViewModel's edit command do.
        /// </summary>
        public bool AccessTypeEnabled
        {
            get => accessTypeEnabled;
            set => accessTypeEnabled = value;
        }
        #endregion

        #region Commands

        private ICommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    // Saving only validates and closes; nothing is stored here, and the caller
                    // copies the fields into the user model.
                    saveCommand = new RelayCommand(param =>
                    {
                        if (CheckPassword())
                                    CurrentWindowService.CloseWindow();
                    }, param => !string.IsNullOrEmpty(userName)
                                && !string.IsNullOrEmpty(firstName)
                                && !string.IsNullOrEmpty(lastName)
                                && !string.IsNullOrEmpty(password)
                                && !string.IsNullOrEmpty(confirmPassword));
                }

                return saveCommand;
            }
        }

        public string Error => null;

        /// <summary>
        /// Flags each of the five text fields when it is empty; any other name gets string.Empty,
        /// meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "UserName":
                        if (string.IsNullOrEmpty(userName))
                        {
                            return "This field can not be empty.";
                        }
                        break;

                    case "Password":
                        if (string.IsNullOrEmpty(password))
                        {
                            return "This field can not be empty.";
                        }
                        break;

                    case "ConfirmPassword":
                        if (string.IsNullOrEmpty(confirmPassword))
                        {
                            return "This field can not be empty.";
                        }
                        break;

                    case "FirstName":
                        if (string.IsNullOrEmpty(firstName))
                        {
                            return "This field can not be empty.";
                        }
                        break;

                    case "LastName":
                        if (string.IsNullOrEmpty(lastName))
                        {
                            return "This field can not be empty.";
                        }
                        break;
                }

                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Stops at the first failure, mismatch before length, so "abc" against "abd" reports the
        /// mismatch and not the short length.
        /// </summary>
        private bool CheckPassword()
        {
            if (password != confirmPassword)
            {
                ErrorMessage = Resources.PasswordsAreNotTheSame;
                ShowMessage = true;
                return false;
            }

            if (password.Length < 5)
            {
                ShowMessage = true;
                ErrorMessage = Resources.PasswordIsTooWeak;
                return false;
            }

            return true;
        }
    }
}
