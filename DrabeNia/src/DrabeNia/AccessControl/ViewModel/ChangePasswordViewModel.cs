/*
 * Backs a change-password dialog whose three password fields are trimmed when set; any edit hides
 * a message that is currently shown. IDataErrorInfo flags each of these fields while it is empty.
 * The OK command is enabled only while all three fields are non-empty. When it runs, CheckPassword
 * compares the old password with the session's current user and requires the new and confirm
 * values to match and be at least five characters long. On success the new password is written to
 * that user, saved through the repository, and the window is closed; on failure ErrorMessage and
 * ShowMessage are set and the dialog stays open.
 */
namespace DrabeNia.AccessControl.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using Core;
    using DrabeNia.Abstract;
    using DrabeNia.Domain.Abstract;

    /// <summary>
    /// Manages interation between UI and objects
    /// </summary>
    public class ChangePasswordViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Both are supplied by the constructor; session.CurrentUser is checked against in
        /// CheckPassword and then modified and saved in OkCommand.
        /// </summary>
        IUserRepository userRepository;
        ISession session;

        /// <summary>
        /// These hold the trimmed values; CheckPassword, the can-execute test and the indexer read
        /// these fields directly rather than the properties.
        /// </summary>
        string password;
        string newPassword;
        string confirmPassword;

        string messgae;
        bool showMessage;

        ICommand okCommand;

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public ChangePasswordViewModel(IUserRepository userRepository, ISession session)
        {
            this.userRepository = userRepository;
            this.session = session;
        }

        /// <summary>
        /// Gets or sets dialog title
        /// </summary>
        public override string DialogTitle { get; set; } = Properties.Resources.ChangePassword;

        /// <summary>
        /// Gets or sets user's old password
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                // Trimming means " abcde " is stored and compared as "abcde", so surrounding
                // spaces never count toward length or equality.
                password = value.Trim();

                // Hiding the message on every edit removes stale feedback as soon as the user
                // retypes.
                this.ShowMessage = false;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Gets or sets new password
        /// </summary>
        public string NewPassword
        {
            get { return newPassword; }
            set
            {
                newPassword = value.Trim();

                this.ShowMessage = false;
                OnPropertyChanged("NewPassword");
            }
        }

        /// <summary>
        /// Gets or sets confirm new password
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
        /// Command for 'OK' button
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                // The command is created on first access and cached, so every later get returns
                // the same instance.
                return okCommand ??
                        (okCommand = new RelayCommand(param =>
                        {
                            // The password is changed and the window closed only when every check
                            // passes; otherwise CheckPassword has already set the message to show.
                            if (this.CheckPassword()) 
                            {
                                // The new value is assigned to the session's user object and then
                                // persisted with acceptChanges set to true.
                                session.CurrentUser.Password = this.NewPassword;
                                userRepository.Update(session.CurrentUser, acceptChanges:true);
                                this.CurrentWindowService.CloseWindow();
                            }
                        },
                        param =>
                        {
                            // Any empty field disables the button, for example after CheckPassword
                            // clears Password on a wrong old password.
                            return
                            !String.IsNullOrEmpty(newPassword) &&
                            !String.IsNullOrEmpty(password) &&
                            !String.IsNullOrEmpty(confirmPassword);
                        }));
            }
        }

        #region IDataErrorInfo members

        /// <summary>
        /// Returning null reports no object-level error, so only the per-property messages from the
        /// indexer apply.
        /// </summary>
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
                // Only these three property names are validated; any other name falls through to
                // String.Empty, which counts as no error.
                if (columnName == "Password")
                {
                    if (String.IsNullOrEmpty(password))
                        return "This field can not be empty.";
                }
                else if (columnName == "NewPassword")
                {
                    if (String.IsNullOrEmpty(newPassword))
                        return "This field can not be empty.";
                }
                else if (columnName == "ConfirmPassword")
                {
                    if (String.IsNullOrEmpty(confirmPassword))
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
            // A wrong old password is checked before the other rules, so a mismatch here reports
            // only this error.
            if (this.password != session.CurrentUser.Password)
            {
                this.ErrorMessage = Properties.Resources.IncorrectPassword;
                // Clearing Password empties the field and disables OK until it is retyped; its
                // setter also resets ShowMessage to false, so ShowMessage must be set true after
                // this line or the message would stay hidden.
                this.Password = String.Empty;
                this.ShowMessage = true;
                return false;
            }
            else if (this.newPassword != this.confirmPassword)
            {
                // New and confirm must be exactly equal after trimming, e.g. "abcde" and "abcdE"
                // fail.
                this.ErrorMessage = Properties.Resources.PasswordsAreNotTheSame;
                this.ShowMessage = true;
                return false;
            }
            else if (this.newPassword.Length < 5)
            {
                // The minimum length is five, so "abcd" (4) fails and "abcde" (5) passes.
                this.ShowMessage = true;
                this.ErrorMessage = Properties.Resources.PasswordIsTooWeak;
                return false;
            }

            // Reached only when the old password matches and the new password is confirmed and
            // long enough.
            return true;
        }
    }
}
