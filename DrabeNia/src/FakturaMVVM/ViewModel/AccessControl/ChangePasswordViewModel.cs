/*
 * Drives a change-password dialog for the signed-in user held in Configuration.CurrentUser. The
 * three trimmed text fields feed both the IDataErrorInfo indexer, which flags empty fields, and
 * the OK command, which stays disabled until all three hold text. On execute, CheckPassword
 * verifies the current password, the match between new and confirmation, and a minimum length.
 * Only when all three pass is the new password written to the current user, persisted through
 * FakturaModel.Users.Update and the window closed. A failure sets ErrorMessage and ShowMessage
 * instead, and the next edit to any password field hides the message again.
 */
using FakturaMVVM.Model;
using FakturaMVVM.Services;
using System.ComponentModel;
using System.Windows.Input;

namespace FakturaMVVM.ViewModel.AccessControl
{
    public class ChangePasswordViewModel : DialogViewModelBase, IDataErrorInfo
    {
        #region Fields
        private string password;
        private string newPassword;
        private string confirmPassword;
        private string messgae;
        private bool showMessage;
        private ICommand okCommand;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Stored trimmed, so "  abc " becomes "abc". Every edit also hides any shown error, which
        /// matters for the order of steps inside CheckPassword.
        /// </summary>
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value.Trim();
                this.ShowMessage = false;
                OnPropertyChanged("Password");
            }
        }
        public string NewPassword
        {
            get
            {
                return this.newPassword;
            }
            set
            {
                this.newPassword = value.Trim();
                this.ShowMessage = false;
                OnPropertyChanged("NewPassword");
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
        #endregion Properties

        #region Commands
        /// <summary>
        /// Built once and cached in okCommand. CanExecute checks only that the fields are
        /// non-empty, so the button enables as soon as all three boxes hold text; CheckPassword
        /// does the real checks.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return this.okCommand ??
                    (this.okCommand = new RelayCommand(param =>
                    {
                        if (CheckPassword())
                        {
                            // The in-memory user is changed before Update persists it, and only
                            // after CheckPassword succeeds.
                            Configuration.CurrentUser.Password = NewPassword;
                            FakturaModel.Users.Update(Configuration.CurrentUser, true);
                            CurrentWindowService.CloseWindow();
                        }
                    },
                    param => !string.IsNullOrEmpty(this.newPassword) && !string.IsNullOrEmpty(this.password) && !string.IsNullOrEmpty(this.confirmPassword)));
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
        /// Returns a message for an empty Password, NewPassword or ConfirmPassword, and
        /// string.Empty for anything else, which binding treats as no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Password":
                        if (string.IsNullOrEmpty(this.password))
                        {
                            return "This field can not be empty.";
                        }
                        break;
                    case "NewPassword":
                        if (string.IsNullOrEmpty(this.newPassword))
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
                }
                return string.Empty;
            }
        }
        #endregion Error Handling
        /// <summary>
        /// Checks run in order and stop at the first failure: the current password against the
        /// stored one, then new against confirmation, then length.
        /// </summary>
        private bool CheckPassword()
        {
            if (this.password != Configuration.CurrentUser.Password)
            {
                ErrorMessage = Properties.Resources.IncorrectPassword;
                // Clearing Password goes through its setter, which sets ShowMessage to false, so
                // ShowMessage must be set to true after this line or the message would stay
                // hidden.
                Password = string.Empty;
                ShowMessage = true;
                return false;
            }
            if(this.newPassword != this.confirmPassword)
            {
                ErrorMessage = Properties.Resources.PasswordsAreNotTheSame;
                ShowMessage = true;
                return false;
            }
            // Length counts the trimmed text: "abcd" (4) is rejected and "abcde" (5) passes.
            if(this.newPassword.Length < 5)
            {
                ShowMessage = true;
                ErrorMessage = Properties.Resources.PasswordIsTooWeak;
                return false;
            }
            return true;
        }
        #region DialogTitle
        /// <summary>
        /// Declared with new, so it hides the base member; code reading DialogTitle through a
        /// DialogViewModelBase reference gets the base value, not this one.
        /// </summary>
        public new string DialogTitle { get; } = Properties.Resources.ChangePassword;
        #endregion DialogTitle
    }
}
