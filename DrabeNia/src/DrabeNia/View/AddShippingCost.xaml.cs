using System.Windows.Controls;

namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for AddShippingCostView.xaml
    /// </summary>
    public partial class AddShippingCost 
    {
        public AddShippingCost()
        {
            // Loads the XAML markup; named elements exist only after this call.
            this.InitializeComponent();
        }
    }
}
