/*
 * Code-behind of the expense module view; once its DataContext becomes an ExpenseModuleViewModel,
 * it adds a keyboard shortcut for creating an expense.
 */
using DrabeNia.Modules.Expenses.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DrabeNia.Modules.Expenses.View
{
    public partial class ExpenseModuleView : UserControl
    {
        public ExpenseModuleView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the New expense hotkey from the keyboard settings to the new-expense command.
        /// </summary>
        private void _this_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ExpenseModuleViewModel vm)
            {
                // An empty or unknown key name becomes Key.None; the modifier text gives
                // ModifierKeys.None in the same case.
                InputBindings.Add(new KeyBinding { Command = vm.NewExpenseCommand, Key = vm.Keys.CreateNewExpenseKey.ConvertToInputKey(),
                    Modifiers = vm.Keys.CreateNewExpenseModifier.ConvertToInputKeyModifier() });
            }
        }
    }
}
