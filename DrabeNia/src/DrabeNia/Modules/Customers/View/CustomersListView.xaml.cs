using System.Windows;
using System.Windows.Controls;

namespace DrabeNia.Modules.Customers.View
{
    /// <summary>
    /// Interaction logic for CustomersListView.xaml
    /// </summary>
    public partial class CustomersListView : UserControl
    {
        public CustomersListView()
        {
            InitializeComponent();
        }

        private void _this_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on Loaded rather than in the constructor, because an element cannot
            // take keyboard focus before it is in the visual tree.
            _listView.filterTexBox.Focus();
            // The picker stores its size when its dialog window closes.
            Window.GetWindow(this).Closed += (s, a) => ((ViewModel.CustomersListViewModel)DataContext).WindowClosedCommand.Execute(s);

        }
    }
}
