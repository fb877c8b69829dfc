/*
 * Tests for customers, suppliers and categories. Each test starts from TestAppData.NewCompany()
 * and works on its own XmlRepositories. Stored results are checked through a second, new
 * XmlRepositories, so each assertion sees what SaveChanges wrote rather than the instance that
 * made the change. Dialog view models are saved through a FakeWindow, and the test itself adds or
 * updates their model in the repository. The module's list is filled in the background, so Wait
 * polls until the expected state appears.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using AutoMapper;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.ImportExport;
using DrabeNia.MapperBootstrap.Profiles;
using DrabeNia.Modules.Categories.Model;
using DrabeNia.Modules.Categories.ViewModel;
using DrabeNia.Modules.Customers.Model;
using DrabeNia.Modules.Customers.ViewModel;
using DrabeNia.Modules.Settings;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// Customers, suppliers and categories. The module commands open dialogs (IDialogService), so
    /// the add and edit tests run the dialog view models and store their result as the commands do.
    /// </summary>
    public class CustomersTests
    {
        /// <summary>
        /// Every call builds a new instance over the same paths and crypto. A test reads back saved
        /// data through one of these after SaveChanges.
        /// </summary>
        private static XmlRepositories NewRepositories() => new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());

        /// <summary>
        /// The customer profile is built with the repository passed in, so the mapper and the
        /// module read the same store.
        /// </summary>
        private static IMapper Mapper(IRepository repository) => new MapperConfiguration(cfg =>
        {
            cfg.AddProfile(new CustomerModelProfile(repository));
            cfg.AddProfile<CategoryModelProfile>();
        }).CreateMapper();

        /// <summary>
        /// Passes null for the services these tests never reach. It then waits until Customers is
        /// first assigned, because the background load sets it later.
        /// </summary>
        private static CustomerModuleViewModel Module(IRepository repository) =>
            Wait(new CustomerModuleViewModel(null, null, repository, null, null, new SettingsFactory(), Mapper(repository)), vm => vm.Customers != null);

        /// <summary>The list is filled by a background task; waits until it shows what is expected.</summary>
        private static T Wait<T>(T vm, Func<T, bool> done)
        {
            // SpinUntil polls for up to 5000 ms and returns false on timeout, so a list that never
            // reaches the state fails the test instead of hanging it.
            Assert.True(SpinWait.SpinUntil(() => done(vm), 5000));
            return vm;
        }

        private static CustomerDisplayModel Save(IRepository repository, CustomerViewModel dialog)
        {
            var window = new FakeWindow();
            dialog.CurrentWindowService = window;
            // SaveCommand closes the window through CurrentWindowService. Closed being true shows
            // the command ran through to the close. The caller then stores
            // dialog.Customer.Customer as the module commands do.
            dialog.SaveCommand.Execute(null);
            Assert.True(window.Closed);
            return dialog.Customer;
        }

        [Fact]
        public void CustomerAndSupplierAreAddedEditedAndDeleted()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            // This first category is expected to get Id 1. The dialog below sets CategoryID = 1,
            // and the assertion that Acme's CategoryName is "Retail" depends on that Id.
            repository.CategoryRepository.Add(new CategoryModel { Name = "Retail", TypeId = (int)CategoryType.Customer });
            repository.CategoryRepository.SaveChanges();

            var dialog = new CustomerViewModel(repository) { Name = "Acme Ltd", City = "Leeds", DeliveryName = "Acme Depot", DeliveryAddress = "1 Dock Rd", CategoryID = 1 };
            repository.CustomerRepository.Add(Save(repository, dialog).Customer);
            var supplier = new CustomerViewModel(repository) { Name = "Parts Co", IsCustomer = false, IsSupplier = true };
            // Acme was added but not yet saved, and still the next number is "00002". So numbering
            // counts what the repository holds in memory, as a five-digit string.
            Assert.Equal("00002", supplier.Number);
            repository.CustomerRepository.Add(Save(repository, supplier).Customer);
            repository.CustomerRepository.SaveChanges();

            // A fresh repository set, so the list shows only what was written to storage.
            var list = Module(NewRepositories()).Customers;
            Assert.Equal(new[] { "Acme Ltd", "Parts Co" }, list.Select(c => c.Name));
            var acme = list[0];
            Assert.Equal(("Acme Depot", "1 Dock Rd", "Retail", true, false), (acme.DeliveryName, acme.DeliveryAddress, acme.CategoryName, acme.IsCustomer, acme.IsSupplier));

            // The edit dialog is filled from the display model. City is changed only on the
            // dialog, so acme.City stays "Leeds" until the save is stored.
            var edit = new CustomerViewModel(acme, repository) { City = "York", IsSupplier = true };
            Assert.Equal("Leeds", acme.City);
            repository.CustomerRepository.Update(Save(repository, edit).Customer);
            repository.CustomerRepository.SaveChanges();
            var stored = NewRepositories().CustomerRepository.Collection.Single(c => c.Name == "Acme Ltd");
            // IsSupplier set on the edit is added to IsCustomer, which stays true.
            Assert.Equal(("York", true, true), (stored.City, stored.IsCustomer, stored.IsSupplier));

            // list[1] is Parts Co, by the order asserted above. Deleting through its Customer
            // model leaves only Acme after the reload.
            repository.CustomerRepository.Delete(list[1].Customer);
            repository.CustomerRepository.SaveChanges();
            Assert.Equal(new[] { "Acme Ltd" }, Module(NewRepositories()).Customers.Select(c => c.Name));
        }

        [Fact]
        public void ListFiltersByNameAndByCustomerOrSupplier()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            repository.CustomerRepository.Add(new CustomerModel { Name = "Acme Ltd", IsCustomer = true });
            repository.CustomerRepository.Add(new CustomerModel { Name = "Beta Stores", IsCustomer = true });
            repository.CustomerRepository.Add(new CustomerModel { Name = "Parts Co", IsSupplier = true });
            repository.CustomerRepository.Add(new CustomerModel { Name = "Neither" });
            repository.CustomerRepository.SaveChanges();

            // Four contractors: two customers (Acme, Beta Stores), one supplier (Parts Co) and one
            // that is neither.
            var vm = Wait(Module(repository), m => m.Customers.Count == 4);
            // "STORES" finds "Beta Stores", so the name filter ignores case.
            vm.ContractorNameFilter = "STORES";
            Wait(vm, m => m.Customers.Count == 1 && m.Customers[0].Name == "Beta Stores");
            // Each change reloads the list; every step waits for its own result.
            vm.ContractorNameFilter = "";
            Wait(vm, m => m.Customers.Count == 4);
            // Hiding customers leaves Parts Co and Neither (2). Then hiding others leaves Parts Co
            // alone. Showing customers again gives 3. Hiding suppliers then leaves the two
            // customers.
            vm.ShowCustomers = false;
            Wait(vm, m => m.Customers.Count == 2);
            vm.ShowOthers = false;
            Wait(vm, m => m.Customers.Count == 1 && m.Customers[0].Name == "Parts Co");
            vm.ShowCustomers = true;
            Wait(vm, m => m.Customers.Count == 3);
            vm.ShowSuppliers = false;
            Wait(vm, m => m.Customers.Select(c => c.Name).SequenceEqual(new[] { "Acme Ltd", "Beta Stores" }));
        }

        [Fact]
        public void PickerInSupplierModeSelectsASupplier()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            repository.CustomerRepository.Add(new CustomerModel { Name = "Parts Co", IsSupplier = true });
            repository.CustomerRepository.SaveChanges();
            var window = new FakeWindow();
            // The picker is built in supplier mode with a FakeWindow, so the test can see whether
            // Select closes the window.
            var picker = new CustomersListViewModel(null, null, repository, null, null, new SettingsFactory(), Mapper(repository)) { IsSupplier = true, CurrentWindowService = window };
            Wait(picker, p => p.Customers != null);

            // Select is disabled until a customer is selected.
            Assert.False(picker.SelectCommand.CanExecute(null));
            picker.SelectedCustomer = picker.Customers.Single();
            picker.SelectCommand.Execute(null);
            Assert.True(window.Closed);
        }

        [Fact]
        public void CsvInTheExportLayoutLoadsWithEveryField()
        {
            // The temp file is written in the layout the export produces.
            var path = Path.GetTempFileName();
            // Export's layout: a header ending in ';' and eleven fields a row (the last is the person).
            File.WriteAllText(path, "Name;Tax Number;Address;City;State;Post Code;Country;Phone;Mobile;Email;Note;\r\n" +
                "Acme Ltd;GB123;1 High St;Leeds;Yorkshire;LS1;UK;0113;0777;a@acme.test;Anna\r\n" +
                "Parts Co;;;York;;;;;;;");

            // Load is run with null for all three constructor arguments.
            var rows = new ImportCustomers(null, null, null).Load(path);

            Assert.Equal(2, rows.Count);
            var acme = rows[0];
            Assert.Equal(("Acme Ltd", "GB123", "1 High St", "Leeds", "Yorkshire", "LS1", "UK", "0113", "0777", "a@acme.test", "Anna"),
                (acme.Name, acme.TaxNumber, acme.Address, acme.City, acme.State, acme.PostCode, acme.Country, acme.Phone, acme.Mobile, acme.Email, acme.Note));
            Assert.Equal(("Parts Co", "York"), (rows[1].Name, rows[1].City));
        }

        [Fact]
        public void CategoryOfEachKindIsAddedRenamedRemovedAndKnownByKind()
        {
            // Rebuilds the store so the three categories below get consecutive Ids and the type
            // values asserted at the end.
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var mapper = Mapper(repository);
            // As the dialog's radio buttons write: the chosen option true, then the one it leaves false.
            Action<CategoryViewModel> product = d => d.IsProduct = true,
                customer = d => { d.IsCustomer = true; d.IsProduct = false; },
                expense = d => { d.IsExpense = true; d.IsCustomer = false; };

            // The kinds are product, customer and expense. ShortName is the first two letters of
            // each name: "To", "Re", "Fu".
            foreach (var (name, kind) in new[] { ("Tools", product), ("Retail", customer), ("Fuel", expense) })
            {
                var dialog = new CategoryViewModel { Name = name, ShortName = name.Substring(0, 2), CurrentWindowService = new FakeWindow() };
                kind(dialog);
                dialog.SaveCommand.Execute(null);
                repository.CategoryRepository.Add(dialog.Category);
            }
            repository.CategoryRepository.SaveChanges();

            // The display models are mapped from a fresh read, so Type reflects the stored TypeId.
            var displays = mapper.Map<ObservableCollection<CategoryDisplayModel>>(NewRepositories().CategoryRepository.Collection);
            Assert.Equal(new[] { ("Tools", CategoryType.Product), ("Retail", CategoryType.Customer), ("Fuel", CategoryType.Expense) }, displays.Select(d => (d.Name, d.Type)));

            var edit = new CategoryViewModel { CurrentWindowService = new FakeWindow() };
            // The dialog is loaded from a model mapped back from the display. Fuel comes back with
            // IsExpense on and IsProduct off.
            edit.Category = mapper.Map<CategoryModel>(displays[2]);
            Assert.Equal(("Fuel", true, false), (edit.Name, edit.IsExpense, edit.IsProduct));
            edit.Name = "Petrol";
            edit.SaveCommand.Execute(null);
            repository.CategoryRepository.Update(edit.Category);
            // Tools is deleted through a model mapped from its display. SaveChanges then stores
            // both the rename and the delete.
            repository.CategoryRepository.Delete(mapper.Map<CategoryModel>(displays[0]));
            repository.CategoryRepository.SaveChanges();
            // Maps the saved category onto the existing display object, so displays[2] shows the
            // new name without a reload.
            mapper.Map(edit.Category, displays[2]);

            Assert.Equal(("Petrol", CategoryType.Expense), (displays[2].Name, displays[2].Type));
            // Only Retail and Petrol remain. The stored TypeId is 2 for customer and 3 for
            // expense.
            Assert.Equal(new[] { ("Retail", 2), ("Petrol", 3) }, NewRepositories().CategoryRepository.Collection.Select(c => (c.Name, c.TypeId)));
        }
    }
}
