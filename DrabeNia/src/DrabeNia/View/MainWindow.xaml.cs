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
        /// Binds the global hotkeys from the keyboard settings to the main window's commands. Key
        /// and Modifiers are set as the views' XAML key bindings set them, so a key with no
        /// modifier is taken as well.
        /// </summary>
        private void _mainWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is MainViewModel vm)
            {
                AddNewSaleKey("Invoice", vm.Keys.CreateNewInvoiceKey, vm.Keys.CreateNewInvoiceModifier);
                AddNewSaleKey("Proforma", vm.Keys.CreateNewProformaKey, vm.Keys.CreateNewProformaModifier);
                AddNewSaleKey("Quotation", vm.Keys.CreateNewQuotationKey, vm.Keys.CreateNewQuotationModifier);
                AddNewSaleKey("CreditInvoice", vm.Keys.CreateNewCreditInvoiceKey, vm.Keys.CreateNewCreditInvoiceModifier);
                InputBindings.Add(new KeyBinding { Command = vm.NewPurchaseCommand, Key = vm.Keys.CreateNewPurchaseInvoiceKey.ConvertToInputKey(),
                    Modifiers = vm.Keys.CreateNewPurchaseInvoiceModifier.ConvertToInputKeyModifier() });
                InputBindings.Add(new KeyBinding { Command = vm.NewExpenseCommand, Key = vm.Keys.CreateNewExpenseKey.ConvertToInputKey(),
                    Modifiers = vm.Keys.CreateNewExpenseModifier.ConvertToInputKeyModifier() });
            }

            void AddNewSaleKey(string type, string key, string modifier) =>
                InputBindings.Add(new KeyBinding
                {
                    Command = ((MainViewModel)e.NewValue).NewSaleCommand, Key = key.ConvertToInputKey(), Modifiers = modifier.ConvertToInputKeyModifier(),
                    CommandParameter = type
                });
        }
    }
}
