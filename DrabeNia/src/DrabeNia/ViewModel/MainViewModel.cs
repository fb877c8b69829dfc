/*
 * Builds the main window's tab list from the modules the current user may open, and exposes the
 * program's commands. Most commands get a view model from the locator and show it through the
 * dialog service. The new-document commands first switch to the module's tab and then forward to
 * that module's own command. MainWindow binds the hotkeys in Keys to these commands. The CSV
 * import commands ask a question, let the user pick a file, import it, and then rebuild the
 * affected tab. Switching company does not happen in place: the choice is stored in the app
 * settings and the program exits to restart.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.ImportExport;
using DrabeNia.Modules;
using DrabeNia.Modules.AccessControl.ViewModel;
using DrabeNia.Modules.Backup.ViewModel;
using DrabeNia.Modules.Categories.ViewModel;
using DrabeNia.Modules.Customers.ViewModel;
using DrabeNia.Modules.Expenses.ViewModel;
using DrabeNia.Modules.Products;
using DrabeNia.Modules.Products.ViewModel;
using DrabeNia.Modules.Purchases.ViewModel;
using DrabeNia.Modules.Reports.ViewModel;
using DrabeNia.Modules.Sales.ViewModel;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;
using DrabeNia.Services;
using DrabeNia.Shared;

namespace DrabeNia.ViewModel
{
    /// <summary>
    /// The main window: the modules the user may open as tabs, and the program's commands.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        private readonly IViewModelLocator locator;
        private readonly IDialogService dialogService;
        private readonly IMessageService messageService;
        private readonly ISession session;
        private readonly IGlobalSettings globalSettings;
        private readonly IAppSettings appSettings;
        private readonly IRegisterService registerService;
        private readonly ISettings settings;
        private object selectedModule;

        public MainViewModel(IViewModelLocator locator, IDialogService dialogService, IMessageService messageService, ISession session,
            IGlobalSettings globalSettings, IAppSettings appSettings, IRegisterService registerService, IKeysSettings keys, ISettings settings)
        {
            this.locator = locator;
            this.dialogService = dialogService;
            this.messageService = messageService;
            this.session = session;
            this.globalSettings = globalSettings;
            this.appSettings = appSettings;
            this.registerService = registerService;
            this.settings = settings;
            Keys = keys;

            // As elsewhere, the permissions count only with the login on and for a user who is not
            // an administrator.
            var user = session.CurrentUser;
            // Gives true when the login is off or the user is an administrator; otherwise the flag
            // decides. For example, with UseLogin on and a clerk without HasAccessToPurchases,
            // Purchases is never added and stays null.
            bool Allowed(bool access) => !globalSettings.UseLogin || user.IsAdministrator || access;

            // Sales is added unconditionally and first, so it is the tab selected at start.
            Modules.Add(Sales = locator.Get<SalesModuleViewModel>());
            if (Allowed(user.HasAccessToPurchases)) Modules.Add(Purchases = locator.Get<PurchasesModuleViewModel>());
            if (Allowed(user.HasAccessToExpenses)) Modules.Add(Expenses = locator.Get<ExpenseModuleViewModel>());
            if (Allowed(user.HasAccessToProducts)) Modules.Add(locator.Get<ProductsModuleViewModel>());
            if (Allowed(user.HasAccessToCustomers)) Modules.Add(locator.Get<CustomerModuleViewModel>());
            if (Allowed(user.HasAccessToCateogories)) Modules.Add(locator.Get<CategoryModuleViewModel>());
            if (Allowed(user.HasAccesToReports)) Modules.Add(locator.Get<ReportModuleViewModel>());
            SelectedModule = Modules.Count > 0 ? Modules[0] : null;
        }

        public IKeysSettings Keys { get; }

        /// <summary>
        /// The tab control follows this collection; ReloadModule replaces items in it in place.
        /// </summary>
        public ObservableCollection<object> Modules { get; } = new ObservableCollection<object>();

        public object SelectedModule
        {
            get { return selectedModule; }
            set { selectedModule = value; OnPropertyChanged(); }
        }

        public SalesModuleViewModel Sales { get; }

        /// <summary>
        /// Null when the user may not open purchases; NewPurchaseCommand's CanExecute checks for
        /// that.
        /// </summary>
        public PurchasesModuleViewModel Purchases { get; }

        public ExpenseModuleViewModel Expenses { get; }

        public bool IsLoginOn => globalSettings.UseLogin;

        /// <summary>
        /// Each command is created on its first read and cached, so bindings and key bindings share
        /// one instance.
        /// </summary>
        private ICommand newSaleCommand, newPurchaseCommand, newExpenseCommand, companiesCommand, configurationCommand, importProductsCommand,
            exportProductsCommand, productsTemplateCommand, backupCommand, usersCommand, changePasswordCommand,
            importCustomersCommand, importSuppliersCommand, exportCustomersCommand, customersTemplateCommand, exportCommand,
            registerCommand, aboutCommand, exitCommand;

        /// <summary>
        /// Opens the Sales tab and a new document of the type the parameter names.
        /// </summary>
        public ICommand NewSaleCommand => newSaleCommand ?? (newSaleCommand = new RelayCommand(param =>
        {
            SelectedModule = Sales;
            // The parameter is the document type, for example "Invoice" from MainWindow's key
            // bindings; it is passed unchanged to the Sales module.
            Sales.NewSaleCommand.Execute(param);
        }));

        /// <summary>
        /// Opens the Purchases tab and a new purchase invoice.
        /// </summary>
        public ICommand NewPurchaseCommand => newPurchaseCommand ?? (newPurchaseCommand = new RelayCommand(param =>
        {
            SelectedModule = Purchases;
            Purchases.NewPurchaseCommand.Execute(param);
        }, param => Purchases != null));

        /// <summary>
        /// Opens the Expenses tab and its new expense dialog.
        /// </summary>
        public ICommand NewExpenseCommand => newExpenseCommand ?? (newExpenseCommand = new RelayCommand(param =>
        {
            SelectedModule = Expenses;
            Expenses.NewExpenseCommand.Execute(param);
        }, param => Expenses != null));

        /// <summary>
        /// Another company is opened by restarting the program with it.
        /// </summary>
        public ICommand CompaniesCommand => companiesCommand ?? (companiesCommand = new RelayCommand(param =>
        {
            var companies = locator.Get<CompaniesViewModel>();
            // ShowDialog returns a nullable bool, so only an explicit true counts. Picking the
            // company that is already open does nothing.
            if (dialogService.ShowDialog(companies, param, ResizeMode.CanResize) == true && companies.SelectedBusiness.Id != session.CurrentCompany.Id)
            {
                // The chosen Id and the restart flag are written to the app settings before
                // ExitProgram is called.
                appSettings.StartCompanyID = companies.SelectedBusiness.Id;
                appSettings.ApplicationRestart = true;
                session.ExitProgram();
            }
        }));

        /// <summary>
        /// The settings are for administrators: with the login on, others log in as one first.
        /// </summary>
        public ICommand ConfigurationCommand => configurationCommand ?? (configurationCommand = new RelayCommand(param =>
        {
            // Returns true with no prompt when the login is off or the user is already an
            // administrator.
            if (LogInAsAdministrator(param))
            {
                // The window size comes from the saved settings ConfigurationWindow_Height and
                // ConfigurationWindow_Width.
                dialogService.ShowDialog(locator.Get<ConfigurationViewModel>(), param, Settings.Default.ConfigurationWindow_Height,
                    Settings.Default.ConfigurationWindow_Width, ResizeMode.CanResizeWithGrip);
            }
        }));

        public ICommand BackupCommand => backupCommand ?? (backupCommand = new RelayCommand(param =>
            dialogService.ShowDialog(locator.Get<BackupViewModel>(), param)));

        /// <summary>
        /// The users dialog is for administrators: with the login on, others log in as one first.
        /// </summary>
        public ICommand UsersCommand => usersCommand ?? (usersCommand = new RelayCommand(param =>
        {
            if (LogInAsAdministrator(param))
            {
                dialogService.ShowDialog(locator.Get<UsersViewModel>(), param);
                // IsLoginOn is raised again after the dialog, so its bindings and
                // ChangePasswordCommand's CanExecute read globalSettings.UseLogin anew.
                OnPropertyChanged(nameof(IsLoginOn));
            }
        }));

        public ICommand ChangePasswordCommand => changePasswordCommand ?? (changePasswordCommand = new RelayCommand(param =>
            dialogService.ShowDialog(locator.Get<ChangePasswordViewModel>(), param), param => IsLoginOn));

        public ICommand ImportCustomersCommand => importCustomersCommand ?? (importCustomersCommand = new RelayCommand(param =>
        {
            var import = locator.Get<IExportImportCustomers>();
            var list = LoadCsv(import, MessageResources.Import_customers_from_CSV_file);
            // The list is null when the user declines the question or cancels the file dialog. The
            // tab is rebuilt only when Import reports success.
            if (list != null && import.Import(list)) ReloadModule<CustomerModuleViewModel>();
        }));

        public ICommand ImportSuppliersCommand => importSuppliersCommand ?? (importSuppliersCommand = new RelayCommand(param =>
        {
            var import = locator.Get<IExportImportCustomers>();
            var list = LoadCsv(import, MessageResources.Import_customers_from_CSV_file);
            // Suppliers load through the same customers importer, go in through ImportSuppliers,
            // and are shown in the customers tab.
            if (list != null && import.ImportSuppliers(list)) ReloadModule<CustomerModuleViewModel>();
        }));

        public ICommand ExportCustomersCommand => exportCustomersCommand ?? (exportCustomersCommand = new RelayCommand(param =>
            locator.Get<IExportImportCustomers>().Export()));

        public ICommand CustomersTemplateCommand => customersTemplateCommand ?? (customersTemplateCommand = new RelayCommand(param =>
            locator.Get<IExportImportCustomers>().SaveTemplate()));

        /// <summary>
        /// Imported products keep their stock when the stock control is on.
        /// </summary>
        public ICommand ImportProductsCommand => importProductsCommand ?? (importProductsCommand = new RelayCommand(param =>
        {
            var import = locator.Get<IExportImportProducts>();
            import.SetStockControl = settings.Configuration.UseStockControl;
            var list = LoadCsv(import, MessageResources.Import_products_by_CSV_file);
            if (list != null && import.Import(list))
            {
                // The shared product collection is reloaded before the products tab is rebuilt.
                locator.Get<IProductCollection>().LoadProducts();
                ReloadModule<ProductsModuleViewModel>();
            }
        }));

        public ICommand ExportProductsCommand => exportProductsCommand ?? (exportProductsCommand = new RelayCommand(param =>
            locator.Get<IExportImportProducts>().Export()));

        public ICommand ProductsTemplateCommand => productsTemplateCommand ?? (productsTemplateCommand = new RelayCommand(param =>
            locator.Get<IExportImportProducts>().SaveTemplate()));

        /// <summary>
        /// The command parameter is passed on unchanged to ExportInvoiceAddress.
        /// </summary>
        public ICommand ExportCommand => exportCommand ?? (exportCommand = new RelayCommand(param =>
            locator.Get<IExport>().ExportInvoiceAddress(param)));

        public ICommand RegisterCommand => registerCommand ?? (registerCommand = new RelayCommand(param =>
        {
            if (registerService.IsRegistered())
            {
                messageService.ShowInformationMessage(MessageResources.Product_is_already_activated_Thank_You);
            }
            else if (dialogService.ShowDialog(locator.Get<RegisterViewModel>(), param) == true)
            {
                // Called only when the register dialog returns true; a cancelled dialog leaves
                // everything as it was.
                session.MainWindowTitle();
            }
        }));

        public ICommand AboutCommand => aboutCommand ?? (aboutCommand = new RelayCommand(param =>
            dialogService.ShowDialog(locator.Get<AboutViewModel>(), param)));

        public ICommand ExitCommand => exitCommand ?? (exitCommand = new RelayCommand(param => session.ExitProgram()));

        /// <summary>
        /// As the print dialog does before the settings: with the login on, a user who is not an
        /// administrator logs in as one.
        /// </summary>
        private bool LogInAsAdministrator(object owner)
        {
            if (globalSettings.UseLogin && !session.CurrentUser.IsAdministrator)
            {
                messageService.ShowInformationMessage(MessageResources.EnterAdministrator);
                var login = locator.Get<LoginViewModel>();
                // Set before the dialog is shown, so the login view model knows an administrator
                // is required.
                login.CheckIfAdministrator = true;
                return dialogService.ShowDialog(login, owner) == true;
            }

            return true;
        }

        private System.Collections.Generic.List<T> LoadCsv<T>(IExportImport<T> import, string question) where T : class
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = Resources.Select_CSV_file_to_import,
                DefaultExt = "csv",
                Filter = $"CSV (*.csv)|*.csv|{MessageResources.AllFiles}"
            };
            // The question comes first, and the file dialog opens only after a yes. A no or a
            // cancelled file dialog returns null without loading anything.
            if (messageService.ShowQuestionMessage(question) && dialog.ShowDialog() == true)
            {
                return import.Load(dialog.FileName);
            }

            return null;
        }

        /// <summary>
        /// A module's tab loads its list when it is made, so after an import its tab is made again.
        /// </summary>
        private void ReloadModule<T>()
        {
            // When the user has no tab of type T, FirstOrDefault gives null, IndexOf gives -1, and
            // nothing is done.
            int index = Modules.IndexOf(Modules.OfType<T>().FirstOrDefault());
            if (index < 0) return;
            // Checked before the swap, because SelectedModule still points at the old instance
            // afterwards.
            bool selected = SelectedModule == Modules[index];
            // Replacing the item at the same index keeps the tab in its place while its list is
            // built again.
            Modules[index] = locator.Get<T>();
            if (selected) SelectedModule = Modules[index];
        }
    }
}
