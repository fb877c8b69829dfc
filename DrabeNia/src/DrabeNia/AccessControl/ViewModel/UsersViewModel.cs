/*
 * Backs the user administration dialog. It lists users from the repository wrapped in
 * UserViewModel, tracks the selected User, and exposes commands to add, edit, change permissions
 * for and remove users. Each command opens a child dialog or question through the dialog and
 * message services, then applies the result to both the in-memory Users list and IUserRepository.
 * Name uniqueness and the rule that at least one administrator must remain are enforced here.
 * ShowLoginWindow reads and writes the login setting straight through global settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Configuration.Abstract;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Properties;

namespace DrabeNia.AccessControl.ViewModel
{
    public class UsersViewModel : BaseDialogViewModel
    {
        private IDialogService dialogService;
        private IGlobalSettings globalSettings;
        private IUserRepository userRepository;
        private IMessageService messageService;

        /// <summary>
        /// Filled on first read of Users. After that, the commands keep it in step with the
        /// repository by hand.
        /// </summary>
        private ObservableCollection<UserViewModel> users;
        /// <summary>
        /// The selected row. The edit, remove and permissions commands can run only while it is
        /// non-null.
        /// </summary>
        private UserViewModel user;

        private ICommand addUser;
        private ICommand editCommand;
        private ICommand permissionsCommand;
        private ICommand removeCommand;

        public override string DialogTitle { get; set; } = Resources.Users;

        public UsersViewModel(IDialogService dialogService, IGlobalSettings globalSettings, IUserRepository userRepository, IMessageService messageService)
        {
            this.dialogService = dialogService;
            this.globalSettings = globalSettings;
            this.userRepository = userRepository;
            this.messageService = messageService;
        }

        public ObservableCollection<UserViewModel> Users
        {
            get
            {
                if (users == null)
                {
                    // First access takes a snapshot of the repository. Later changes show up only
                    // through the commands below, which update both sides.
                    users = userRepository.Collection.Select(u => new UserViewModel(u)).ToObservableCollection();
                }
                return users;
            }

            set
            {
                users = value;
            }
        }

        public UserViewModel User
        {
            get
            {
                return user;
            }

            set
            {
                user = value;
                OnPropertyChanged("User");
            }
        }

        public bool ShowLoginWindow
        {
            get
            {
                return globalSettings.UseLogin;
            }

            set
            {
                // Every toggle is saved at once.
                globalSettings.UseLogin = value;
                globalSettings.SaveSettings();
            }
        }

        public ICommand AddUser
        {
            get
            {
                // The command is built once and cached. Its parameter is passed on to ShowDialog.
                return addUser ?? (addUser = new RelayCommand(param =>
                {
                    UserDetailsViewModel userDetailsViewModel = new UserDetailsViewModel(userRepository, messageService);
                    // ShowDialog returns a nullable bool, so only an explicit true goes on; false
                    // or null leaves everything unchanged.
                    if (dialogService.ShowDialog(userDetailsViewModel, param, ResizeMode.NoResize).Value is true)
                    {
                        User user = new User { Name = userDetailsViewModel.UserName, FirstName = userDetailsViewModel.FirstName, Password = userDetailsViewModel.Password, LastName = userDetailsViewModel.LastName, IsAdministrator = userDetailsViewModel.IsAdmin };

                        // A duplicate name stops here, before anything is added. Neither the list
                        // nor the repository changes, and the entered data is dropped.
                        if (userRepository.Collection.Where(s => s.Name == user.Name).Any())
                        {
                            messageService.ShowStopMessage(MessageResources.User_with_that_name_already_exist);
                            return;
                        }

                        // The list entry and the repository entry share the same User instance, so
                        // later edits through the wrapper reach the stored entity.
                        Users.Add(new UserViewModel(user));

                        userRepository.Add(user);
                    }
                }));
            }
        }

        public ICommand EditCommand
        {
            get
            {
                // The can-execute check looks at the selected User, but the user that is edited
                // comes from the parameter.
                return editCommand ?? (editCommand = new RelayCommand(param =>
                {
                    // The parameter must be an object array: element 0 is the UserViewModel to
                    // edit and element 1 goes to ShowDialog. Any other shape throws.
                    var objects = param as object[];
                    var userToUpdate = (UserViewModel)objects[0];

                    UserDetailsViewModel userDetailsViewModel = new UserDetailsViewModel(userRepository, messageService);
                    userDetailsViewModel.UserName = userToUpdate.Name;
                    userDetailsViewModel.FirstName = userToUpdate.FirstName;
                    userDetailsViewModel.LastName = userToUpdate.LastName;
                    userDetailsViewModel.Password = userToUpdate.Password;
                    // The confirm field is prefilled with the same value, so an unchanged password
                    // already matches.
                    userDetailsViewModel.ConfirmPassword = userToUpdate.Password;

                    if (userToUpdate.IsAdministrator)
                    {
                        userDetailsViewModel.IsAdmin = true;
                        // Example: with administrators {A}, the count is 1, which is below 2, so
                        // the access type control is disabled and the only administrator cannot be
                        // demoted. With {A, B}, it stays enabled.
                        if (userRepository.Collection.Where(s => s.IsAdministrator).Count() < 2)
                        {
                            userDetailsViewModel.AccessTypeEnabled = false;
                        }
                    }
                    else
                    {
                        userDetailsViewModel.IsNormal = true;
                    }

                    // The dialog edits its own copies of the fields, so cancelling leaves the user
                    // untouched.
                    if (dialogService.ShowDialog(userDetailsViewModel, objects[1], ResizeMode.NoResize).Value is true)
                    {
                        // The user's own ID is excluded, so keeping the current name passes, while
                        // taking another user's name stops the edit.
                        if (userRepository.Collection.Where(s => s.Name == userDetailsViewModel.UserName && s.ID != userToUpdate.User.ID).Any())
                        {
                            messageService.ShowStopMessage(MessageResources.User_with_that_name_already_exist);
                            return;
                        }

                        // These setters change the shared entity and raise notifications for the
                        // list, and then Update persists the entity.
                        userToUpdate.Name = userDetailsViewModel.UserName;
                        userToUpdate.Password = userDetailsViewModel.Password;
                        userToUpdate.FirstName = userDetailsViewModel.FirstName;
                        userToUpdate.LastName = userDetailsViewModel.LastName;
                        userToUpdate.IsAdministrator = userDetailsViewModel.IsAdmin;

                        userRepository.Update(userToUpdate.User);
                    }
                }, s => User != null));
            }
        }

        public ICommand PermissionsCommand
        {
            get
            {
                // Enabled only for a selected non-administrator. The repository is updated only
                // when the permissions dialog returns true.
                return permissionsCommand ?? (permissionsCommand = new RelayCommand(param =>
                {
                    PermissionsViewModel permissionsViewModel = new PermissionsViewModel(user.User);
                    if (dialogService.ShowDialog(permissionsViewModel, ResizeMode.NoResize).Value is true)
                    {
                        userRepository.Update(User.User);
                    }
                },
                canExecute => User != null && !User.IsAdministrator));
            }
        }

        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new RelayCommand(param =>
                {
                    // Confirmation comes first. The user removed is the parameter, not necessarily
                    // the selected User.
                    if (messageService.ShowQuestionMessage(MessageResources.AreYouSureYouWantToRemoveThisUser))
                    {
                        UserViewModel user = (UserViewModel)param;

                        if (user.IsAdministrator)
                        {
                            // The same last-administrator rule: with only one administrator, the
                            // removal is refused and nothing is deleted.
                            if (userRepository.Collection.Where(s => s.IsAdministrator).Count() < 2)
                            {
                                messageService.ShowStopMessage(MessageResources.AtLeastOneAdministratorRequired);
                                return;
                            }
                        }

                        // The user is removed from the repository first, then from the visible
                        // list.
                        userRepository.Remove(user.User);
                        Users.Remove(user);

                        // Once no users remain, login is switched off and saved, since no account
                        // is left to log in with.
                        if (Users.Count == 0)
                        {
                            globalSettings.UseLogin = false;
                            globalSettings.SaveSettings();
                        }
                    }
                }, s => User != null));
            }
        }
    }
}
