/*
 * Backs a dialog in which the signed-in user replaces their password. The view pushes the three
 * password boxes into the trimmed properties, and IDataErrorInfo flags any that are empty.
 * OkCommand runs CheckPassword before writing the new password onto session.CurrentUser and saving
 * it through the user repository. ErrorMessage and ShowMessage drive the message banner: every
 * password edit hides it, and a failed check shows it. The command stays disabled until all three
 * fields are non-empty.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Properties;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace DrabeNia.Modules.AccessControl.ViewModel
{
    public class ChangePasswordViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Taken from the repository's UserRepository in the constructor and used only to update
        /// and save the current user.
        /// </summary>
        private IRepository<UserModel> _userRepository;
        private ISession session;

        public override string DialogTitle { get; set; } = Resources.ChangePassword;
        public ChangePasswordViewModel(IRepository repository, ISession session)
        {
            _userRepository = repository.UserRepository;
            this.session = session;
        }

        private string password, newPassword, confirmPassword, messgae;
        private bool showMessage;

        public string Password
        {
            get => password;
            set
            {
                // Trimming drops surrounding spaces, so " abc " is checked and stored as "abc";
                // every later comparison sees the trimmed text.
                password = value.Trim();
                // Any edit hides the banner left by a previous failed attempt.
                ShowMessage = false;
                OnPropertyChanged("Password");
            }
        }

        public string NewPassword
        {
            get => newPassword;
            set
            {
                newPassword = value.Trim();
                ShowMessage = false;
                OnPropertyChanged("NewPassword");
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

        private ICommand okCommand;

        public ICommand OkCommand
        {
            get
            {
                if (okCommand == null)
                {
                    // Saves only when CheckPassword passes; on failure the dialog stays open and
                    // shows the message.
                    okCommand = new RelayCommand(param =>
                    {
                        if (CheckPassword())
                        {
                            // The session's user object is changed in place and then handed to
                            // Update, so the session sees the new password at once.
                            session.CurrentUser.Password = NewPassword;
                            _userRepository.Update(session.CurrentUser);
                            _userRepository.SaveChanges();
                            CurrentWindowService.CloseWindow();
                        }
                    }, param => !string.IsNullOrEmpty(newPassword) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(confirmPassword));
                }

                return okCommand;
            }
        }

        /// <summary>
        /// No object-level error; validation is done per field through the indexer.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// Returns the text WPF shows for the named field: an error for an empty Password,
        /// NewPassword or ConfirmPassword, and string.Empty, which WPF treats as valid, for
        /// everything else.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Password":
                        if (string.IsNullOrEmpty(password))
                        {
                            return "This field can not be empty.";
                        }
                        break;

                    case "NewPassword":
                        if (string.IsNullOrEmpty(newPassword))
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
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Stops at the first failure, in this order: the current password must equal the session
        /// user's stored one, the new and confirmation texts must match, and the new one must be at
        /// least five characters.
        /// </summary>
        private bool CheckPassword()
        {
            if (password != session.CurrentUser.Password)
            {
                ErrorMessage = Resources.IncorrectPassword;
                // Clearing Password also sets ShowMessage to false through its setter, which is
                // why ShowMessage is set to true only after this line.
                Password = string.Empty;
                ShowMessage = true;
                return false;
            }

            if (newPassword != confirmPassword)
            {
                ErrorMessage = Resources.PasswordsAreNotTheSame;
                ShowMessage = true;
                return false;
            }

            // Five characters is the minimum: "abcd" (4) is rejected as too weak, while "abcde"
            // (5) passes.
            if (newPassword.Length < 5)
            {
                ShowMessage = true;
                ErrorMessage = Resources.PasswordIsTooWeak;
                return false;
            }

            return true;
        }
    }
}
