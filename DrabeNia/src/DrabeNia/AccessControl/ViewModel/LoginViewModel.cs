/*
 * Holds the state of the login dialog. When LoginCommand runs, the entered user name and password
 * are checked against the user repository. A match stores the user in the session and closes the
 * dialog. A miss shows a stop message and clears the password. IDataErrorInfo flags either field
 * while it is empty, and the administrator flag limits the match to administrators.
 */
using DrabeNia.Abstract;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DrabeNia.Common;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using Action = System.Action;

namespace DrabeNia.AccessControl.ViewModel
{
    public class LoginViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        private ISession session;
        private IMessageService messageService;
        private IUserRepository userRepository;

        private string userName;
        private string password;
        private bool isAdministrator;
        private ICommand loginCommand;

        #region Overrides of BaseDialogViewModel

        public override string DialogTitle { get; set; } = "Login";

        #endregion

        public LoginViewModel(ISession session, IMessageService messageService, IUserRepository userRepository)
        {
            this.session = session;
            this.messageService = messageService;
            this.userRepository = userRepository;
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                // The password is trimmed when set, so leading and trailing spaces never reach the
                // comparison; the user name is compared exactly as typed.
                password = value.Trim();
                OnPropertyChanged("Password");
            }
        }

        public bool CheckIfAdministrator
        {
            get { return isAdministrator; }
            set { isAdministrator = value; }
        }

        public ICommand LoginCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding gets the same
                // instance.
                return loginCommand ?? (loginCommand = new RelayCommand(
                           param =>
                           {
                               // Takes the first user whose name and password both match exactly.
                               // With the administrator flag set, the user must also be an
                               // administrator; otherwise any matching user passes. For example, a
                               // non-administrator with correct credentials fails while the flag
                               // is on.
                               var user = userRepository.Collection.Where(
                                   s =>
                                       s.Name == userName && s.Password == password &&
                                       ((CheckIfAdministrator && s.IsAdministrator) || !CheckIfAdministrator)).FirstOrDefault();

                               if (user != null)
                               {
                                   session.CurrentUser = user;
                                   CurrentWindowService.CloseWindow();
                               }
                               else
                               {
                                   messageService.ShowStopMessage(DrabeNia.Properties.MessageResources.IncorrectUserUameOrOassword);
                                   // Clearing goes through the property, so the change is raised
                                   // and the empty-field error for Password shows again.
                                   Password = string.Empty;
                               }
                           }, null));
            }
        }

        #region Implementation of IDataErrorInfo

        public string Error
        {
            // Null means there is no object-level error, so only per-field errors are reported.
            get { return null; }
        }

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
                }

                // An empty string marks the field as valid; any other property name also ends up
                // here.
                return string.Empty;
            }
        }

        #endregion
    }
}
