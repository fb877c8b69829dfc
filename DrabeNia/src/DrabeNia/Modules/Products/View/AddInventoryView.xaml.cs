using System.Windows.Controls;

namespace DrabeNia.Modules.Products.View
{
    /// <summary>
    /// Interaction logic for AddInventoryView.xaml
    /// </summary>
    public partial class AddInventoryView
    {
        public AddInventoryView()
        {
            // Loads the XAML markup; named elements exist only after this call.
            this.InitializeComponent();
        }
    }
}
