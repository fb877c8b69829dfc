/*
 * Drives the first-start wizard as the view would, with no window: RunWizard wires the services
 * through FakeLocator and checks that the first page allows neither Next nor Back. It then runs a
 * test's page choices, which must end on Page4, and calls Finish. Each test first selects an empty
 * company folder. Its asserts then read what Finish wrote through new SettingsFactory and
 * XmlRepositories instances, so they check stored data and not in-memory state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Wizard;
using DrabeNia.Modules.Wizard.Abstract;
using DrabeNia.Modules.Wizard.ViewModel;
using Xunit;

namespace DrabeNia.Tests
{
    /// <summary>
    /// The first-start wizard on a new company folder: the pages are walked as the view binds
    /// them, then Finish applies the chosen country's settings.
    /// </summary>
    public class WizardTests
    {
        /// <summary>
        /// Builds the wizard with the services BootModule and WizardModule bind, on the current
        /// company folder, runs the page choices and Finish, and returns the settings it used.
        /// </summary>
        private static ISettings RunWizard(Action<WizardViewModel> choosePages)
        {
            // One SettingsFactory serves both ISettings and IDocumentSettings, so the instance
            // returned is the one Finish wrote through.
            var settings = new SettingsFactory();
            var locator = new FakeLocator();
            // Build uses the locator's own Construct, so requested types are actually built,
            // taking their dependencies from Services.
            locator.Build = locator.Construct;
            locator.Services[typeof(ISettings)] = settings;
            locator.Services[typeof(IRepository)] = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            // The locator registers itself, so the wizard and its pages are resolved through this
            // same locator and its services.
            locator.Services[typeof(IViewModelLocator)] = locator;
            locator.Services[typeof(IWizard)] = new Wizard(locator);
            locator.Services[typeof(IDocumentSettings)] = settings.DocumentSettings;

            var wizard = locator.Get<WizardViewModel>();
            wizard.CurrentWindowService = new FakeWindow();
            // On the first page nothing is chosen yet, so Next is disabled; Back is disabled
            // because there is no earlier page.
            Assert.False(wizard.NextCommand.CanExecute(null));
            Assert.False(wizard.BackCommand.CanExecute(null));

            choosePages(wizard);
            // Every test's choices must end on Page4, the page where Finish is run.
            Assert.IsType<Page4ViewModel>(wizard.SelectedPage);
            wizard.FinishCommand.Execute(null);
            // Finish must close the wizard's window through CurrentWindowService.
            Assert.True(((FakeWindow)wizard.CurrentWindowService).Closed);
            return settings;
        }

        /// <summary>
        /// Asserts that the step is allowed, takes it and casts the new page. A page of a different
        /// type throws on the cast and fails the test.
        /// </summary>
        private static T Next<T>(WizardViewModel wizard)
        {
            Assert.True(wizard.NextCommand.CanExecute(null));
            wizard.NextCommand.Execute(null);
            return (T)wizard.SelectedPage;
        }

        /// <summary>Page 2 routes on when the view reads TaxedItems.</summary>
        private static void Taxed(WizardViewModel wizard)
        {
            var page2 = Next<Page2ViewModel>(wizard);
            page2.TaxedItems = true;
            // Reading the value back is the read the view makes after binding, which the summary
            // says page 2 needs before Next can route on.
            Assert.True(page2.TaxedItems);
        }

        [Fact]
        public void FinishingForTheUKWritesItsSettingsAndASecondFinishAddsNoRowsTwice()
        {
            TestAppData.NewCompany();
            // UK route: Europe on page 1 leads to the EU place-of-business page, then to taxed
            // items and Page4, where stock control is turned off.
            void UK(WizardViewModel wizard)
            {
                ((Page1ViewModel)wizard.SelectedPage).Europe = true;
                Next<PlaceOfBusinesEUViewModel>(wizard).UK = true;
                Taxed(wizard);
                Next<Page4ViewModel>(wizard).DisableStockControl = true;
            }

            var configuration = RunWizard(UK).Configuration;
            var pound = Currency.Currencies.Single(c => c.ISOCode == "GBP");
            // CurrencyCulture holds the currency's Code rather than a culture name, while document
            // text uses "en-GB".
            Assert.Equal(("GBP", pound.Code, "en-GB", false), (configuration.CurrencyISOCode, configuration.CurrencyCulture, configuration.TextOnDocumentsLanguage, configuration.UseStockControl));
            // A second Finish on the same folder. The row lists below have exactly one copy of
            // each entry, so repeating Finish adds no rows twice.
            RunWizard(UK);

            Assert.True(File.Exists(TestAppData.Paths.DocumentSettingsPath));
            var read = new SettingsFactory();
            // A new SettingsFactory reads the document settings file, so these values were saved,
            // with an empty MessageTop.
            Assert.Equal(("VAT %", "VAT", ""), (read.DocumentSettings.TaxRateColumn, read.DocumentSettings.TaxAmountColumn, read.DocumentSettings.MessageTop));
            var repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            // The tax rates are a zero "N/A" rate followed by VAT at 20, each stored once despite
            // the two Finish runs.
            Assert.Equal(new[] { ("N/A", 0m), ("VAT", 20m) }, repository.TaxRateRepository.Collection.Select(t => (t.Name, t.Rate)));
            Assert.Equal(new[] { ("Cash", true), ("Bank Transfer", false), ("Credit Card", false), ("Cash On Delivery", false) },
                repository.PaymentMethodRepository.Collection.Select(p => (p.Name, p.IsDefault)));
            // Three custom fees, with Stamp Duty stored inactive; the same three names go on the
            // custom fee buttons.
            Assert.Equal(new[] { ("Discount", -10m, true), ("Shipment", 5m, true), ("Stamp Duty", 0.5m, false) },
                repository.CustomFeeRepository.Collection.Select(f => (f.Name, f.Value, f.IsActive)));
            Assert.Equal(("Discount", "Shipment", "Stamp Duty"),
                (read.CustomFeeButtonSettings.CustomFeeButton1Name, read.CustomFeeButtonSettings.CustomFeeButton2Name, read.CustomFeeButtonSettings.CustomFeeButton3Name));
        }

        [Fact]
        public void FinishingForAustraliaWritesGstAndTheTaxInvoiceTitle()
        {
            TestAppData.NewCompany();
            // Australia on page 1 goes straight to the taxed-items page, with no place-of-business
            // page.
            var configuration = RunWizard(wizard =>
            {
                ((Page1ViewModel)wizard.SelectedPage).Australia = true;
                Taxed(wizard);
                // Page4 is left untouched, so UseStockControl stays true.
                Next<Page4ViewModel>(wizard);
            }).Configuration;

            Assert.Equal(("AUD", "en-AU", true), (configuration.CurrencyISOCode, configuration.CurrencyCulture, configuration.UseStockControl));
            var read = new SettingsFactory().DocumentSettings;
            Assert.Equal(("GST %", "GST", "TAX INVOICE"), (read.TaxRateColumn, read.TaxAmountColumn, read.InvoiceTitleName));
            var repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            // The last tax rate is GST at 10, after whatever rates come before it.
            Assert.Equal(("GST", 10m), repository.TaxRateRepository.Collection.Select(t => (t.Name, t.Rate)).Last());
            // The same counts of payment methods and custom fees as the UK route.
            Assert.Equal(4, repository.PaymentMethodRepository.Collection.Count());
            Assert.Equal(3, repository.CustomFeeRepository.Collection.Count());
        }

        [Fact]
        public void FinishingForOtherUsesTheCurrencyAndTaxNameChosenOnPage3()
        {
            TestAppData.NewCompany();
            var yen = Currency.Currencies.Single(c => c.ISOCode == "JPY");
            // Other on page 1 leads through taxed items to page 3, where the currency and tax name
            // are chosen.
            var configuration = RunWizard(wizard =>
            {
                ((Page1ViewModel)wizard.SelectedPage).Other = true;
                Taxed(wizard);
                var page3 = Next<Page3ViewModel>(wizard);
                page3.SelectedCurrency = yen;
                page3.TaxName = "IVA";
                // TaxVisibility is true on page 3 because taxed items were chosen on page 2.
                Assert.True(page3.TaxVisibility);
                Next<Page4ViewModel>(wizard);
            }).Configuration;

            Assert.Equal(("JPY", yen.Code), (configuration.CurrencyISOCode, configuration.CurrencyCulture));
            var read = new SettingsFactory().DocumentSettings;
            Assert.Equal(("IVA %", "IVA"), (read.TaxRateColumn, read.TaxAmountColumn));
            var repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            // The stored rate is 10 although only the tax name was set on page 3.
            Assert.Equal(("IVA", 10m), repository.TaxRateRepository.Collection.Select(t => (t.Name, t.Rate)).Last());
        }
    }
}
