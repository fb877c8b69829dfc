using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FakturaMVVM.Views
{
    /// <summary>
    /// Shows Customers View as a window
    /// </summary>
    public partial class CustomersListView : Window
    {
        public CustomersListView()
        {
            // This builds the customer list window from its markup; add code only after it.
            InitializeComponent();
        }
    }
}
