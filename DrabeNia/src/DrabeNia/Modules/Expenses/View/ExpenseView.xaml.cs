/*
 * Code-behind of the expense dialog view; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace DrabeNia.Modules.Expenses.View
{
    public partial class ExpenseView : UserControl
    {
        public ExpenseView()
        {
            InitializeComponent();
        }
    }
}
