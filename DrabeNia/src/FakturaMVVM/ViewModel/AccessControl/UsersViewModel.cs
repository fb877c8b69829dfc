/*
 * Backs the user-management dialog: it lists the stored users, opens a UserDetailsViewModel dialog
 * to add or edit one, removes users after confirmation and controls whether the login window is
 * shown. Each add, edit or removal is applied both to the bound Users collection and to
 * FakturaModel.Users. Closing is blocked while login is enabled but no administrator is in the
 * list, and removing the last user turns login off.
 */
using FakturaMVVM.Model;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace FakturaMVVM.ViewModel.AccessControl
{
    public class UsersViewModel : Services.DialogViewModelBase
    {
        private Services.IDialogService dialogService;
        private ObservableCollection<User> users;
        private User user;

        /// <summary>
        /// Loaded from FakturaModel.Users on first read and kept afterwards; the setter replaces it
        /// without raising a change notification.
        /// </summary>
        public ObservableCollection<User> Users
        {
            get
            {
                if (users == null)
                {
                    users = FakturaModel.Users.Collection.ToObservableCollection<User>();
                }
                return users;
            }
            set
            {
                users = value;
            }
        }

        /// <summary>
        /// Selected user; the edit and remove commands can execute only while it is set.
        /// </summary>
        public User User
        {
            get { return user; }
            set
            {
                user = value;
                OnPropertyChanged("User");
            }
        }

        /// <summary>
        /// Reads and writes the global UseLogin flag; each write saves the global configuration at
        /// once.
        /// </summary>
        public bool ShowLoginWindow
        {
            get
            {
                return Configuration.GlobalConfig.UseLogin;
            }
            set
            {
                Configuration.GlobalConfig.UseLogin = value;
                Configuration.SaveGlobalConfig();
            }
        }

        private ICommand addUser;
        public ICommand AddUser
        {
            get
            {
                return addUser ?? (addUser = new RelayCommand(
                    param =>
                    {
                        var userDetailsVM = new UserDetailsViewModel();

                        // The user is created only when the dialog returns true; otherwise neither
                        // the list nor the model changes.
                        if (dialogService.ShowDialog(userDetailsVM, param, System.Windows.ResizeMode.NoResize).Value)
                        {
                            var user = new User() { Name = userDetailsVM.UserName, FirstName = userDetailsVM.FirstName, Password = userDetailsVM.Password, LastName = userDetailsVM.LastName, IsAdministrator = userDetailsVM.IsAdmin };
                            // Added to the bound collection and to the model, so the list shows
                            // the new user without reloading.
                            Users.Add(user);
                            FakturaModel.Users.Add(user, true);
                        }
                    }));
            }
        }

        private ICommand editCommand;
        public ICommand EditCommand
        {
            get
            {
                return editCommand ?? (editCommand = new RelayCommand(
                    param =>
                    {
                        // Expects an object array holding the user at index 0 and the dialog's
                        // second argument at index 1. CanExecute checks the selected User, but the
                        // user edited is the one passed here.
                        var parameters = param as object[];
                        var user = (User)parameters[0];
                        var userDetailsVM = new UserDetailsViewModel();
                        userDetailsVM.UserName = user.Name;
                        userDetailsVM.FirstName = user.FirstName;
                        userDetailsVM.LastName = user.LastName;
                        userDetailsVM.Password = user.Password;
                        // ConfirmPassword is prefilled with the same password, so an unchanged
                        // password already matches its confirmation.
                        userDetailsVM.ConfirmPassword = user.Password;
                        // The dialog has separate IsAdmin and IsNormal flags, and only the one
                        // matching the current role is set.
                        if (user.IsAdministrator)
                            userDetailsVM.IsAdmin = true;
                        else
                            userDetailsVM.IsNormal = true;

                        if (dialogService.ShowDialog(userDetailsVM, parameters[1], System.Windows.ResizeMode.NoResize).Value)
                        {
                            // The edited values are copied onto the same User instance held in
                            // Users, then saved through the model.
                            user.Name = userDetailsVM.UserName;
                            user.Password = userDetailsVM.Password;
                            user.FirstName = userDetailsVM.FirstName;
                            user.LastName = userDetailsVM.LastName;
                            user.IsAdministrator = userDetailsVM.IsAdmin;
                            FakturaModel.Users.Update(user, true);
                            // Refreshes the default collection view so the list redraws the
                            // changed fields of the existing item.
                            CollectionViewSource.GetDefaultView(Users).Refresh();
                        }
                    },
                    param =>
                    {
                        return User != null;
                    }));
            }
        }

        private ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new RelayCommand(
                    param =>
                    {
                        if (Messages.ShowQuestionMessage(Properties.MessageResources.AreYouSureYouWantToRemoveThisUser))
                        {
                            // The parameter is the user to remove; it leaves the model first and
                            // then the bound collection.
                            var item = (User)param;
                            FakturaModel.Users.Remove(item, true);
                            Users.Remove(item);
                            // With no users left, the login requirement is switched off in the
                            // global config.
                            if (Users.Count == 0)
                            {
                                Configuration.GlobalConfig.UseLogin = false;
                            }
                        }

                    },
                    param =>
                    {
                        return User != null;
                    }));
            }
        }

        private ICommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new RelayCommand(
                    param =>
                    {
                        // With login enabled, at least one administrator must remain in Users;
                        // otherwise a stop message is shown and the window stays open.
                        if (Configuration.GlobalConfig.UseLogin)
                        {
                            var res = Users.Where(s => s.IsAdministrator).Any();
                            if (!res)
                            {
                                Messages.ShowStopMessage(Properties.MessageResources.AddUserAdministratorOrDisableShowLoginWindow);
                                return;
                            }
                        }
                        CurrentWindowService.CloseWindow();
                    }));
            }
        }

        public string DialogTitle { get; } = Properties.Resources.Users;

        public UsersViewModel()
        {
            dialogService = new Services.DialogService();
        }

    }
}
