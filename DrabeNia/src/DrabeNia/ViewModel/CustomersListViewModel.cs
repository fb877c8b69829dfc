/*
 * Lets the user pick an entry from the customers page list inside a dialog, reusing the base page
 * view model for loading and selection. SelectCommand closes the window only when the selected
 * entry is flagged as a customer; otherwise it shows a message and the dialog stays open.
 */
namespace DrabeNia.ViewModel
{
    using DrabeNia.Abstract;
    using DrabeNia.Core;
    using DrabeNia.Domain.Abstract;
    using System.Windows.Input;
    using ViewModel.Pages;

    public class CustomersListViewModel : CustomersPageViewModel
    {
        private ICommand c_selectCommand;

        public CustomersListViewModel(IMessageService messageService, IDialogService dialogService,
            IRepository repository, IViewModelLocator locator, ICustomerCollection customersCollection,
            IColumnsSettings columnsSettings)
            : base(messageService, dialogService, repository, locator, customersCollection, columnsSettings)
        { }

        public ICommand SelectCommand
        {
            get
            {
                // Created on first read and cached. The can-execute check requires a selection, so
                // SelectedCustomer is not null when the action runs. Entries flagged only as
                // suppliers are refused, and entries flagged as both customer and supplier are
                // accepted.
                if (c_selectCommand == null)
                    c_selectCommand = new RelayCommand(param =>
                        {
                            if (SelectedCustomer.IsCustomer)
                            {
                                CurrentWindowService.CloseWindow();
                                return;
                            }
                            messageService.ShowInformationMessage("You can select only Customer type");
                        },
                        (select) => SelectedCustomer != null);
                return c_selectCommand;
            }
        }
    }
}
