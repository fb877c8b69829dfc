using System.Windows;
using System.Windows.Input;
using DrabeNia.ViewModel;

namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the global hotkeys from the keyboard settings to the main window's commands.
        /// </summary>
        private void _mainWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is MainViewModel vm)
            {
                AddNewSaleKey("Invoice", vm.Keys.CreateNewInvoiceKey, vm.Keys.CreateNewInvoiceModifier);
                AddNewSaleKey("Proforma", vm.Keys.CreateNewProformaKey, vm.Keys.CreateNewProformaModifier);
                AddNewSaleKey("Quotation", vm.Keys.CreateNewQuotationKey, vm.Keys.CreateNewQuotationModifier);
                AddNewSaleKey("CreditInvoice", vm.Keys.CreateNewCreditInvoiceKey, vm.Keys.CreateNewCreditInvoiceModifier);
                InputBindings.Add(new KeyBinding(vm.NewPurchaseCommand, vm.Keys.CreateNewPurchaseInvoiceKey.ConvertToInputKey(),
                    vm.Keys.CreateNewPurchaseInvoiceModifier.ConvertToInputKeyModifier()));
                InputBindings.Add(new KeyBinding(vm.NewExpenseCommand, vm.Keys.CreateNewExpenseKey.ConvertToInputKey(),
                    vm.Keys.CreateNewExpenseModifier.ConvertToInputKeyModifier()));
            }

            void AddNewSaleKey(string type, string key, string modifier) =>
                InputBindings.Add(new KeyBinding(((MainViewModel)e.NewValue).NewSaleCommand, key.ConvertToInputKey(), modifier.ConvertToInputKeyModifier())
                {
                    CommandParameter = type
                });
        }
    }
}
