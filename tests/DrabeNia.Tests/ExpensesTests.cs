using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using AutoMapper;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.MapperBootstrap.Profiles;
using DrabeNia.Modules.Expenses.Model;
using DrabeNia.Modules.Expenses.ViewModel;
using DrabeNia.Modules.Settings;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// The module's new, edit and delete commands show the dialog and the question through the
    /// dialog and message services, which cannot run here; the tests take the steps beneath them:
    /// the expense dialog, the program's mapping and the repository.
    /// </summary>
    public class ExpensesTests
    {
        /// <summary>
        /// Each call reads the company's files afresh, so the asserts see only what was saved.
        /// </summary>
        private static XmlRepositories NewRepositories() => new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());

        private static IMapper Mapper(XmlRepositories repository) =>
            new MapperConfiguration(cfg => cfg.AddProfile(new ExpenseModelProfile(repository))).CreateMapper();

        /// <summary>
        /// Books (TypeId 1) is stored as well, so the tests can show that only expense categories
        /// (TypeId 3) are offered. The returned models carry the Ids the tests use.
        /// </summary>
        private static (CategoryModel fuel, CategoryModel office, PaymentMethodModel cash, PaymentMethodModel card, TaxRateModel vat) Lists(XmlRepositories repository)
        {
            var items = (new CategoryModel { Name = "Fuel", TypeId = 3 }, new CategoryModel { Name = "Office", TypeId = 3 },
                new PaymentMethodModel { Name = "Cash" }, new PaymentMethodModel { Name = "Card" }, new TaxRateModel { Name = "VAT", Rate = 20m, IsActive = true });
            repository.CategoryRepository.Add(new CategoryModel { Name = "Books", TypeId = 1 });
            repository.CategoryRepository.Add(items.Item1);
            repository.CategoryRepository.Add(items.Item2);
            repository.PaymentMethodRepository.Add(items.Item3);
            repository.PaymentMethodRepository.Add(items.Item4);
            repository.TaxRateRepository.Add(items.Item5);
            // Each repository saves its own file, so each of the three needs its own SaveChanges.
            repository.CategoryRepository.SaveChanges();
            repository.PaymentMethodRepository.SaveChanges();
            repository.TaxRateRepository.SaveChanges();
            return items;
        }

        [Fact]
        public void ExpenseAddedEditedAndDeletedReachesTheRepository()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var (fuel, office, cash, card, vat) = Lists(repository);
            var mapper = Mapper(repository);

            // New: the dialog fills a new expense and works out its tax and total from the rate.
            var window = new FakeWindow();
            var dialog = new ExpenseViewModel(repository, new SettingsFactory()) { Expense = new ExpenseModel { Date = new DateTime(2026, 3, 2) }, CurrentWindowService = window };
            // Books is left out: only TypeId 3 categories are listed.
            Assert.Equal(new[] { "Fuel", "Office" }, dialog.Categories.Select(c => c.Name));
            dialog.Expense.CategoryId = fuel.Id;
            dialog.Expense.PaymentMethodId = cash.Id;
            dialog.Expense.PaidBy = "Anna";
            dialog.Expense.Description = "Diesel";
            dialog.SubTotal = 50m;
            dialog.TaxRateId = vat.Id;
            // 50 at 20% gives 10 tax and 60 in total; setting either SubTotal or TaxRateId works
            // the figures out again.
            Assert.Equal((10m, 60m), (dialog.TaxAmount, dialog.Total));
            dialog.SaveCommand.Execute(null);
            Assert.True(window.Closed);
            repository.ExpenseRepository.Add(dialog.Expense);
            repository.ExpenseRepository.SaveChanges();

            var stored = NewRepositories().ExpenseRepository.Collection.Single();
            // TaxRateId is a plain int here, while the category and payment method Ids are
            // nullable.
            Assert.Equal(("Anna", (int?)fuel.Id, (int?)cash.Id, vat.Id, 10m, 60m), (stored.PaidBy, stored.CategoryId, stored.PaymentMethodId, stored.TaxRateId, stored.TaxAmount, stored.Total));

            // Edit: the shown row is mapped to the dialog's expense and the saved values back.
            var shown = mapper.Map<ExpenseDisplayModel>(stored);
            Assert.Equal(("Fuel", "Cash"), (shown.CategoryName, shown.PaymentMethod));
            // The dialog's Expense is mapped from the shown row, as the edit command does.
            dialog = new ExpenseViewModel(repository, new SettingsFactory()) { Expense = mapper.Map<ExpenseModel>(shown) };
            dialog.Expense.CategoryId = office.Id;
            dialog.Expense.PaymentMethodId = card.Id;
            dialog.Expense.PaidBy = "Ben";
            // The rate is kept from the stored expense: 100 at 20% gives 20 tax and 120 in total.
            dialog.SubTotal = 100m;
            repository.ExpenseRepository.Update(dialog.Expense);
            repository.ExpenseRepository.SaveChanges();
            // Mapping back onto the row looks the names up again from the new Ids.
            mapper.Map(dialog.Expense, shown);
            Assert.Equal(("Office", "Card", 120m), (shown.CategoryName, shown.PaymentMethod, shown.Total));

            stored = NewRepositories().ExpenseRepository.Collection.Single();
            // Description was never shown in the dialog and still comes back unchanged.
            Assert.Equal(("Ben", (int?)office.Id, (int?)card.Id, "Diesel", 20m, 120m), (stored.PaidBy, stored.CategoryId, stored.PaymentMethodId, stored.Description, stored.TaxAmount, stored.Total));

            // Delete: the row is mapped back to the expense to remove.
            repository.ExpenseRepository.Delete(mapper.Map<ExpenseModel>(shown));
            repository.ExpenseRepository.SaveChanges();
            Assert.Empty(NewRepositories().ExpenseRepository.Collection);
        }

        /// <summary>
        /// Makes a change and waits for the reload it starts: the totals are set last.
        /// </summary>
        private static void Reload(ExpenseModuleViewModel vm, Action change)
        {
            // The handler is added before the change so that a quick reload is not missed.
            using var done = new ManualResetEventSlim();
            PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == "TaxAmount") done.Set(); };
            vm.PropertyChanged += handler;
            change();
            Assert.True(done.Wait(5000));
            // The handler is removed before the event is disposed, so a later reload cannot set a
            // disposed event.
            vm.PropertyChanged -= handler;
        }

        [Fact]
        public void FiltersGiveTheRightRowsAndTotals()
        {
            TestAppData.NewCompany();
            var repository = NewRepositories();
            var (fuel, office, cash, card, vat) = Lists(repository);
            repository.ExpenseRepository.Add(new ExpenseModel { Date = new DateTime(2026, 1, 10), Description = "Office paper", CategoryId = office.Id, PaymentMethodId = cash.Id, PaidBy = "Anna", SubTotal = 10m, TaxAmount = 2m, Total = 12m });
            repository.ExpenseRepository.Add(new ExpenseModel { Date = new DateTime(2026, 2, 5), Description = "Diesel", CategoryId = fuel.Id, PaymentMethodId = card.Id, PaidBy = "Ben", SubTotal = 50m, TaxAmount = 10m, Total = 60m });
            repository.ExpenseRepository.Add(new ExpenseModel { Date = new DateTime(2026, 3, 1), Description = "Paper towels", CategoryId = office.Id, PaymentMethodId = card.Id, PaidBy = "Ben", SubTotal = 20m, TaxAmount = 4m, Total = 24m });
            repository.ExpenseRepository.SaveChanges();

            // The first load waits 100 ms, time enough to start listening for it.
            var vm = new ExpenseModuleViewModel(null, null, null, repository, Mapper(repository), new SettingsFactory(), null);
            // No change: this only waits for the load the constructor starts.
            Reload(vm, () => { });
            string Rows() => string.Join(",", vm.Expenses.Select(e => e.Description));

            // Newest first. 12 + 60 + 24 = 96 and 2 + 10 + 4 = 16.
            Assert.Equal(("Paper towels,Diesel,Office paper", 96m, 16m), (Rows(), vm.Amount, vm.TaxAmount));
            // Books is not listed as a filter: it is not an expense category.
            Assert.Equal(new[] { "Fuel", "Office" }, vm.Categories.Select(c => c.FilterName));

            Reload(vm, () => vm.ExpenseDescriptionFilter = "PAPER");
            // Matching ignores case: both paper rows, 12 + 24 = 36 and 2 + 4 = 6.
            Assert.Equal(("Paper towels,Office paper", 36m, 6m), (Rows(), vm.Amount, vm.TaxAmount));
            Reload(vm, () => vm.PaidByFilter = "ben");
            // Filters add up: Ben and "paper" leave only Paper towels.
            Assert.Equal(("Paper towels", 24m), (Rows(), vm.Amount));
            Reload(vm, () => vm.ExpenseDescriptionFilter = null);
            Reload(vm, () => vm.PaidByFilter = null);

            // Ticking a box alone starts no reload; the command applies the ticks.
            vm.Categories.Single(c => c.Id == office.Id).IsSelected = true;
            Reload(vm, () => vm.SelectFilterCommand.Execute(null));
            Assert.Equal(("Paper towels,Office paper", 36m), (Rows(), vm.Amount));
            vm.PaymentMethods.Single(p => p.Id == card.Id).IsSelected = true;
            Reload(vm, () => vm.SelectFilterCommand.Execute(null));
            // Office and Card together leave only Paper towels.
            Assert.Equal(("Paper towels", 24m, 4m), (Rows(), vm.Amount, vm.TaxAmount));
            // The ticks are cleared without running the command, and the date reload below already
            // shows Diesel (Fuel): each load reads the current ticks.
            vm.Categories.Single(c => c.Id == office.Id).IsSelected = false;
            vm.PaymentMethods.Single(p => p.Id == card.Id).IsSelected = false;

            // DateFrom includes its own day: Diesel, dated 5 February, is kept.
            Reload(vm, () => vm.DateFilter.DateFrom = new DateTime(2026, 2, 5));
            Assert.Equal("Paper towels,Diesel", Rows());
            Reload(vm, () => vm.DateFilter.DateTo = new DateTime(2026, 2, 28));
            // DateTo drops the 1 March row.
            Assert.Equal(("Diesel", 60m, 10m), (Rows(), vm.Amount, vm.TaxAmount));
            // With no row selected there is nothing to delete.
            Assert.False(vm.DeleteCommand.CanExecute(null));
        }
    }
}
