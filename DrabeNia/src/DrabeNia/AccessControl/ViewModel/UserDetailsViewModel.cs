namespace DrabeNia.AccessControl.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using Abstract;
    using Core;
    using Domain.Abstract;
    using Properties;

    /// <summary>
    /// Manages interation between UI and objects
    /// </summary>
    public class UserDetailsViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        string userName;
        string firstName;
        string lastName;
        string password;
        string confirmPassword;

        bool isAdmin;
        bool isNormal = true;
        bool accessTypeEnabled = true;

        string messgae;
        bool showMessage;

        ICommand saveCommand;

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public UserDetailsViewModel(IUserRepository userRepository, IMessageService messageService)
        {
            if (!userRepository.Collection.Any())
            {
                this.accessTypeEnabled = false;
                this.isAdmin = true;
                messageService.ShowInformationMessage(MessageResources.FirstUserMustBeAdministrator);
            }
        }

        /// <summary>
        /// Gets or sets dialog title
        /// </summary>
        public override string DialogTitle { get; set; } = Resources.UserDetails;

        /// <summary>
        /// Gets or sets user's username
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Gets or sets user's first name
        /// </summary>
        public string FirstName
        {
            get { return firstName; }
            set
            {
                firstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        /// <summary>
        /// Gets or sets user's last name
        /// </summary>
        public string LastName
        {
            get { return lastName; }
            set
            {
                lastName = value;
                OnPropertyChanged("LastName");
            }
        }

        /// <summary>
        /// Gets or sets user's password
        /// </summary>
        public string Password
        {
            get { return password; }
            set 
            {
                password = value.Trim();

                this.ShowMessage = false;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Gets or sets confirm user's password
        /// </summary>
        public string ConfirmPassword
        {
            get { return confirmPassword; }
            set 
            {
                confirmPassword = value.Trim();

                this.ShowMessage = false; 
                OnPropertyChanged("ConfirmPassword");
            }
        }

        /// <summary>
        /// Gets or sets bool value that tells if the user has administrative rights
        /// </summary>
        public bool IsAdmin
        {
            get { return isAdmin; }
            set
            {
                isAdmin = value;
                isNormal = !value;
                OnPropertyChanged("IsAdmin");
                OnPropertyChanged("IsNormal");
            }
        }

        /// <summary>
        /// Gets or sets bool value that tells if the user is a normal user
        /// </summary>
        public bool IsNormal
        {
            get { return isNormal; }
            set
            {
                isNormal = true;
                isAdmin = false;
                OnPropertyChanged("IsNormal");
                OnPropertyChanged("IsAdmin");
            }
        }

        /// <summary>
        /// Gets or sets error message 
        /// </summary>
        public string ErrorMessage 
        {
            get { return messgae; }
            set 
            {
                messgae = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Gets or sets bool value that checks if message should be shown
        /// </summary>
        public bool ShowMessage
        {
            get { return showMessage; }
            set 
            { 
                showMessage = value;
                OnPropertyChanged("ShowMessage");
            }
        }

        /// <summary>
        /// Gets or sets bool value that checks if access type selection is enabled
        /// </summary>
        public bool AccessTypeEnabled
        {
            get { return accessTypeEnabled; }
            set { accessTypeEnabled = value; }
        }

        /// <summary>
        /// Command for 'Save' button
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ??
                        (saveCommand = new RelayCommand(param =>
                        {
                            if (this.CheckPassword()) 
                            {
                                CurrentWindowService.CloseWindow();
                            }
                        },
                        param =>
                        {
                            return
                            !String.IsNullOrEmpty(userName) &&
                            !String.IsNullOrEmpty(firstName) &&
                            !String.IsNullOrEmpty(lastName) &&
                            !String.IsNullOrEmpty(password) &&
                            !String.IsNullOrEmpty(confirmPassword);
                        }));
            }
        }

        #region IDataErrorInfo members

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Validates user input
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "UserName")
                {
                    if (String.IsNullOrEmpty(userName))
                        return "This field can not be empty.";
                }
                else if (columnName == "Password")
                {
                    if (String.IsNullOrEmpty(password))
                        return "This field can not be empty.";
                }
                else if (columnName == "ConfirmPassword")
                {
                    if (String.IsNullOrEmpty(confirmPassword))
                        return "This field can not be empty.";
                }
                else if (columnName == "FirstName")
                {
                    if (String.IsNullOrEmpty(firstName))
                        return "This field can not be empty.";
                }
                else if (columnName == "LastName")
                {
                    if (String.IsNullOrEmpty(lastName))
                        return "This field can not be empty.";
                }

                return String.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Checks if passwords are correct
        /// </summary>
        bool CheckPassword()
        {
            if (this.password != this.confirmPassword)
            {
                this.ErrorMessage = Properties.Resources.PasswordsAreNotTheSame;
                this.ShowMessage = true;
                return false;
            }
            else if (this.password.Length < 5)
            {
                this.ShowMessage = true;
                this.ErrorMessage = Properties.Resources.PasswordIsTooWeak;
                return false;
            }

            return true;
        }
    }
}
