/*
 * Backs a login dialog that looks up a user by name and password in FakturaModel.Users. On success
 * it stores that user in Configuration.CurrentUser and closes the window. An optional
 * administrator check narrows the lookup to administrator accounts. The IDataErrorInfo indexer
 * only flags empty fields and does not gate the login command, which has no CanExecute and can run
 * with empty input.
 */
using FakturaMVVM.Model;
using FakturaMVVM.Services;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using FakturaMVVM.Properties;
using System.Windows.Forms;

namespace FakturaMVVM.ViewModel.AccessControl
{
    class LoginViewModel : DialogViewModelBase, IDataErrorInfo
    {
        #region Fields
        private string userName;
        private string password;
        private bool isAdministrator;
        private ICommand loginCommand;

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
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                // Password is trimmed but UserName is not, so a name typed with a trailing space
                // will not match a stored name without one.
                this.password = value.Trim();
                OnPropertyChanged("Password");
            }
        }
        /// <summary>
        /// When true, only users flagged IsAdministrator can log in; when false, any user with
        /// matching credentials can.
        /// </summary>
        public bool CheckIfAdministrator
        {
            get
            {
                return this.isAdministrator;
            }
            set
            {
                this.isAdministrator = value;
            }
        }
        #endregion Properties

        #region Commands
        public ICommand LoginCommand
        {
            get
            {
                return this.loginCommand ??
                    (this.loginCommand = new RelayCommand(param =>
                    {
                        // String comparison with == is ordinal and case-sensitive. If several
                        // users share the name and password, the first in collection order wins.
                        User user = FakturaModel.Users.Collection.Where(
                        s => s.Name == this.userName && s.Password == this.password &&
                            ((CheckIfAdministrator && s.IsAdministrator) || CheckIfAdministrator == false)).FirstOrDefault();
                        if (user != null)
                        {
                            Configuration.CurrentUser = user;
                            CurrentWindowService.CloseWindow();
                        }
                        else
                        {
                            // On failure the password is cleared so it must be retyped, while the
                            // user name is kept.
                            Messages.ShowStopMessage(MessageResources.IncorrectUserUameOrOassword);
                            this.Password = string.Empty;
                        }
                    }));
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
        /// Reports an empty UserName or Password to the bound view; any other column or filled
        /// field gets string.Empty.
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
                }
                return string.Empty;
            }
        }
        #endregion Error Handling

        #region DialogTitle
        public new string DialogTitle { get; } = "Login";
        #endregion DialogTitle

    }
}
