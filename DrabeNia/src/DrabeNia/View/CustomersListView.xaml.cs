using System.Windows.Controls;

namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for CustomersListView.xaml
    /// </summary>
    public partial class CustomersListView : UserControl
    {
        public CustomersListView()
        {

            // Builds the visual tree declared in the XAML; no other setup happens here.
            InitializeComponent();
        }
    }
}
