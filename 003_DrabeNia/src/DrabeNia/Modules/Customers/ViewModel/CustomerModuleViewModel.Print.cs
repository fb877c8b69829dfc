using System.Windows.Input;

using DrabeNia.Print;
using DrabeNia.Print.ViewModel;

namespace DrabeNia.Modules.Customers.ViewModel
{
    /// <summary>
    /// The statement print command of the customers page; it is built with the print module.
    /// </summary>
    public partial class CustomerModuleViewModel
    {
        private ICommand printCommand;

        /// <summary>
        /// Gets the print command.
        /// </summary>
        /// <value>
        /// The print command.
        /// </value>
        public ICommand PrintCommand
        {
            get
            {
                if (printCommand == null)
                {
                    printCommand = new RelayCommand(param =>
                    {
                        StatementOptionsViewModel printOptions = locator.Get<StatementOptionsViewModel>();
                        if (dialogService.ShowDialog(printOptions, System.Windows.ResizeMode.NoResize) == true)
                        {
                            UiServices.WaitCursor();
                            // The contractor is set after the options dialog closes and before the
                            // print document is created from those options.
                            printOptions.Contractor = selectedCustomer.Customer;

                            // Wait cursor.
                            UiServices.WaitCursor();

                            IPrintDocument printDocument = locator
                               .Get<IPrintDocument>("filter", printOptions);

                            PrintDialogViewModel dialog = locator
                               .Get<PrintDialogViewModel>("printDocument", printDocument);

                            dialogService.ShowDialog(dialog, System.Windows.ResizeMode.NoResize);
                        }
                    }, (select) =>
                    {
                        return selectedCustomer != null;
                    });
                }
                return printCommand;
            }
        }
    }
}
