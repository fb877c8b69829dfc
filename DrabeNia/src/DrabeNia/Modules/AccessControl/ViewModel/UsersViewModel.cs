/*
 * Drives the user management dialog, listing every stored user as a UserViewModel. The add, edit
 * and permissions commands open a dialog and, when it returns true, write the result to the user
 * repository and save at once; remove asks for confirmation first. Each command updates the Users
 * list and the repository itself, keeping the two in step. Checks keep an administrator: the last
 * one can be neither removed nor demoted, and CanClose, called from the window's Closing event,
 * refuses to close while login is on and no administrator is listed.
 */
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Properties;
using DrabeNia.Services;
using DrabeNia.Shared;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DrabeNia.Modules.AccessControl.ViewModel
{
    public class UsersViewModel : BaseDialogViewModel
    {
        private IDialogService dialogService;
        private IGlobalSettings globalSettings;
        private IRepository<UserModel> _userRepository;
        private IMessageService messageService;

        public override string DialogTitle { get; set; } = Resources.Users;

        public UsersViewModel(IDialogService dialogService,
                              IGlobalSettings globalSettings,
                              IRepository repository,
                              IMessageService messageService)
        {
            this.dialogService = dialogService;
            this.globalSettings = globalSettings;
            _userRepository = repository.UserRepository;
            this.messageService = messageService;
        }

        #region Properties

        private ObservableCollection<UserViewModel> users;
        private UserViewModel user;

        public ObservableCollection<UserViewModel> Users
        {
            get
            {
                if (users == null)
                {
                    // Built on the first read from the repository's collection; later changes are
                    // made on this list alongside the repository and do not reread it.
                    users = _userRepository.Collection.Select(u => new UserViewModel(u)).ToObservableCollection();
                }

                return users;
            }
            set => users = value;
        }

        public UserViewModel User
        {
            get => user;
            set
            {
                user = value;
                OnPropertyChanged("User");
            }
        }

        public bool ShowLoginWindow
        {
            get => globalSettings.UseLogin;
            // Every change is persisted at once, without waiting for the dialog to close.
            set
            {
                globalSettings.UseLogin = value;
                globalSettings.SaveSettings();
            }
        }
        #endregion

        #region Commands

        private ICommand addUser;

        public ICommand AddUser
        {
            get
            {
                if (addUser == null)
                {
                    // The command parameter is only forwarded to ShowDialog.
                    addUser = new RelayCommand(param =>
                    {
                        // A fresh details view model for each add; its constructor locks the type
                        // to administrator when no user is stored yet.
                        UserDetailsViewModel userDetails = new UserDetailsViewModel(_userRepository, messageService);
                        if (dialogService.ShowDialog(userDetails, param, ResizeMode.NoResize) == true)
                        {
                            UserModel user = new UserModel
                            {
                                Name = userDetails.UserName,
                                FirstName = userDetails.FirstName,
                                Password = userDetails.Password,
                                LastName = userDetails.LastName,
                                IsAdministrator = userDetails.IsAdmin
                            };
                            // The name check runs after the dialog has closed, so a duplicate name
                            // shows a stop message and nothing is added.
                            if (_userRepository.Collection.Where(s => s.Name == user.Name).Any())
                            {
                                messageService.ShowStopMessage(MessageResources.User_with_that_name_already_exist);
                                return;
                            }

                            // The new user goes into both the list and the repository, so it
                            // appears without a reload.
                            Users.Add(new UserViewModel(user));
                            _userRepository.Add(user);
                            _userRepository.SaveChanges();
                        }
                    });
                }

                return addUser;
            }
        }

        private ICommand editCommand;

        public ICommand EditCommand
        {
            get
            {
                if (editCommand == null)
                {
                    editCommand = new RelayCommand(param =>
                    {
                        // The parameter is an object array: the selected UserViewModel first, and
                        // the value forwarded to ShowDialog second.
                        object[] objects = param as object[];
                        UserViewModel item = (UserViewModel)objects[0];
                        // The confirmation is prefilled with the stored password, so an edit that
                        // leaves the password alone still passes CheckPassword.
                        UserDetailsViewModel userDetails = new UserDetailsViewModel(_userRepository, messageService)
                        {
                            UserName = item.Name,
                            FirstName = item.FirstName,
                            LastName = item.LastName,
                            Password = item.Password,
                            ConfirmPassword = item.Password,
                        };

                        if (item.IsAdministrator)
                        {
                            userDetails.IsAdmin = true;

                            // Fewer than two stored administrators means this one is the last, so
                            // the access type is locked. Example: one administrator among five
                            // users gives a count of 1, and the type cannot be changed.
                            if (_userRepository.Collection.Where(s => s.IsAdministrator).Count() < 2)
                            {
                                userDetails.AccessTypeEnabled = false;
                            }
                        }
                        else userDetails.IsNormal = true;
                        

                        if (dialogService.ShowDialog(userDetails, objects[1], ResizeMode.NoResize) == true)
                        {
                            // The Id filter lets a user keep its own name; only a different user
                            // with the same name blocks the save.
                            if (_userRepository.Collection.Where(s => s.Name == userDetails.UserName && s.Id != item.User.Id).Any())
                            {
                                messageService.ShowStopMessage(MessageResources.User_with_that_name_already_exist);
                                return;
                            }

                            // The wrapper writes straight into item.User, so the list refreshes
                            // through its notifications, and that same model is passed to Update.
                            item.Name = userDetails.UserName;
                            item.Password = userDetails.Password;
                            item.FirstName = userDetails.FirstName;
                            item.LastName = userDetails.LastName;
                            item.IsAdministrator = userDetails.IsAdmin;

                            _userRepository.Update(item.User);
                            _userRepository.SaveChanges();
                        }

                    }, param => User != null);
                }

                return editCommand;
            }
        }

        private ICommand permissionsCommand;

        public ICommand PermissionsCommand
        {
            get
            {
                if (permissionsCommand == null)
                {
                    // Administrators are excluded by the can-execute check; the selected user's
                    // model is edited by the dialog and saved only when it returns true.
                    permissionsCommand = new RelayCommand(param =>
                    {
                        PermissionsViewModel permissions = new PermissionsViewModel(user.User);
                        if (dialogService.ShowDialog(permissions, ResizeMode.CanResize) == true)
                        {
                            _userRepository.Update(User.User);
                            _userRepository.SaveChanges();
                        }
                    }, param => User != null && !User.IsAdministrator);
                }

                return permissionsCommand;
            }
        }

        private ICommand removeCommand;

        public ICommand RemoveCommand
        {
            get
            {
                if (removeCommand == null)
                {
                    removeCommand = new RelayCommand(param =>
                    {
                        if (messageService.ShowQuestionMessage(MessageResources.AreYouSureYouWantToRemoveThisUser))
                        {
                            // The user to remove comes from the command parameter, while
                            // can-execute only checks that something is selected.
                            UserViewModel mod = (UserViewModel)param;

                            if(mod.IsAdministrator)
                            {
                                // A count below two means this is the only administrator, so
                                // removal stops before anything is deleted.
                                if (_userRepository.Collection.Where(s => s.IsAdministrator).Count() < 2)
                                {
                                    messageService.ShowStopMessage(MessageResources.AtLeastOneAdministratorRequired);
                                    return;
                                }
                            }

                            // The repository is changed and saved before the list, so an exception
                            // from saving leaves the user in the list.
                            _userRepository.Delete(mod.User);
                            _userRepository.SaveChanges();
                            Users.Remove(mod);

                            // With no users left, the login screen is switched off and persisted,
                            // since nobody would remain to sign in.
                            if (Users.Count == 0)
                            {
                                globalSettings.UseLogin = false;
                                globalSettings.SaveSettings();
                            }
                        }
                    }, param => User != null);
                }
                return removeCommand;
            }
        }

        #endregion

        /// <summary>
        /// With the login on, the dialog closes only when an administrator is among the users, so
        /// nobody is locked out of the program.
        /// </summary>
        public bool CanClose()
        {
            // Checks the in-memory list, not the repository; with login off, the dialog may always
            // close.
            if (globalSettings.UseLogin && !Users.Any(s => s.IsAdministrator))
            {
                messageService.ShowStopMessage(MessageResources.AddUserAdministratorOrDisableShowLoginWindow);
                return false;
            }

            return true;
        }
    }
}
