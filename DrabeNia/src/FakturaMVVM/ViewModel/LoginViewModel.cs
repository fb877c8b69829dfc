/*
 * Backs the login dialog by checking the entered name and password against the loaded user list.
 * On a match, it stores the user as `Configuration.CurrentUser` and closes the window with a true
 * DialogResult. The password is not bound; it is read through the window itself, which must
 * implement IPassword. Message carries the feedback shown to the user, and InputCommand clears it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FakturaMVVM.Core;
using FakturaMVVM.Model;

namespace FakturaMVVM.ViewModel
{
    public class LoginViewModel : BaseNotifyErrorViewModel
    {
        #region Parametrs

        private string userName;
        private string message;

        private ICommand inputCommand;
        private ICommand okCommand;

        /// <summary>
        /// Captured once when the view model is created, so users added afterwards to that source
        /// are only seen if they are added to this same collection.
        /// </summary>
        private ObservableCollection<User> Users = FakturaModel.Users.GetUsers;

        #endregion

        #region Properties

        public string UserName
        {
            get
            {
                return userName;
            }
            // An empty or null value records an EnterUserName validation error under "UserName".
            // Any other value clears that error, and the value is stored in either case.
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    AddError("UserName", Properties.MessageResources.EnterUserName);
                }
                else
                {
                    RemoveError("UserName");
                }

                userName = value;
                OnPropertyChanged("UserName");
            }
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        public ICommand InputCommand
        {
            get
            {
                return inputCommand ??
                            (inputCommand = new RelayCommand(param =>
                                {
                                    Message = string.Empty;
                                }));
            }
        }

        public ICommand OKCommand
        {
            get
            {
                return okCommand ??
                            (okCommand = new RelayCommand(param =>
                            {
                                // The command parameter must be the login Window, and that window
                                // must also implement IPassword to supply the password text.
                                var window = param as Window;
                                var passwordBox = window as IPassword;

                                if (String.IsNullOrEmpty(passwordBox.Password))
                                {
                                    Message = Properties.MessageResources.EnterPassword;
                                    return;
                                }

                                // Name and password are compared with `==`, which is exact and
                                // case-sensitive. Inactive users never match, and the first user
                                // meeting all conditions is used.
                                var users = Users.Where(s => s.Name == userName && s.Password == passwordBox.Password && s.IsActive).FirstOrDefault();

                                if (users != null)
                                {
                                    Configuration.CurrentUser = users;
                                    window.DialogResult = true;
                                    window.Close();
                                }
                                else
                                {
                                    // On failure, both fields are cleared. Setting UserName to
                                    // empty also records the EnterUserName validation error
                                    // through its setter.
                                    Message = Properties.MessageResources.WrongUserOrPassword;
                                    UserName = string.Empty;
                                    passwordBox.Password = string.Empty;
                                }
                            })); ;
            }
            set { okCommand = value; }
        }

        #endregion
    }
}
