/*
 * Drives a customer picker list on top of the shared customer-module base, which supplies the
 * repository, dialogs, column settings and the current selection. The IsSupplier flag decides
 * which kind of entry SelectCommand accepts before it closes the current window.
 * WindowClosedCommand copies the window's size and state into the application settings.
 */
using System.Windows;

namespace DrabeNia.Modules.Customers.ViewModel
{
    public class CustomersListViewModel : CustomerModuleViewModel
    {
        public CustomersListViewModel(Services.IMessageService messageService, Services.IDialogService dialogService, Data.IRepository repository,
                                       Abstract.IViewModelLocator locator, Abstract.IColumnsSettings columnSettings, Abstract.ISettings settings,
                                       AutoMapper.IMapper mappper)
            : base(messageService, dialogService, repository, locator, columnSettings, settings, mappper) { }

        public IKeysSettings Keys { get { return _settings.KeysSettings; } }

        /// <summary>
        /// Plain backing field with no change notification, so set it before the view binds or the
        /// command runs.
        /// </summary>
        private bool isSupplier;

        public bool IsSupplier
        {
            get { return isSupplier; }
            set { isSupplier = value; }
        }

        private System.Windows.Input.ICommand selectCommand;

        public System.Windows.Input.ICommand SelectCommand
        {
            get
            {
                // Built on first access and cached, so each binding gets the same command
                // instance.
                if (selectCommand == null)
                {
                    selectCommand = new RelayCommand(
                        param =>
                        {
                            // With IsSupplier true only supplier entries pass, and with it false
                            // only customer entries pass; an entry flagged as both passes either
                            // way. On rejection the window stays open after the message.
                            if (IsSupplier && !SelectedCustomer.IsSupplier)
                            {
                                messageService.ShowInformationMessage(Properties.MessageResources.You_can_select_only_Supplier_type);
                                return;
                            }

                            if (!IsSupplier && !SelectedCustomer.IsCustomer)
                            {
                                messageService.ShowInformationMessage(Properties.MessageResources.You_can_select_only_Customer_type);
                                return;
                            }

                            CurrentWindowService.CloseWindow();
                        },
                        select => SelectedCustomer != null
                        );
                }
                return selectCommand;
            }
        }

        private System.Windows.Input.ICommand closedWindowCommand;

        public System.Windows.Input.ICommand WindowClosedCommand
        {
            get
            {
                if (closedWindowCommand == null)
                {
                    closedWindowCommand = new RelayCommand(
                        param =>
                        {
                            // The command parameter must be the window itself; any other argument
                            // makes this cast throw.
                            Window win = (Window)param;
                            // Skipped when minimized, so a minimized window's size and state are
                            // never saved.
                            if (win.WindowState != WindowState.Minimized)
                            {
                                Properties.Settings.Default.CustomersWindowHeight = win.ActualHeight;
                                Properties.Settings.Default.CustomersWindowWidth = win.ActualWidth;
                                // Because the minimized case is skipped, the stored enum value is
                                // Normal (0) or Maximized (2).
                                Properties.Settings.Default.CustomersWindowState = (int)(win.WindowState);
                            }
                        },
                        null);
                }
                return closedWindowCommand;
            }
        }
    }
}
