/*
 * Backs a window that lists users, lets them be created, edited and deleted, and stores the
 * require-logging setting. Outside design mode Users comes from FakturaModel.Users.
 * ViewLoadedCommand must run with the host window before Edit or New, because both use that window
 * as the dialog Owner. Edit and New open a UserView driven by a UserViewModel. New adds the user
 * only if the dialog returns true, while Edit changes the passed user in place. Delete asks for
 * confirmation, refuses users linked to documents and then removes the user from Users. Save
 * writes RequireLogging to the settings and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FakturaMVVM.Core;
using System.Windows.Input;
using FakturaMVVM.Views;
using System.Windows;
using FakturaMVVM.Model;
using System.Collections.ObjectModel;
namespace FakturaMVVM.ViewModel
{
    public class UsersListViewModel : BaseViewModel
    {
        private Window mainView;
        public ObservableCollection<User> Users { get; set; }
        public User CurrentUser { get; set; }
        private ICommand c_deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {

                if (c_deleteCommand == null)
                {
                    c_deleteCommand = new RelayCommand(
                        param =>
                        {
                            // Confirmation is asked before the parameter is checked for a User.
                            if (MessageBox.Show(Properties.MessageResources.AreYouSureToDeleteTheUser,
                  Properties.Resources.Message, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                User user = param as User;

                                if (user != null)
                                {
                                    // A user referenced by any document through UserID is kept; a
                                    // message is shown and nothing is removed.
                                    if (FakturaModel.Documents.Collection.Where(s => s.UserID == user.ID).Count() > 0)
                                    {
                                        MessageBox.Show(Properties.MessageResources.CanNotDeleteUserBecauseHeIsConnectedWithExistingDocuments,
                                  Properties.Resources.Message, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        return;
                                    }

                                    // If the deleted user was the default, the default flag moves
                                    // to the logged-in user.
                                    if (user.IsDefault)
                                        Configuration.CurrentUser.IsDefault = true;

                                    Users.Remove(user);
                                }
                            }
                        },
                        param => { if (param != null && ((User)param).ID != Configuration.CurrentUser.ID && Configuration.CurrentUser.Admin) return true; return false; }
                         );
                }
                // Enabled only for a non-null parameter whose ID differs from the logged-in
                // user's, and only when the logged-in user is Admin.
                return c_deleteCommand;
            }
            set
            {
                c_deleteCommand = value;
            }
        }

        private ICommand c_editCommand;
        public ICommand EditCommand
        {
            get
            {
                if (c_editCommand == null)
                {
                    c_editCommand = new RelayCommand(
                        param =>
                        {
                            var user = param as User;

                            UserViewModel userVM = new UserViewModel(user);
                            UserView userView = new UserView { DataContext = userVM, Owner = mainView };
                            // Both password entries are prefilled with the stored password, so the
                            // match check in UserViewModel's Save passes when the password is left
                            // unchanged.
                            IPassword pass = userView as IPassword;
                            pass.Password = user.Password;
                            pass.ConfirmPassword = user.Password;
                            userVM.PasswordView = pass;
                            userView.ShowDialog();
                        },
                        param => { if (param != null) return true; return false; }
                        );
                }
                return c_editCommand;
            }
            set
            {
                c_editCommand = value;
            }
        }

        private ICommand c_viewLoadedCommand;
        public ICommand ViewLoadedCommand
        {
            get
            {
                return c_viewLoadedCommand;
            }
            set
            {
                c_viewLoadedCommand = value;
            }
        }

        private ICommand c_saveCommand;
        public ICommand SaveCommand
        {
            // Copies RequireLogging.Value into the settings; the parameter must be the window to
            // close.
            get { if (c_saveCommand == null) { c_saveCommand = new RelayCommand(param => { Properties.Settings.Default.RequireLogging = RequireLogging.Value; (param as Window).DialogResult = true; (param as Window).Close(); }, null); } return c_saveCommand; }
            set { c_saveCommand = value; }
        }

        private ICommand c_newUserCommand;
        public ICommand NewUserCommand
        {
            get
            {
                if (c_newUserCommand == null)
                {
                    c_newUserCommand = new RelayCommand(
                        param =>
                        {
                            UserViewModel userVM = new UserViewModel();
                            UserView userView = new UserView { DataContext = userVM, Owner = mainView };
                            // The entries are not prefilled here, so both must be typed for a new
                            // user.
                            userVM.PasswordView = userView;
                            userView.ShowDialog();
                            // DialogResult is true only when UserViewModel's Save set it;
                            // otherwise the new user is discarded.
                            if (userView.DialogResult.Value)
                                Users.Add(userVM.CurrentUser);
                        },
                        null
                         );
                }
                return c_newUserCommand;
            }
            set
            {
                c_newUserCommand = value;
            }
        }

        private bool? requireLogging = null;
        public bool? RequireLogging
        {
            // While the backing field is null the stored setting is returned, e.g. setting true
            // and field null gives true; once assigned, the field takes precedence.
            get { if (!requireLogging.HasValue) return Properties.Settings.Default.RequireLogging; return requireLogging; }
            set { requireLogging = value; }
        }

        /// <summary>
        /// Acts only when RequireLogging differs from the stored setting: it stores the new value,
        /// clears IsDefault on the single current default user (SingleOrDefault throws if more than
        /// one has it) and marks the logged-in user as default.
        /// </summary>
        private void setDefaultUser()
        {
            if (Properties.Settings.Default.RequireLogging != RequireLogging.Value)
            {
                Properties.Settings.Default.RequireLogging = RequireLogging.Value;
                User oldDefautlUser = Users.SingleOrDefault(s => s.IsDefault);
                if (oldDefautlUser != null)
                    oldDefautlUser.IsDefault = false;

                Configuration.CurrentUser.IsDefault = true;

            }
        }

        public UsersListViewModel()
        {
            // In the designer, Users stays unassigned.
            if (!IsInDesignMode)
            {
                Users = FakturaModel.Users.GetUsers;
            }

            // Stores the window passed in as mainView, the Owner for the user dialogs.
            c_viewLoadedCommand = new RelayCommand(arg => { mainView = (Window)arg; }, null);
        }
    }
}
