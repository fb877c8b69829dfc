/*
 * Keeps a decimal quantity and a prompt string for a stock-entry dialog; OkCommand only closes the
 * window, so the entered value stays in Quantity for the caller.
 */
namespace DrabeNia.Modules.Products.ViewModel
{
    using DrabeNia.Core;
    using DrabeNia.Properties;
    using System.Windows.Input;

    /// <summary>
    /// Dialog for entering a stock quantity, which starts at 1. OK only closes the window, so the
    /// caller reads Quantity afterwards.
    /// </summary>
    public class AddInventoryViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Its setter raises no change notification, unlike Quantity, so a bound view shows
        /// whatever value was present when it read it.
        /// </summary>
        private string addInventoryString;
        private decimal quantity = 1M;
        private ICommand okCommand;

        #region Properties

        public string AddInventoryString
        {
            get { return addInventoryString; }
            set
            {
                addInventoryString = value;
            }
        }

        public ICommand OkCommand
        {
            get
            {
                // Built once and reused; there is no can-execute check, so OK stays enabled
                // whatever Quantity holds.
                if (okCommand == null)
                    okCommand = new RelayCommand(param => CurrentWindowService.CloseWindow());
                return okCommand;
            }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                OnPropertyChanged("Quantity");
            }
        }

        public override string DialogTitle
        {
            get
            {
                return Resources.Inventory;
            }
            // Assignments are discarded, so the title is always Resources.Inventory.
            set
            {
            }
        }

        #endregion
    }
}
