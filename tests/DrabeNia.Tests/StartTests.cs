/*
 * Tests adding, removing and defaulting companies through CompaniesViewModel over XmlRepositories,
 * the company BootSequence opens at start, and which module view models MainViewModel asks its
 * locator for. Each company test begins with ClearCompanies, so the business store holds only the
 * companies that test adds. Setting Session.CurrentCompany moves the shared TestAppData.Paths to
 * that company's folder, so a folder path read from Paths depends on which company was set last.
 * Settings.Default is static and is changed in the start test, so its values carry over to any
 * test that runs later.
 */
using System.IO;
using System.Linq;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.Infrastructure;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.ViewModel;
using Xunit;

namespace DrabeNia.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Deletes every stored company and saves. ToList takes a snapshot first, so Delete never
        /// changes the sequence the loop is walking.
        /// </summary>
        private static void ClearCompanies(XmlRepositories repository)
        {
            foreach (var business in repository.BusinessRepository.Collection.ToList()) repository.BusinessRepository.Delete(business);
            repository.BusinessRepository.SaveChanges();
        }

        [Fact]
        public void ACompanyAddedWithNoneBecomesTheDefaultAndTheSessionsCompanyWithItsOwnFolder()
        {
            var repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            ClearCompanies(repository);
            // A Session built on the shared Paths: assigning CurrentCompany points
            // Paths.CompanyPath at AppFullPath joined with that company's Id, which the last
            // assert checks.
            var session = new Session(TestAppData.Paths, null, null);
            var companies = new CompaniesViewModel(repository, null, session, new AppSettings()) { CurrentWindowService = new FakeWindow() };

            // The padded name must be stored as "First Ltd", so AddCommand trims it. As the only
            // company, it must also be stored as the default.
            companies.NewBusinessName = " First Ltd ";
            companies.AddCommand.Execute(null);
            companies.OpenCommand.Execute(null);
            // The test makes the opened company current itself, looking it up in the store by the
            // selected Id; this is the step that moves CompanyPath.
            session.CurrentCompany = repository.BusinessRepository.Collection.Single(b => b.Id == companies.SelectedBusiness.Id);

            var stored = repository.BusinessRepository.Collection.Single();
            Assert.Equal(("First Ltd", true), (stored.Name, stored.IsDefault));
            Assert.Equal(Path.Combine(TestAppData.Paths.AppFullPath, stored.Id.ToString()), TestAppData.Paths.CompanyPath);
        }

        [Fact]
        public void RemovingACompanyDeletesItsFolderButNotTheOneInUse()
        {
            var repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            ClearCompanies(repository);
            var session = new Session(TestAppData.Paths, null, null);
            var inUse = new BusinessModel { Name = "In use" };
            var other = new BusinessModel { Name = "Other" };
            repository.BusinessRepository.Add(inUse);
            repository.BusinessRepository.Add(other);
            repository.BusinessRepository.SaveChanges();
            // Making "Other" current for a moment records its folder path, so the test can check
            // later that Remove deleted that folder.
            session.CurrentCompany = other;
            var otherFolder = TestAppData.Paths.CompanyPath;
            session.CurrentCompany = inUse;
            // The view model is built after "In use" is current, so its SelectedBusiness is the
            // company in use, as the first assert checks.
            var companies = new CompaniesViewModel(repository, null, session, new AppSettings());

            Assert.True(companies.IsInUse(companies.SelectedBusiness));
            var removed = companies.Businesses.Single(b => b.Name == "Other");
            Assert.False(companies.IsInUse(removed));
            // Remove must delete the folder of the company that is not in use and its stored
            // record, and leave the current company alone.
            companies.Remove(removed);

            Assert.False(Directory.Exists(otherFolder));
            Assert.Equal(new[] { "In use" }, repository.BusinessRepository.Collection.Select(b => b.Name));
        }

        [Fact]
        public void MakingACompanyTheDefaultClearsTheOthersInTheStore()
        {
            var repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            ClearCompanies(repository);
            repository.BusinessRepository.Add(new BusinessModel { Name = "A", IsDefault = true });
            repository.BusinessRepository.Add(new BusinessModel { Name = "B" });
            repository.BusinessRepository.SaveChanges();
            var companies = new CompaniesViewModel(repository, null, new Session(TestAppData.Paths, null, null), new AppSettings());

            // Setting IsDefault on a view model item writes through to the store. A new
            // XmlRepositories reads "B" as the only default, and "A" is cleared in the view model
            // as well.
            companies.Businesses.Single(b => b.Name == "B").IsDefault = true;

            Assert.Equal(new[] { "B" }, new XmlRepositories(TestAppData.Paths, TestAppData.Crypto()).BusinessRepository.Collection.Where(b => b.IsDefault).Select(b => b.Name));
            Assert.False(companies.Businesses.Single(b => b.Name == "A").IsDefault);
        }
    
        [Fact]
        public void TheDefaultCompanyOpensAtStartAndWithNoneTheCompanyWindowIsShown()
        {
            var repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            ClearCompanies(repository);
            var first = new BusinessModel { Name = "First" };
            var second = new BusinessModel { Name = "Second", IsDefault = true };
            repository.BusinessRepository.Add(first);
            repository.BusinessRepository.Add(second);
            repository.BusinessRepository.SaveChanges();
            var session = new Session(TestAppData.Paths, null, null);
            var appSettings = new AppSettings { ShowCompanyWindow = false };
            // Only the repository, paths, session and app settings are given; every other
            // dependency is null.
            var boot = new BootSequence(null, repository, TestAppData.Paths, null, null, null, null, session, null, appSettings);

            // RunDefaultCompany opens the company flagged IsDefault, here "Second" and not the
            // first one added, and sets both Session.CurrentCompany and Paths.CompanyID to it.
            Assert.True(boot.RunDefaultCompany());
            Assert.Equal("Second", session.CurrentCompany.Name);
            Assert.Equal(second.Id.ToString(), TestAppData.Paths.CompanyID);

            // With ApplicationRestart set, ApplicationRestartCompany opens the company in
            // StartCompanyID instead of the default and clears the restart flag.
            Settings.Default.StartCompanyID = first.Id;
            Settings.Default.ApplicationRestart = true;
            Assert.True(boot.ApplicationRestartCompany());
            Assert.Equal("First", session.CurrentCompany.Name);
            Assert.False(Settings.Default.ApplicationRestart);

            // The company is updated in the store so that no default remains.
            second.IsDefault = false;
            repository.BusinessRepository.Update(second);
            // With no default the company window opens: the dialog, a WPF window, cannot open here.
            Assert.ThrowsAny<System.Exception>(() => boot.RunDefaultCompany());
            // ShowCompanyWindow started false and is set true before the window fails to open.
            Assert.True(appSettings.ShowCompanyWindow);
        }
    
        [Fact]
        public void TheMainWindowOpensTheModulesTheUserMayUse()
        {
            var requested = new System.Collections.Generic.List<System.Type>();
            // Build records each requested type and returns null, so the test sees which module
            // view models MainViewModel requests without building any of them.
            var locator = new FakeLocator { Build = type => { requested.Add(type); return null; } };
            var clerk = new UserModel { Name = "clerk", HasAccessToProducts = true };
            var globalSettings = new GlobalConfig { UseLogin = true };

            // With UseLogin on, modules follow the user's rights: a user with only
            // HasAccessToProducts gets the sales module and then the products module, in that
            // order.
            new MainViewModel(locator, null, null, new FakeSession { CurrentUser = clerk }, globalSettings, new AppSettings(), null, new Modules.KeysSettings(), null);
            Assert.Equal(new[] { "SalesModuleViewModel", "ProductsModuleViewModel" }, requested.Select(t => t.Name));

            requested.Clear();
            // With UseLogin off, the user's rights are not consulted and seven module types are
            // requested.
            globalSettings.UseLogin = false;
            new MainViewModel(locator, null, null, new FakeSession { CurrentUser = clerk }, globalSettings, new AppSettings(), null, new Modules.KeysSettings(), null);
            Assert.Equal(7, requested.Count);
        }
    }
}
