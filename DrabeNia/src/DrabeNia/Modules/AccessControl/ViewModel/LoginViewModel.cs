/*
 * Lets a user sign in by matching the typed name and password against the user repository, and can
 * also require an administrator account. On a match, the user is stored in the shared session and
 * the dialog closes. Otherwise a stop message is shown and the password is cleared. The
 * IDataErrorInfo members give the view an error text for each empty field.
 */
using System.Linq;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Services;
using System.ComponentModel;
using DrabeNia.Core;

namespace DrabeNia.Modules.AccessControl.ViewModel
{
    public class LoginViewModel : BaseDialogViewModel, IDataErrorInfo
    {
        #region Private Variables

        private ISession session;
        private IMessageService messageService;
        private IRepository<UserModel> userRepository;
        string userName;
        string password;
        bool isAdministrator;

        private ICommand loginCommand;

        #endregion

        public override string DialogTitle { get; set; } = "Login";

        /// <summary>
        /// Only the user collection is kept from the repository; the session and message service
        /// are used later by the login command.
        /// </summary>
        public LoginViewModel(ISession session, IMessageService messageService, IRepository repository)
        {
            this.session = session;
            this.messageService = messageService;
            userRepository = repository.UserRepository;
        }

        #region Public Properties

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
                // Whitespace around the typed password is dropped, so "  abc " is compared as
                // "abc"; the user name is kept exactly as typed.
                password = value?.Trim();
                OnPropertyChanged("Password");
            }
        }

        public bool CheckIfAdministrator
        {
            get { return isAdministrator; }
            set { isAdministrator = value; }
        }
        #endregion

        #region Commands
        public ICommand LoginCommand
        {
            get
            {
                // The command is built on first read and reused afterwards; its parameter is not
                // used.
                return loginCommand ?? (loginCommand = new RelayCommand(param =>
                {
                    // Needs an exact name and password match. When CheckIfAdministrator is true
                    // the user must also be an administrator; when false, any matching user
                    // passes. With several matches, the first in the collection is taken.
                    var user = userRepository.Collection.Where(s => s.Name == userName && s.Password == password &&
                                                 ((CheckIfAdministrator && s.IsAdministrator) || !CheckIfAdministrator))
                                                        .FirstOrDefault();
                    if (user != null)
                    {
                        session.CurrentUser = user;
                        CurrentWindowService.CloseWindow();
                    }
                    else
                    {
                        messageService.ShowStopMessage(Properties.MessageResources.IncorrectUserUameOrOassword);
                        // Going through the property raises the change notification, so the view
                        // sees the cleared value and the Password rule below reports it as empty.
                        Password = string.Empty;
                    }
                }));
            }
        }
        #endregion

        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                // An empty string means no error for the named property, and any other property
                // name is never flagged.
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
                return string.Empty;
            }
        }
    }
}
