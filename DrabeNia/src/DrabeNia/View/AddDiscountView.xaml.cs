using System.Windows.Controls;

namespace DrabeNia.View
{
    /// <summary>
    /// Interaction logic for AddDiscountView.xaml
    /// </summary>
    public partial class AddDiscountView : UserControl
    {
        public AddDiscountView()
        {
            // Loads the XAML markup; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
