using System;
using System.IO;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.Modules.AccessControl.ViewModel;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// Users, login, permissions and change password on the real user store (Users.xml in the
    /// app-data folder, shared by all companies). Adding, editing and removing users run behind
    /// the dialog and message services, which cannot be faked here, so those paths are not run.
    /// Each test starts a new store and removes it afterwards.
    /// </summary>
    public class AccessControlTests : IDisposable
    {
        public void Dispose() => File.Delete(UsersFile);

        private static string UsersFile => Path.Combine(TestAppData.Paths.AppFullPath, "Users.xml");

        private static XmlRepositories Repositories() => new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());

        /// <summary>Starts a new, empty user store holding only the given users.</summary>
        private static XmlRepositories NewUserStore(params (string name, string password, bool admin)[] users)
        {
            // Any file left over is removed first, so the store holds only the users given here.
            File.Delete(UsersFile);
            var repository = Repositories();
            foreach (var user in users)
                repository.UserRepository.Add(new UserModel { Name = user.name, Password = user.password, FirstName = user.name, LastName = "Smith", IsAdministrator = user.admin });
            // Saved to the file so that a new XmlRepositories from Repositories() reads these
            // users back.
            repository.UserRepository.SaveChanges();
            return repository;
        }

        [Fact]
        public void LoginWithTheRightPasswordSetsTheSessionUserAndAWrongOneOrANonAdministratorWhereOneIsNeededIsRefused()
        {
            var repository = NewUserStore(("anna", "secret", true), ("bob", "pass123", false));
            var session = new FakeSession();
            var window = new FakeWindow();
            // The message service is null, so any path that shows a message throws.
            var login = new LoginViewModel(session, null, repository) { CurrentWindowService = window, UserName = "anna", Password = "wrong" };

            // A refusal shows a stop message through IMessageService, null here: the throw marks that branch.
            Assert.Throws<NullReferenceException>(() => login.LoginCommand.Execute(null));
            login.UserName = "bob";
            login.Password = "pass123";
            login.CheckIfAdministrator = true;
            // Bob's password is right, but with CheckIfAdministrator set a non-administrator is
            // refused.
            Assert.Throws<NullReferenceException>(() => login.LoginCommand.Execute(null));
            // Neither refusal sets the session user or closes the window.
            Assert.Null(session.CurrentUser);
            Assert.False(window.Closed);

            login.UserName = "anna";
            // Spaces around the password are ignored: " secret " logs anna in.
            login.Password = " secret ";
            login.LoginCommand.Execute(null);
            Assert.Equal("anna", session.CurrentUser.Name);
            Assert.True(window.Closed);
        }

        [Fact]
        public void UserDetailsRefuseAnUnconfirmedOrShortPassword()
        {
            // With a user already stored, the dialog does not show the first-user message.
            var repository = NewUserStore(("anna", "secret", true));
            var window = new FakeWindow();
            var details = new UserDetailsViewModel(repository.UserRepository, null)
            {
                CurrentWindowService = window, UserName = "bob", FirstName = "Bob", LastName = "Brown", Password = "abcdef", ConfirmPassword = "abcdeg"
            };

            details.SaveCommand.Execute(null);
            // The window stays open and the error is shown in the dialog itself.
            Assert.Equal((false, true, Resources.PasswordsAreNotTheSame), (window.Closed, details.ShowMessage, details.ErrorMessage));

            // The length limit is 5: "abcd", with 4 characters, is too weak, and "abcde" below is
            // accepted.
            details.Password = details.ConfirmPassword = "abcd";
            details.SaveCommand.Execute(null);
            Assert.Equal((false, true, Resources.PasswordIsTooWeak), (window.Closed, details.ShowMessage, details.ErrorMessage));

            details.Password = details.ConfirmPassword = "abcde";
            details.SaveCommand.Execute(null);
            Assert.True(window.Closed);
        }

        [Fact]
        public void PermissionsSavedForAUserAreReadBack()
        {
            var repository = NewUserStore(("bob", "pass123", false));
            var user = repository.UserRepository.Collection.Single();
            var permissions = new PermissionsViewModel(user) { CurrentWindowService = new FakeWindow() };
            // Odd positions are on and even ones off, so each expected flag below depends on its
            // place in the Permissions list.
            for (int i = 0; i < permissions.Permissions.Count; i++)
                permissions.Permissions[i].Value = i % 2 == 1;

            // What UsersViewModel.PermissionsCommand does once the dialog closes.
            permissions.SaveCommand.Execute(null);
            repository.UserRepository.Update(user);
            repository.UserRepository.SaveChanges();

            // Read through a new store, so the values come from the file and not from the cached
            // object.
            var read = Repositories().UserRepository.Collection.Single();
            Assert.Equal((false, true, true, false), (read.HasAccessToProducts, read.HasAccesToReports, read.CanIssuePurchaseInvoice, read.CanDeletePurchaseInvoice));
            Assert.Equal(permissions.Permissions.Select(p => p.Value), new PermissionsViewModel(read).Permissions.Select(p => p.Value));
        }

        [Fact]
        public void ChangingThePasswordNeedsTheOldOneAndIsStoredEncrypted()
        {
            var repository = NewUserStore(("anna", "secret", true));
            var session = new FakeSession { CurrentUser = repository.UserRepository.Collection.Single() };
            var window = new FakeWindow();
            var change = new ChangePasswordViewModel(repository, session) { CurrentWindowService = window, Password = "wrong", NewPassword = "better-secret", ConfirmPassword = "better-secret" };

            change.OkCommand.Execute(null);
            // A wrong old password clears the Password field and leaves the window open.
            Assert.Equal((false, Resources.IncorrectPassword, ""), (window.Closed, change.ErrorMessage, change.Password));

            change.Password = "secret";
            change.OkCommand.Execute(null);
            Assert.True(window.Closed);
            // Read back through the store, the password comes out decrypted, while the file never
            // holds it in plain text.
            Assert.Equal("better-secret", Repositories().UserRepository.Collection.Single().Password);
            Assert.DoesNotContain("better-secret", File.ReadAllText(UsersFile));
        }

        [Fact]
        public void TheUsersDialogListsTheStoredUsersAndTurnsTheLoginOnAndOff()
        {
            var repository = NewUserStore(("anna", "secret", true), ("bob", "pass123", false));
            // The dialog and message services are null; only the listing and the login switch run
            // here.
            var users = new UsersViewModel(null, new SettingsFactory().GlobalSettings, repository, null);
            Assert.Equal(new[] { ("anna", Resources.Administrator), ("bob", Resources.Normal) }, users.Users.Select(u => (u.Name, u.Type)));

            users.ShowLoginWindow = true;
            // A new SettingsFactory reads the stored value, so setting ShowLoginWindow saves it at
            // once. The test ends on false, leaving the login off.
            Assert.True(new SettingsFactory().GlobalSettings.UseLogin);
            users.ShowLoginWindow = false;
            Assert.False(new SettingsFactory().GlobalSettings.UseLogin);
        }
    }
}
